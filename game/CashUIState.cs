/*
 * Drives the coin shop screen. On enable it shows a loading object, asks StoreManager for the
 * products listed in localStoreIDList and hooks purchase results through GameData. Each loaded
 * item becomes a grid slot whose buy button calls back into this state with the slot's local store
 * id. Purchase results only set loadingObjectShutdown and loadingObjectMSG, which Update applies
 * on the next frame by hiding the loading object and showing a message. On disable it unhooks the
 * StoreManager restore callbacks, saves GameData and clears the grid.
 */
using UnityEngine;

public class CashUIState : UIState
{
    /// <summary>
    /// Set from code rather than the inspector; when it is null, Back returns to the pre-game
    /// screen.
    /// </summary>
    [HideInInspector]
    public UIState uiToGoWhenBackIsPressed;
    //
    public UIPanel panel;
    public UIGrid grid;
    public GameObject uiSingleSlotPrefab;
    public GameObject loadingObject;
    public string[] localStoreIDList;

    public FreeCoinsItem freeItem;

    private string purchaseSuccess;
    private string purchaseFailure;

    /// <summary>
    /// Set by the purchase callbacks and consumed by Update; an empty loadingObjectMSG means there
    /// is nothing to show.
    /// </summary>
    private bool loadingObjectShutdown;
    private string loadingObjectMSG;

    void Awake()
    {
        loadingObjectShutdown = false;
        loadingObjectMSG = string.Empty;
    }

    void OnEnable()
    {
        RefreshPackages();
        
        GameData.instance.purchasedNotificationSuccessCallback = PurchaseSuccedeed;
        GameData.instance.purchasedNotificationFailedCallback = PurchaseFailed;

        purchaseSuccess = Localization.instance.Get("PurchaseSuccedeed");
        purchaseFailure = Localization.instance.Get("purchaseFailed");
    }

    void OnDisable()
    {
        // Without a live StoreManager the whole teardown is skipped, including the save and the
        // grid clear.
        if (!StoreManager.ThereIsAnActiveInstance())
            return;

        StoreManager.instance.restorePurchaseSuccessCallback = null;
        StoreManager.instance.restoreItemsFailedCallback = null;

        if( GameData.ThereIsAnActiveInstance() )
        {
            GameData.instance.Save();
        }

        Clear();
    }

    void Update()
    {
        if (loadingObjectShutdown)
        {
            loadingObject.SetActive(false);
            loadingObjectShutdown = false;
        }

        if (loadingObjectMSG != string.Empty)
        {
            UIManager.instance.messageUI.ShowText(loadingObjectMSG);
            loadingObjectMSG = string.Empty;
        }
    }

    #region public methods
    public void BackButtonPressed(GameObject btn)
    {
        if (uiToGoWhenBackIsPressed == null)
            UIManager.instance.currentState = UIManager.instance.preGameUIState;
        else
            UIManager.instance.currentState = uiToGoWhenBackIsPressed;
    }

    public void BuyButtonPressed(GameObject btn)
    {
        // The buy button must sit directly under a UIStoreItem object, whose storeLocalId picks
        // the product.
        PurchaseItem(btn.transform.parent.GetComponent<UIStoreItem>().storeLocalId);
    }

    public void CheatButtonPressed(GameObject btn)
    {
        GameData.instance.CheatFruits();
    }

    public void FreeCoinButtonPressed(GameObject btn)
    {
    }
    #endregion

    #region refresh packages
    void RefreshPackages()
    {
        loadingObject.SetActive(true);

        StoreManager.instance.LoadStoreItems(localStoreIDList, LoadStoreItemsComplete, LoadStoreItemsFailed);
    }

    void Clear()
    {
        if (grid != null)
        {
            // Destroy only takes effect at the end of the frame, so each child is unparented
            // first; otherwise GetChild(0) would return the same child on every pass.
            for (int i = grid.transform.childCount; i > 0; --i)
            {
                Transform item = grid.transform.GetChild(0);
                item.parent = null;
                Destroy(item.gameObject);
            }
        }
    }

    void LoadStoreItemsComplete(StoreItem[] items)
    {
        UIStoreItem uiShopItem = null;

        for (int i = 0, max = items.Length; i < max; ++i )
        {
            // not ready, it will throw an exception if we try to add a not loaded 
            // storeItemInfo into the uiStoreItem

            if (items[i] == null)
                continue;

            // Null entries are skipped, but the slot name still uses the original index, so names
            // can have gaps, e.g. 00000 followed by 00002.
            uiShopItem = (Instantiate(uiSingleSlotPrefab) as GameObject).GetComponent<UIStoreItem>();
            uiShopItem.name = i.ToString("D5");
            uiShopItem.transform.parent = grid.transform;
            uiShopItem.transform.localScale = uiSingleSlotPrefab.transform.localScale;
            uiShopItem.transform.localPosition = new Vector3(0, 0, 2.5f);
            // The buy handler is bound by method name on this object, so renaming BuyButtonPressed
            // breaks every slot.
            uiShopItem.RegisterBuyFunction(gameObject, "BuyButtonPressed");
            uiShopItem.FillShopItemFields(items[i]);
        }

        grid.Reposition();

        loadingObject.SetActive(false);
    }

    void AddFreeCoinUIStoreItem()
    {
        UIShopItem uiShopItem = null;

        uiShopItem = (Instantiate(uiSingleSlotPrefab) as GameObject).GetComponent<UIShopItem>();
        uiShopItem.name = "_" + "00000";
        uiShopItem.transform.parent = grid.transform;
        uiShopItem.transform.localScale = uiSingleSlotPrefab.transform.localScale;
        uiShopItem.transform.localPosition = new Vector3(0, 0, 2.5f);
        uiShopItem.RegisterBuyFunction(gameObject, "FreeCoinButtonPressed");
        uiShopItem.FillShopItemFields(freeItem);
    }

    void LoadStoreItemsFailed(StoreManager.LoadStoreItemsFailed failedReason, string errorMessage)
    {
        // The failure enum's name is used as the localization key, e.g. GenericError, and closing
        // the message goes back as if Back were pressed.
        UIManager.instance.messageUI.Show(Localization.instance.Get(failedReason.ToString()), BackAfterError);
    }

    void BackAfterError()
    {
        BackButtonPressed(null);
    }
    #endregion
    
    #region purchase
    void PurchaseItem(string localStoreID)
    {
        // to be sure we don't double trigger the purchase
        loadingObject.SetActive(true);

        // The loading object shown just before this stays up until a purchase callback sets
        // loadingObjectShutdown and Update runs.
        StoreManager.instance.PurchaseItem(localStoreID);
    }

    void PurchaseSuccedeed(string localStoreID, int quantity)
    {
        loadingObjectShutdown = true;
        loadingObjectMSG = purchaseSuccess;
    }

    void PurchaseFailed(StoreManager.PurchaseFailed failedReason, string errorMessage)
    {
        loadingObjectShutdown = true;

        // The detailed text with the store's error and reason goes only to the log; the player
        // sees the generic localized failure text.
        string errorStr = string.Format("{0}\n{1}\n{2}", purchaseFailure, errorMessage, "" + failedReason);
        Debug.Log(errorStr);
        loadingObjectMSG = purchaseFailure;
    }
    #endregion
}
