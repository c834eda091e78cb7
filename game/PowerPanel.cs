/*
 * Panel showing the player's current power-up button, its label and an extra sprite layer, with a
 * lazily cached image button.
 */
using UnityEngine;

public class PowerPanel : UIPanel {
	public GameObject powerButton;
	public UILabel powerLabel;
	public UISprite layerX;
	UIImageButton _image;

	public UIImageButton image {
		get {
			// Looked up once on first access and reused afterwards; powerButton must carry a
			// UIImageButton.
			if( _image == null ) _image = powerButton.GetComponent<UIImageButton>();
			return _image;
		}
	}
}
