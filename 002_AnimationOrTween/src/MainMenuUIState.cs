using UnityEngine;

/// <summary>
/// Main menu screen, the first one the scene opens: it plays the menu music that GameDirector
/// registers.
/// </summary>
public class MainMenuUIState : UIState {
	protected override void OnEnable(){
		Jukebox.PlayWithFade( GameDirector.instance.menuMusic.name, 4f );
	}
}
