/*
 * Joined state with no behaviour of its own, held while a player waits for the run to start.
 */
using UnityEngine;

public class WaitMultiUIState : MultiState {
	public override bool joined {
		get {
			return true;
		}
	}
}
