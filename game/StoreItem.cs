using System;
using UnityEngine;

/// <summary>
/// A possible item that could be brought by the player, but it's not brought yet
/// </summary>
public class StoreItem : ShopItem
{
    private int _owned;
    private string _storeLocalId;

    /// <summary> PlatformID of the item: keep in mind that this is the store product id, 
    /// not the app product id, so if it's wrong the store will point you to the wron bundle of goods
    /// </summary>
    private string _storePlatformId;

    /// <summary> The price of the item as it should be shown on UI. This item is mostly gotten from calling GetProducts
    /// </summary>
    private string _storePrice;

    /// <summary> Currency used in the price field. Right this minute I don't know what currencies does Google store accept
    /// </summary>
    private string _storeCurrency;
    
    private StoreItemInfo _storeItemInfo;

    public StoreItem(string storeLocalId, string storePlatformId, string storePrice, string storeCurrency)
    {
        _storeLocalId = storeLocalId;
        _storePlatformId = storePlatformId;
        _storePrice = storePrice;
        _storeCurrency = storeCurrency;

        // Throws when storeLocalId has no StoreItemInfo, so an item can only be built after
        // StoreManager has created its dictionary.
        _storeItemInfo = StoreManager.instance.GetStoreItemInfoFromLocalID(storeLocalId);
    }

    // ShopItem implementation
    public float price
    {
        // Store items are paid through the platform store, so the in-game price is always 0.
        get { return 0; }
    }

    public string itemName
    {
        get { return _storeItemInfo.nameID; }
    }

    public string description
    {
        get { return _storeItemInfo.descriptionID; }
    }

    public string iconName
    {
        get { return _storeItemInfo.iconNameID; }
    }

    public bool canBuy
    {
        get
        {
            // Reaching maxOwnable blocks buying; with a maxOwnable of 1 and an owned count of 1,
            // canBuy is false.
            if (owned >= _storeItemInfo.maxOwnable)
                return false;

            return true;
        }
    }

    public int owned
    {
        get
        {
            return _owned;
        }

        set
        {
            _owned = value;
        }
    }

    public int maxOwnable
    {
        get
        {
            return _storeItemInfo.maxOwnable;
        }
    }

    // fields that diferentiate a normal shopItem from a StoreItem

    /// <summary>
    /// Local ID that must match the one set in the prefab textMeshLabels we use
    /// </summary>
    public string storeLocalId
    {
        get
        {
            return _storeLocalId;
        }
    }

    /// <summary>
    ///  PlatformID of the item: keep in mind that this is the store product id, 
    ///  not the app product id, so if it's wrong the store will point you to the wron bundle of goods
    /// </summary>
    public string storePlatformId
    {
        get
        {
            return _storePlatformId;
        }
    }

    /// <summary> The price of the item as it should be shown on UI. This item is mostly gotten from calling GetProducts
    /// </summary>
    public string storePrice
    {
        get
        {
            return _storePrice;
        }
    }

    /// <summary> Currency used in the price field. Right this minute I don't know what currencies does Google store accept
    /// </summary>
    public string storeCurrency
    {
        get
        {
            return _storeCurrency;
        }
    }

    public StoreItemInfo storeItemInfo
    {
        get
        {
            return _storeItemInfo;
        }
    }

    public override string ToString()
    {
        // This is the one-line format printStoreItems writes to the log.
        return String.Format("ShopItem {0}@{1}, own {2}, cost {3} {4}", _storeLocalId, _storePlatformId, _owned, _storePrice, _storeCurrency);
    }
}
