/*
 * Base for the multiplayer UI states. Each holds the shared MultiUIManager, declares whether it
 * counts as joined, and updates the HUD by broadcasting messages through the manager's hierarchy
 * to the HUD widgets. By default a match end refreshes the HUD and moves to the end-run state, and
 * FinallyRun moves to running; subclasses may override either. Closing plays a Close animation
 * whose end callback deactivates the object.
 */
using UnityEngine;

public abstract class MultiState : UIState {
	public MultiUIManager manager;
	public abstract bool joined { get; }
	
	public virtual void MatchEnded() {
		HUDTotalUpdate();
		HUDRaceUpdate();
		manager.currentState = manager.endRunMultiUIState;
	}
	
	public virtual void FinallyRun() {
		manager.currentState = manager.runningMultiUIState;
	}
	
	public void HUDTotalUpdate() {
		manager.BroadcastMessage("SetPoints", string.Empty + manager.playerContainer.player.GetPoints());
	}
	
	public void HUDRaceUpdate() {
		// Without a race entry nothing is sent, so the HUD keeps its previous text.
		if (manager.playerContainer.lm == null) return;
		manager.BroadcastMessage("SetDistance", manager.playerContainer.lm.stringDistance);
		manager.BroadcastMessage("SetPosRace", manager.playerContainer.lm.pos + "/" + manager.playerContainer.lm.tot);
		manager.BroadcastMessage("SetPosTot", string.Empty);
	}
	
	public void HUDRunUpdate() {
		manager.BroadcastMessage("SetDistance", manager.playerContainer.pos.stringDistance);
		// Speed is right-aligned in five characters with two decimals, so 3.456 shows as " 3.46".
		manager.BroadcastMessage("SetPosTot", string.Format("{0,5:F2}", manager.playerContainer.player.mainCharacterController.speed));
	}
	
	public void HUDRaceClear() {
		manager.BroadcastMessage("SetDistance", string.Empty);
		manager.BroadcastMessage("SetPosRace", string.Empty);
		manager.BroadcastMessage("SetPosTot", string.Empty);
	}
	
	public override void PlayCloseAnimation() {
		PlayAnimation(GetTarget(), "Close", "OnCloseAnimationEnded", gameObject);
	}
	
	public void OnCloseAnimationEnded() {
		gameObject.SetActive(false);
	}
	
	protected void Log(string message) {
		string txt = manager + "."+this+": " + message ;
		Debug.Log(txt);
		if (manager.showDebug) {
			// When showDebug is set, each message is also appended on its own line to the player's
			// on-screen debug label.
			manager.playerContainer.player.manager.debugLabel.text += txt + "\n";
		}
	}
}
