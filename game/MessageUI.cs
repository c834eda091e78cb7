using UnityEngine;
using System;

/// <summary>
/// Message pop-up shown over the current screen; closing it runs the callback given to Show.
/// </summary>
public class MessageUI : MonoBehaviour {
	public UILabel textLabel;
	Action _callback;

	public void ShowText( string text ){
		Show( text, null );
	}

	public void Show( string text, Action callback ){
		textLabel.text = text;
		_callback = callback;
		gameObject.SetActive( true );
	}

	public void OkButtonPressed( GameObject btn ){
		gameObject.SetActive( false );
		Action callback = _callback;
		_callback = null;
		if( callback != null ) callback();
	}
}
