using UnityEngine;

/// <summary>
/// Race lobby screen: the number of laps of the match.
/// </summary>
public class MultiplayerUIState : UIState {
	public UILabel lapsLabel;

	/// <summary>
	/// Called on every status change of the race director.
	/// </summary>
	public void Refresh(){
		lapsLabel.text = ActiveDirector.multi.matchLaps.ToString();
	}
}
