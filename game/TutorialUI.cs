using UnityEngine;

/// <summary>
/// Tutorial overlay of the first run: a tutorial trigger on the track shows its lesson here for a
/// few seconds.
/// </summary>
public class TutorialUI : MonoBehaviour {
	public UILabel textLabel;
	public float duration = 3f;

	public void Show( string textID ){
		gameObject.SetActive( true );
		textLabel.text = Localization.instance.Get( textID );
		CancelInvoke( "Hide" );
		Invoke( "Hide", duration );
	}

	void Hide(){
		gameObject.SetActive( false );
	}
}
