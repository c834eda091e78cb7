/*
 * Switches one achievement entry between an achieved and an unachieved look by swapping its icon
 * and background sprite names and setting the alpha of its two labels.
 */
using UnityEngine;

public class UIAchievement : MonoBehaviour {
	public float 		disabledLabelAlpha = 0.5f;
	public UILabel 		nameLabel;
	public UILabel 		descriptionLabel;
	public string 		normalIcoSprite;
	public string 		disabledIcoSprite;		
	public string 		normalBkgSprite;
	public string 		disabledBkgSprite;	
	private UISprite 	_icon;
	private UITiledSprite _background;	
	
	void Awake(){
		// Expects child objects named "Icon" and "Background" that carry these sprite components,
		// found before Achieved or Unachieved is called.
		_icon = transform.FindChild("Icon").GetComponent<UISprite>();
		_background = transform.FindChild("Background").GetComponent<UITiledSprite>();
	}	
	
	public void Unachieved(){		
		_icon.spriteName = disabledIcoSprite;
		_background.spriteName = disabledBkgSprite;		
		nameLabel.alpha = disabledLabelAlpha;
		descriptionLabel.alpha = disabledLabelAlpha;
	}	

	public void Achieved(){
		_icon.spriteName = normalIcoSprite;
		_background.spriteName = normalBkgSprite;			
		nameLabel.alpha = 1f;
		descriptionLabel.alpha = 1f;
	}		
}	
