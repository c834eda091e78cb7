using UnityEngine;

/// <summary>
/// Row of the coin store: shows the store's price text and keeps the pack's local id for the buy
/// button.
/// </summary>
public class UIStoreItem : UIShopItem {
	[HideInInspector]
	public string storeLocalId;

	public override void FillShopItemFields( ShopItem item ){
		FillDescription( item );
		priceLabel.text = item.storePrice;
		storeLocalId = item.storeLocalId;
	}
}
