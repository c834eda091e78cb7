using UnityEngine;

/// <summary>
/// Countdown shown before a run ends in the post-game screen. It counts in real time; at zero the
/// run's records and totals are taken (GameData.RefreshStats) and saved.
/// </summary>
public class GameOverCountdownUIState : UIState {
	public UILabel countdownLabel;
	public float seconds = 3f;
	private float _end;
	private bool _ended;

	protected override void OnEnable(){
		_end = Time.realtimeSinceStartup + seconds;
		_ended = false;
		countdownLabel.text = Mathf.Ceil( seconds ).ToString();
	}

	void Update(){
		float left = _end - Time.realtimeSinceStartup;
		if( left > 0f ){
			countdownLabel.text = Mathf.Ceil( left ).ToString();
		}else if( !_ended ){
			_ended = true;
			GameData.instance.RefreshStats();
			GameData.instance.Save();
			UIManager.instance.currentState = UIManager.instance.postGameUIState;
		}
	}
}
