/*
 * A ShopItem with fixed values for a free coin offer. Its name, description and icon keys come
 * from the inspector fields, and its price is 0, shown as the localized FreePrice text. Store ids
 * and currency are empty, and owned always reads 0 with writes ignored, so canBuy stays true.
 */
using UnityEngine;

public class FreeCoinsItem : MonoBehaviour, ShopItem
{
    // stuff that it's normally saved on the plist
    public string nameID;
    public string descriptionID;
    public string iconNameID;

    private int _owned;

    // ShopItem implementation
    public float price { get { return 0; } }

    public string itemName { get { return nameID; } }
    public string description { get { return descriptionID; } }
    public string iconName { get { return iconNameID; } }
    
    public bool canBuy { get { return true; } }
    public int owned { get { return 0; } set { } }
    public int maxOwnable { get { return int.MaxValue; } }

    public string storeLocalId { get { return string.Empty; } }
    public string storePlatformId { get { return string.Empty; } }
    public string storePrice { get { return Localization.instance.Get("FreePrice"); } }
    public string storeCurrency { get { return string.Empty; } }
}
