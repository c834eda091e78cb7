/*
 * Idle state for a player who has not joined: it turns the countdown display off, ignores charge
 * and run messages, and refreshes the HUD totals when a match ends.
 */
using UnityEngine;

public class NothingMultiUIState : MultiState {
	public override bool joined { get { return false; } }
	protected override void OnEnable() {
		// Sent through the manager so every child of this player's UI hides its countdown.
		manager.BroadcastMessage( "CountdownOff" );
	}
	/// <summary>
	/// Empty receivers so UIMulti's ChargeStart and ChargeEnd broadcasts have no effect here.
	/// </summary>
	void ChargeStart() {}
	void ChargeEnd() {}
	public override void FinallyRun() {}
	public override void MatchEnded() {
		HUDTotalUpdate();
		HUDRaceClear();
	}
}
