/*
 * Waits for the fire key, then switches to the select state and sends InsertCoin to the master.
 * going_select records that press, so FinallyRun only moves to running after it; each enable
 * clears the flag.
 */
using UnityEngine;

public class InsertcoinMultiUIState : MultiState {
	private bool going_select;
	
	public override bool joined { get { return false; } }
	
	public void OnEnable() {
		going_select = false;
	}
	
	void Update () {
		if (Input.GetKeyDown (manager.playerContainer.player.KeyFire)) TapToStart();
	}
	
	public void TapToStart() {
		if (manager.currentState != this) return;
		going_select = true;
		manager.currentState = manager.selectMultiUIState;
		manager.master.SendMessage("InsertCoin", this);
	}
	
	public void ReadyRun() {
		manager.currentState = manager.nothingMultiUIState;
	}
	
	public override void FinallyRun() {
		if (!going_select) return;
		base.FinallyRun();
	}
}
