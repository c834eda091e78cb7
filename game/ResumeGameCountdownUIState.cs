using UnityEngine;

/// <summary>
/// Countdown shown when a paused run resumes. It counts in real time, as the game time stands
/// still; at zero the run's time scale (GameDirector.inGameTimeScale, which slow motion lowers)
/// comes back and the running screen opens again.
/// </summary>
public class ResumeGameCountdownUIState : UIState {
	public UILabel countdownLabel;
	public float seconds = 3f;
	float _end;

	protected override void OnEnable(){
		_end = Time.realtimeSinceStartup + seconds;
		countdownLabel.text = Mathf.Ceil( seconds ).ToString();
	}

	void Update(){
		float left = _end - Time.realtimeSinceStartup;
		if( left > 0f ){
			countdownLabel.text = Mathf.Ceil( left ).ToString();
		}else{
			Time.timeScale = GameDirector.instance.inGameTimeScale;
			UIManager.instance.currentState = UIManager.instance.inGameUIState;
		}
	}
}
