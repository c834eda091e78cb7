using UnityEngine;

/// <summary>
/// Race lobby: opening it from the main menu switches to race mode; it chooses the laps of the
/// match (saved), the screen rotation of the race and opens the players' join screens. The laps
/// choice is shown while the race director waits for it, and again after a match (MATCH_BACK),
/// while the players' screens still show the match ranking. Back leaves race mode.
/// </summary>
public class MultiplayerUIState : UIState {
	public UILabel lapsLabel;
	public UILabel rotationLabel;
	/// <summary>
	/// The laps, rotation, start and back buttons.
	/// </summary>
	public GameObject lapsChoice;
	public int maxLaps = 5;

	protected override void OnEnable(){
		if( !ActiveDirector.is_multi ) ActiveDirector.ToggleMulti();
		Refresh();
	}

	/// <summary>
	/// Called on every status change of the race director.
	/// </summary>
	public void Refresh(){
		MultiDirector multi = ActiveDirector.multi;
		lapsLabel.text = multi.matchLaps.ToString();
		rotationLabel.text = Localization.instance.Get( ActiveDirector.instance.rotationStraight ? "RotationStraight" : ActiveDirector.instance.rotationLandscape ? "RotationLandscape" : "RotationPortrait" );
		lapsChoice.SetActive( multi.statusLaps || multi.statusMatchBack );
	}

	public void LapsLessButtonPressed( GameObject btn ){
		SetLaps( ActiveDirector.multi.matchLaps - 1 );
	}

	public void LapsMoreButtonPressed( GameObject btn ){
		SetLaps( ActiveDirector.multi.matchLaps + 1 );
	}

	void SetLaps( int laps ){
		if( laps < 1 || laps > maxLaps ) return;
		ActiveDirector.multi.matchLaps = laps;
		GameData.instance.Save();
		Refresh();
	}

	public void RotationButtonPressed( GameObject btn ){
		ActiveDirector.instance.ToggleRotation();
		GameData.instance.Save();
		Refresh();
	}

	/// <summary>
	/// Every player's screen goes back to its start (which also clears the joins, the ready
	/// players and the character claims of the last match), then the join screens open.
	/// </summary>
	public void StartButtonPressed( GameObject btn ){
		MultiDirector multi = ActiveDirector.multi;
		if( multi.statusMatchBack ) multi.Reset();
		foreach( MultiUIManager manager in multi.ui_multi.GetComponentsInChildren<MultiUIManager>() ) manager.reset();
		multi.LapsReady();
	}

	public void BackButtonPressed( GameObject btn ){
		ActiveDirector.ToggleSingle();
		UIManager.instance.currentState = UIManager.instance.mainMenuUIState;
	}
}
