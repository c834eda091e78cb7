using UnityEngine;

/// <summary>
/// Shop screen for upgrades and bonuses: one row each (name, level or stock, price) bought with
/// coins through GameData; a refusal (NoMoney, MaxReached) is shown in the message pop-up.
/// </summary>
public class ShopUIState : UIState {
	public UIGrid grid;
	public GameObject uiShopItemPrefab;
	public UILabel coinsLabel;

	UIShopItem[] _upgradeRows;
	UIShopItem[] _bonusRows;

	protected override void OnEnable(){
		if( _upgradeRows == null ){
			_upgradeRows = AddRows( GameData.instance.upgrades, "BuyUpgradeButtonPressed" );
			_bonusRows = AddRows( GameData.instance.bonuses, "BuyBonusButtonPressed" );
			grid.Reposition();
		}
		Refresh();
	}

	public void BuyUpgradeButtonPressed( GameObject btn ){
		Bought( GameData.instance.BuyUpgrade( System.Array.IndexOf( _upgradeRows, Row( btn ) ) ) );
	}

	public void BuyBonusButtonPressed( GameObject btn ){
		Bought( GameData.instance.BuyBonus( System.Array.IndexOf( _bonusRows, Row( btn ) ) ) );
	}

	public void CashButtonPressed( GameObject btn ){
		UIManager.instance.cashUIState.uiToGoWhenBackIsPressed = this;
		UIManager.instance.currentState = UIManager.instance.cashUIState;
	}

	public void BackButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.singleMenuUIState;
	}

	void Bought( GameData.ShopBuyResults result ){
		// The result's name is the message's localization key.
		if( result != GameData.ShopBuyResults.Ok )
			UIManager.instance.messageUI.ShowText( Localization.instance.Get( result.ToString() ) );
		Refresh();
	}

	static UIShopItem Row( GameObject btn ){
		return btn.transform.parent.GetComponent<UIShopItem>();
	}

	/// <summary>
	/// Rows keep the item order; each buy button is named after its item.
	/// </summary>
	UIShopItem[] AddRows( ShopItem[] items, string buyFunction ){
		UIShopItem[] rows = new UIShopItem[items.Length];
		for( int i = 0; i < items.Length; i++ ){
			rows[i] = ( Instantiate( uiShopItemPrefab ) as GameObject ).GetComponent<UIShopItem>();
			rows[i].name = items[i].itemName;
			rows[i].transform.parent = grid.transform;
			rows[i].transform.localScale = uiShopItemPrefab.transform.localScale;
			rows[i].RegisterBuyFunction( gameObject, buyFunction );
			rows[i].buyButton.name = "Buy" + items[i].itemName;
		}
		return rows;
	}

	void Refresh(){
		GameData data = GameData.instance;
		for( int i = 0; i < _upgradeRows.Length; i++ )
			_upgradeRows[i].FillShopItemFields( data.upgrades[i] );
		for( int i = 0; i < _bonusRows.Length; i++ )
			_bonusRows[i].FillShopItemFields( data.bonuses[i] );
		coinsLabel.text = MiscManagers.langManager.FormatNumberAccordingToCulture( data.coins, "N0" );
	}
}
