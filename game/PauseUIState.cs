using UnityEngine;

/// <summary>
/// Screen shown while a run is paused: time stands still (Time.timeScale 0) until the player
/// resumes through the countdown; the options can be changed meanwhile.
/// </summary>
public class PauseUIState : UIState {
	protected override void OnEnable(){
		Time.timeScale = 0f;
	}

	public void ResumeButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.resumeGameCountdownUIState;
	}

	public void OptionsButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.inGameOptionsUIState;
	}
}
