using UnityEngine;

/// <summary>
/// Screen shown before a single-player run starts: the bonuses in stock (one label per bonus of
/// GameData.bonuses, in their order), the start of the run, the coin store and the way back.
/// </summary>
public class PreGameUIState : UIState {
	public UILabel[] bonusLabels;

	protected override void OnEnable(){
		for( int i = 0; i < bonusLabels.Length; i++ ){
			bonusLabels[i].text = GameData.instance.bonuses[i].owned.ToString();
		}
	}

	public void StartButtonPressed( GameObject btn ){
		ActiveDirector.single.StartRunning();
	}

	public void CashButtonPressed( GameObject btn ){
		UIManager.instance.cashUIState.uiToGoWhenBackIsPressed = this;
		UIManager.instance.currentState = UIManager.instance.cashUIState;
	}

	public void BackButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.singleMenuUIState;
	}
}
