using UnityEngine;

/// <summary>
/// The options screen reached from the pause screen; it goes back to the pause.
/// </summary>
public class InGameOptionsUIState : OptionsUIState {
	protected override UIState backState{
		get{ return UIManager.instance.pauseUIState; }
	}
}
