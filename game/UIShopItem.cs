using UnityEngine;

/// <summary>
/// One row of a shop list: name, description, icon, price and level (owned / most ownable), and a
/// buy button child whose click is relayed to the screen.
/// </summary>
public class UIShopItem : MonoBehaviour {
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel priceLabel;
	public UILabel levelLabel;
	public UISprite icon;
	public UIButtonMessage buyButton;

	public void RegisterBuyFunction( GameObject target, string functionName ){
		buyButton.target = target;
		buyButton.functionName = functionName;
	}

	public virtual void FillShopItemFields( ShopItem item ){
		FillDescription( item );
		// At the top level there is no next price (Upgrade's prices may end there).
		priceLabel.text = item.canBuy ? MiscManagers.langManager.FormatNumberAccordingToCulture( (int)item.price, "N0" ) : Localization.instance.Get( "Max" );
		levelLabel.text = item.owned + "/" + item.maxOwnable;
	}

	protected void FillDescription( ShopItem item ){
		nameLabel.text = Localization.instance.Get( item.itemName );
		descriptionLabel.text = Localization.instance.Get( item.description );
		icon.spriteName = item.iconName;
	}
}
