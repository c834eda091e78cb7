using UnityEngine;

// This class holds the information about a character (avatar, super hero, comic book guy, etc) in the game.

[AddComponentMenu("Norreno Studios/Actors/Character Infos")]
public class CharacterInfos : MonoBehaviour
{
    public string nameID;
    public SellMode sellMode;
    public string storeItemID; // this is what gets sent to the store to buy
    public int coinStore;
    public int coinMangos;
    bool _unlocked;


    public bool unlocked
    {
        get { return _unlocked; }
        set
        {
            string s = "<" + nameID + "> unlocked " + _unlocked;
            _unlocked = value;
            s += " --> " + _unlocked;
        }
    }

    /// <summary>
    /// Gets the price in coin for this item, depending on whether he market is active or in test mode.
    /// </summary>
    public int coinPrice
    {
        // Read on every call, so the price switches at runtime with the store state. For example,
        // with coinStore 100 and coinMangos 50, the price is 100 while the market is active and 50
        // otherwise.
        get { return StoreManager.instance.marketActive ? coinStore : coinMangos; }
    }

    /// <summary>
    /// Sometimes we overrule the sell Mode of an item based on whether the app is in test mode or in production mode.
    /// When we don't have a connection to the store, we can. for example, not allow a BuyableWithRealMoney item.
    /// </summary>
    /// <value>The actual sell mode.</value>
    public SellMode actualSellMode
    {
        get
        {
            // Only BuyableWithRealMoney is ever overridden. Every other mode is returned
            // unchanged.
            switch (sellMode)
            { case SellMode.BuyableWithRealMoney:
                    // If the market is not active, then we need to override the sell mode to something that is purchasable with in game coins.
                    if (StoreManager.instance.marketActive)
                        return sellMode;
                    else
                        return SellMode.BuyableWithInGameCoins;
                default: return sellMode;
            }
        }
    }

    /// <summary>
    /// Awake rebuilds _unlocked from sellMode, so only Free characters start unlocked, and any
    /// earlier value is overwritten.
    /// </summary>
    void Awake()
    {
        // determine whether this character is unlocked or available for all to spend coins on.
        _unlocked = sellMode == SellMode.Free;
    }

    /// <summary>
    /// Debug information string
    /// </summary>
    public override string ToString()
    {
        string s = string.Empty;
        s += "[ ";
        s += string.Format("CharacterInfos <{0}>", nameID);
        s += " ";
        // actualSellMode and coinPrice both read StoreManager.instance, so this string also needs
        // the store manager to exist.
        s += string.Format("{0}->{1} <{2}> u:{3}", sellMode, actualSellMode, storeItemID, unlocked);
        s += ", ";
        s += string.Format("{0}:{1}-->{2}", coinStore, coinMangos, coinPrice);
        s += " ]";
        return s;
    }
}
