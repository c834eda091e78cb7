// Stand-in for NGUI's layout parts: UIPanel, UIGrid, UIRoot and UICamera. Nothing is drawn; the
// grid places its children so their order on screen can be read.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Groups the widgets below it (NGUI draws them in one pass); the game only derives screens from it.
/// </summary>
public class UIPanel : MonoBehaviour {
}

public class UIGrid : MonoBehaviour {
	public enum Arrangement {
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;

	/// <summary>
	/// Lays the active children out one cell apart, in a row to the right (Horizontal) or a column
	/// downwards (Vertical), in name order when sorted; each child keeps its own z.
	/// </summary>
	public void Reposition() {
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) children.Add(t);
		}
		if (sorted) children.Sort((a, b) => string.Compare(a.name, b.name));

		for (int i = 0; i < children.Count; i++) {
			float z = children[i].localPosition.z;
			children[i].localPosition = (arrangement == Arrangement.Horizontal)
				? new Vector3(cellWidth * i, 0f, z)
				: new Vector3(0f, -cellHeight * i, z);
		}
	}
}

/// <summary>
/// The root of a UI: its virtual screen height in pixels.
/// </summary>
public class UIRoot : MonoBehaviour {
	public int manualHeight = 720;
}

/// <summary>
/// Marks the camera that draws a UI (NGUI sends the touches on it to the widgets as OnPress and
/// OnClick). The game only takes the camera from it.
/// </summary>
public class UICamera : MonoBehaviour {
}
