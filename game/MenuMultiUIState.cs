/*
 * Menu state that refreshes total points and clears the race HUD and countdown when enabled;
 * StartPregame moves to insert-coin.
 */
using UnityEngine;

public class MenuMultiUIState : MultiState {
	public override bool joined { get { return false; } }
	
	public void OnEnable() {
		HUDTotalUpdate();
		HUDRaceClear();
		manager.BroadcastMessage("CountdownReset", string.Empty);
	}
	
	public void StartPregame() {
		manager.currentState = manager.insertcoinMultiUIState;
	}
}
