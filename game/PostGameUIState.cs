using UnityEngine;

/// <summary>
/// Screen that ends a single-player run: the run's score, coins and distance and the best score.
/// Leaving it lays a new track and puts the character back in the menu pose.
/// </summary>
public class PostGameUIState : UIState {
	/// <summary>
	/// Whether the offer to buy has already been shown; GameData saves and loads it.
	/// </summary>
	[HideInInspector]
	public bool buyShown = false;

	public UILabel scoreLabel;
	public UILabel coinsLabel;
	public UILabel distanceLabel;
	public UILabel bestScoreLabel;

	protected override void OnEnable(){
		MainCharacterController mcc = GameDirector.instance.mainCharacterController;
		scoreLabel.text = GameData.instance.score.ToString();
		coinsLabel.text = mcc.coins.ToString();
		distanceLabel.text = Mathf.RoundToInt( mcc.distance ).ToString();
		bestScoreLabel.text = GameData.instance.bestScore.ToString();
	}

	public void BackButtonPressed( GameObject btn ){
		Leave( UIManager.instance.singleMenuUIState );
	}

	public void ShopButtonPressed( GameObject btn ){
		Leave( UIManager.instance.shopUIState );
	}

	void Leave( UIState next ){
		ActiveDirector.director.GameReset();
		UIManager.instance.currentState = next;
	}
}
