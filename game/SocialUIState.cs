using UnityEngine;

/// <summary>
/// Social screen leading to achievements and stats; it shows the score multiplier that the
/// completed achievements give.
/// </summary>
public class SocialUIState : UIState {
	public UILabel multiplierLabel;

	protected override void OnEnable(){
		multiplierLabel.text = "x" + GameData.instance.scoreMultiplier.ToString( "0.0", System.Globalization.CultureInfo.InvariantCulture );
	}

	public void AchievementsButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.achievementsUIState;
	}

	public void StatsButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.statsUIState;
	}

	public void BackButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.mainMenuUIState;
	}
}
