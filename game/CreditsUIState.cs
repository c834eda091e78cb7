/*
 * The back button's handler sets UIManager's current state to the main menu state.
 */
using UnityEngine;

/// <summary>
/// Credits screen.
/// </summary>
public class CreditsUIState : UIState {
	public void BackButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.mainMenuUIState;
	}
}
