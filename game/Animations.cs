/*
 * Holds the character's animation clips in one serializable class so they can be assigned in the
 * Unity inspector; jump and landing take arrays of alternative clips.
 */
using UnityEngine;

[System.Serializable]
public class Animations {
	public AnimationClip 		idleMenu;
	public AnimationClip 		startRun;
	public AnimationClip 		run;
	public AnimationClip[] 		jump;
	public AnimationClip[] 		jumpLand;
	public AnimationClip 		crouch;
	public AnimationClip 		liana;
	public AnimationClip 		death;
	public AnimationClip	    deathStumble;
	public AnimationClip 	    deathFall;
	public AnimationClip 		selectionIn;
	public AnimationClip 		selectionOut;
	public AnimationClip 		win;
	public AnimationClip 		lose;
}
