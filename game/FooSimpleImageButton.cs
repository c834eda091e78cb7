using UnityEngine;

/// <summary>
/// Image button that is switched on and off: the sprite shows the state and the collider takes or
/// ignores clicks, as NGUI buttons do.
/// </summary>
public class FooSimpleImageButton : MonoBehaviour {
	public UISprite target;
	public string normalSprite;
	public string disabledSprite;

	public void enable(){
		SetState( true, normalSprite );
	}

	public void disable(){
		SetState( false, disabledSprite );
	}

	void SetState( bool on, string sprite ){
		target.spriteName = sprite;
		if( collider != null ) collider.enabled = on;
	}
}
