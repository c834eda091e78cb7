/*
 * Fills a stats screen with the player's best and total values each time it is enabled, and
 * returns to the social screen when its back button is pressed. Every number is formatted with the
 * "N0" pattern through the language manager, which gives digit grouping for the current culture
 * and no decimals.
 */
using UnityEngine;

public class StatsUIState : UIState {
	public UILabel 	bestCoinsValueLabel;
	public UILabel 	bestScoreValueLabel;
	public UILabel 	bestDistanceValueLabel;	
	public UILabel 	totalCoinsValueLabel;
	public UILabel 	totalPowerUpsValueLabel;
	public UILabel 	totalDistanceValueLabel;
	public UILabel 	totalJumpsValueLabel;
	public UILabel 	totalSlideValueLabel;
	public UILabel 	totalChangeLaneValueLabel;
	
	/// <summary>
	/// Runs on every enable, not once, so the labels show the GameData values at the moment the
	/// screen opens. Every label field must be assigned, because each one is written without a
	/// check.
	/// </summary>
	void OnEnable(){
		GameData instance = GameData.instance;
		bestCoinsValueLabel.text 		= MiscManagers.langManager.FormatNumberAccordingToCulture( instance.bestCoins, "N0" );
		bestScoreValueLabel.text 		= MiscManagers.langManager.FormatNumberAccordingToCulture( instance.bestScore, "N0" );
		bestDistanceValueLabel.text 	= MiscManagers.langManager.FormatNumberAccordingToCulture( instance.bestDistance, "N0" );		
		totalCoinsValueLabel.text 		= MiscManagers.langManager.FormatNumberAccordingToCulture( instance.totalCoins, "N0" );
		totalPowerUpsValueLabel.text 	= MiscManagers.langManager.FormatNumberAccordingToCulture( instance.totalPowerUps, "N0" );
		totalDistanceValueLabel.text 	= MiscManagers.langManager.FormatNumberAccordingToCulture( instance.totalDistance, "N0" );
		totalJumpsValueLabel.text 		= MiscManagers.langManager.FormatNumberAccordingToCulture( instance.totalJumps, "N0" );
		totalSlideValueLabel.text 		= MiscManagers.langManager.FormatNumberAccordingToCulture( instance.totalSlide, "N0" );
		totalChangeLaneValueLabel.text 	= MiscManagers.langManager.FormatNumberAccordingToCulture( instance.totalChangeLane, "N0" );	
	}
	
	/// <summary>
	/// Assigning currentState goes through UIManager's transition, so the social screen opens only
	/// after this screen's close animation ends.
	/// </summary>
	public void BackButtonPressed(GameObject btn){
		UIManager.instance.currentState = UIManager.instance.socialUIState;
	}	
}
