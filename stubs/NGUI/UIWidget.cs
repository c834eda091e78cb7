// Stand-in for NGUI's widgets (UIWidget and the label and sprites the game uses). Nothing is drawn:
// each widget keeps the state the game gives it (text, sprite name, colour, fill) for the runner's
// screen print.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour {
	public Color color = Color.white;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget {
	public string spriteName = "";
}

public class UITiledSprite : UISprite {
}

public class UIFilledSprite : UISprite {
	/// <summary>
	/// The visible part of the sprite, 0 (empty) to 1 (full).
	/// </summary>
	public float fillAmount = 1f;
}
