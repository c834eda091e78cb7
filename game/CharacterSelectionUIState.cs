using UnityEngine;

/// <summary>
/// Character screen: browses GameDirector.characters, unlocks the one shown (with coins, or through
/// the store where it sells for real money) and selects an unlocked one, which the single player
/// wears from now on and which is saved.
/// </summary>
public class CharacterSelectionUIState : UIState {
	public UILabel nameLabel;
	public UILabel stateLabel;
	public UILabel priceLabel;
	public UILabel coinsLabel;
	public GameObject unlockButton;
	public GameObject selectButton;

	int _index;

	protected override void OnEnable(){
		_index = GameData.instance.selectedCharacterIndex;
		Refresh();
	}

	public void PrevButtonPressed( GameObject btn ){
		Browse( -1 );
	}

	public void NextButtonPressed( GameObject btn ){
		Browse( +1 );
	}

	public void UnlockButtonPressed( GameObject btn ){
		CharacterInfos ci = shown;
		if( ci.actualSellMode == SellMode.BuyableWithRealMoney ){
			StoreManager.instance.PurchaseItem( ci.storeItemID );
		}else if( GameData.instance.BuyUnlockCharacter( ci ) == GameData.ShopBuyResults.NoMoney ){
			UIManager.instance.messageUI.ShowText( Localization.instance.Get( "NoMoney" ) );
		}
		Refresh();
	}

	public void SelectButtonPressed( GameObject btn ){
		GameData.instance.selectedCharacterIndex = _index;
		GameData.instance.SaveCharacters();
		Player player = ActiveDirector.single.player;
		Destroy( player.mainCharacter );
		player.ChangeCharacter( _index );
		player.ResetCharacter();
		Refresh();
	}

	public void BackButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.singleMenuUIState;
	}

	CharacterInfos shown{
		get{ return GameDirector.instance.characters[_index].GetComponent<CharacterInfos>(); }
	}

	/// <summary>
	/// Stays within the list: nothing happens at either end.
	/// </summary>
	void Browse( int amount ){
		_index = Mathf.Clamp( _index + amount, 0, GameDirector.instance.characters.Length - 1 );
		Refresh();
	}

	void Refresh(){
		CharacterInfos ci = shown;
		// The list holds the prefabs, which never wake, so a free one is not marked unlocked.
		bool unlocked = ci.unlocked || ci.sellMode == SellMode.Free;
		bool selected = ( _index == GameData.instance.selectedCharacterIndex );
		nameLabel.text = Localization.instance.Get( ci.nameID );
		stateLabel.text = Localization.instance.Get( selected ? "Selected" : ( unlocked ? "Unlocked" : "Locked" ) );
		priceLabel.text = unlocked ? string.Empty : MiscManagers.langManager.FormatNumberAccordingToCulture( ci.coinPrice, "N0" );
		coinsLabel.text = MiscManagers.langManager.FormatNumberAccordingToCulture( GameData.instance.coins, "N0" );
		unlockButton.SetActive( !unlocked );
		selectButton.SetActive( unlocked && !selected );
	}
}
