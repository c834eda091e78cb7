using UnityEngine;

/// <summary>
/// Single-player menu screen: leads to the pre-game screen, the shop and the characters, and back
/// to the main menu. The menu music plays here too, as a run ends on this screen.
/// </summary>
public class SingleMenuUIState : UIState {
	protected override void OnEnable(){
		Jukebox.PlayWithFade( GameDirector.instance.menuMusic.name, 4f );
	}

	public void PlayButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.preGameUIState;
	}

	public void ShopButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.shopUIState;
	}

	public void CharactersButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.characterSelectionUIState;
	}

	public void BackButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.mainMenuUIState;
	}
}
