/*
 * End-of-run screen. On enable it fills the ranking with the multiplayer finish list. On the fire
 * key it clears the race HUD and resets the character, then moves to the rankings state unless the
 * master enters a wait while the match has not ended.
 */
using UnityEngine;

public class EndRunMultiUIState : MultiState {
	public Ranking ranking;
	public UILabel title;
	
	public override bool joined { get { return true; } }	
	
	public void Awake() {
		ranking.container = this;
		title.text = Localization.Localize("EndRun");
	}
	
	void Update () {
		if (Input.GetKeyDown (manager.playerContainer.player.KeyFire)) Ready();
	}
	
	public void OnEnable() {
		ranking.SetLines(ActiveDirector.multi.GetPlayerFinish(), true);
	}
	
	public void Ready() {
		if (manager.currentState != this) return;
		HUDRaceClear();
		manager.playerContainer.player.ResetCharacter();
		if (manager.master.EnterWait() && !ActiveDirector.director.statusMatchEnd) {
			return;
		}
		manager.currentState = manager.rankingsMultiUIState;
	}
}
