using UnityEngine;
using System.Collections;

/// <summary>
/// Base of every screen. A screen opens with its "Open" clip and closes with its "Close" clip, both
/// on the Animation of its own GameObject; when a clip ends, OnOpenAnimationEnded or
/// OnCloseAnimationEnded is sent to the receiver (the UIManager that set uiManager). A missing clip
/// or one of length 0 ends at once.
/// </summary>
public class UIState : MonoBehaviour {
	[HideInInspector]
	public GameObject uiManager;

	protected virtual void OnEnable(){
	}

	public virtual void PlayOpenAnimation(){
		PlayAnimation( GetTarget(), "Open", "OnOpenAnimationEnded", uiManager );
	}

	public virtual void PlayCloseAnimation(){
		PlayAnimation( GetTarget(), "Close", "OnCloseAnimationEnded", uiManager );
	}

	protected Animation GetTarget(){
		return animation;
	}

	/// <summary>
	/// Plays the clip and sends callback to receiver (uiManager when none is given) once it has
	/// run its length in real time, so a screen shown while the game is paused still ends.
	/// </summary>
	protected void PlayAnimation( Animation target, string clipName, string callback, GameObject receiver = null ){
		if( receiver == null ) receiver = uiManager;
		AnimationState state = ( target != null ) ? target[clipName] : null;
		if( state != null ) target.Play( clipName );
		if( state != null && state.length > 0 && gameObject.activeInHierarchy ){
			StartCoroutine( SendWhenEnded( state.length, callback, receiver ) );
		}else{
			SendEnd( callback, receiver );
		}
	}

	IEnumerator SendWhenEnded( float duration, string callback, GameObject receiver ){
		float end = Time.realtimeSinceStartup + duration;
		while( Time.realtimeSinceStartup < end ) yield return null;
		SendEnd( callback, receiver );
	}

	void SendEnd( string callback, GameObject receiver ){
		if( receiver != null ) receiver.SendMessage( callback, SendMessageOptions.DontRequireReceiver );
	}
}
