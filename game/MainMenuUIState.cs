using UnityEngine;

/// <summary>
/// Main menu screen, the first one the scene opens: it plays the menu music that GameDirector
/// registers and leads to the single-player menu, the race lobby, options, social and credits.
/// </summary>
public class MainMenuUIState : UIState {
	protected override void OnEnable(){
		Jukebox.PlayWithFade( GameDirector.instance.menuMusic.name, 4f );
	}

	public void PlayButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.singleMenuUIState;
	}

	public void MultiplayerButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.multiplayerUIState;
	}

	public void OptionsButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.optionsUIState;
	}

	public void SocialButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.socialUIState;
	}

	public void CreditsButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.creditsUIState;
	}
}
