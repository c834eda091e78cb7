/*
 * State entered after a character is taken, which moves on to waiting once the run is forced to
 * start.
 */
using UnityEngine;

public class ReadyMultiUIState : MultiState {
	public override bool joined {
		get {
			return true;
		}
	}
	public void ReadyRun() {
		// Received from UIMulti's ReadyRun broadcast; the character is already held, so the state
		// goes straight to waiting.
		manager.currentState = manager.waitMultiUIState;
	}
}
