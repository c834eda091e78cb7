// Stand-in for NGUI's buttons: UIImageButton (the sprites of an image button) and UIButtonMessage,
// the relay that turns a click on a button into a message to the screen that handles it.
using UnityEngine;

public class UIImageButton : MonoBehaviour {
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
}

public class UIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName;

	/// <summary>
	/// Sends functionName with the clicked button to the target (the button itself when none is
	/// set), as "XButtonPressed(GameObject btn)".
	/// </summary>
	void OnClick() {
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = (target != null) ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
