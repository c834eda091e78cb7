/*
 * Counts as a joined state and sends the director the Died message each time it is enabled.
 */
using UnityEngine;

public class DiedMultiUIState : MultiState {
	public override bool joined { get { return true; } }
	
	public void OnEnable() {
		ActiveDirector.director.SendMessage("Died");
	}
}
