using UnityEngine;

/// <summary>
/// Turns a GUI (its object, about the view axis) to the angle that ActiveDirector.RefreshViewports
/// sends as UpdateRotation: the menus' GUI camera follows the single player's screen, a race
/// player's screens follow the side of the table that player sits at.
/// </summary>
public class UIRotation : MonoBehaviour {
	public void UpdateRotation( int angle ){
		transform.localRotation = Quaternion.Euler( 0, 0, angle );
	}
}
