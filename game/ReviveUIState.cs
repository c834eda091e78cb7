using UnityEngine;

/// <summary>
/// Screen offering a revive after the runner dies: its price in coins (GameData.GetPriceForRevive,
/// higher with each revive of the run), the revive button while the coins are enough, and the
/// decline that ends the run.
/// </summary>
public class ReviveUIState : UIState {
	public UILabel priceLabel;
	public GameObject reviveButton;
	private int _price;

	protected override void OnEnable(){
		_price = GameData.instance.GetPriceForRevive( GameDirector.instance.mainCharacterController.distance, ActiveDirector.single.reviveUsedCount );
		priceLabel.text = _price.ToString();
		reviveButton.SetActive( GameData.instance.coins >= _price );
	}

	public void ReviveButtonPressed( GameObject btn ){
		GameData.instance.coins -= _price;
		GameData.instance.Save();
		GameDirector.instance.UseReviveWithCoins();
		UIManager.instance.currentState = UIManager.instance.inGameUIState;
	}

	public void DeclineButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.gameOverCountdownUIState;
	}
}
