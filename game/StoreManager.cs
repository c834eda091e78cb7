/*
 * Handles in-app purchases through a lazily found singleton, with two paths chosen by
 * forceFakeDebugStore. The fake path answers each request from a coroutine after one second, or
 * fails on purpose according to debugFailAction, so screens can be tested without a store. The
 * other path calls the Prime31 MetroStore Store API, translating local ids to metroStoreID through
 * the dictionary that Awake builds from storeItemInfos. LoadStoreItems takes its callbacks per
 * call. Purchase, consume, restore and support results go instead to public callback fields that
 * callers must assign beforehand.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.PluginDecoy;
using Prime31.MW8;
using Prime31;
using Prime31.MetroStore;

public class StoreManager : MonoBehaviour
{
    private static StoreManager _instance = null;
    public static StoreManager instance
    {
        get
        {
            if (_instance == null)
            {
                // When nothing is cached this searches the scene; if no StoreManager exists it
                // logs an error and returns null.
                _instance = FindObjectOfType(typeof(StoreManager)) as StoreManager;
            }

            if (_instance == null)
            {
                Debug.LogError("Could not locate a StoreManager object");
            }

            return _instance;
        }
    }

    public static bool ThereIsAnActiveInstance()
    {
        // Only reports an instance already cached by Awake or the getter; it never searches the
        // scene.
        return _instance != null
            && _instance.gameObject != null;
    }

    private void Log( string text )
    {
        UIManager.Log( "StoreManager: " + text );
    }

    private void Warn( string text )
    {
        UIManager.Warn( "StoreManager: " + text );
    }

    private void printStoreItems( List<StoreItem> items )
    {
        foreach( StoreItem si in items ) {
            Log( "" + si );
        }
    }

    void Awake()
    {
        _instance = this;

        CreateLocalDictionaries();

        // marketActive simply mirrors the fake-store switch.
        marketActive = forceFakeDebugStore;
    }

    void Start()
    {
        // The callback is taken when Start runs, so isPurchaseSupportedCallback must be set before
        // then; the answer arrives a second later.
        if ( forceFakeDebugStore ) {
            FakeIsPurchaseEnabled();
        } else {
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
    
    void CreateLocalDictionaries()
    {
        _storeInfosFromLocalID = new Dictionary<string, StoreItemInfo>();

        foreach (var sInfos in storeItemInfos)
        {
            // Dictionary.Add throws on a duplicate localID, so every StoreItemInfo needs a
            // distinct one.
            _storeInfosFromLocalID.Add(sInfos.localID, sInfos);
        }
    }

    public StoreItemInfo GetStoreItemInfoFromLocalID(string localID)
    {
        // Throws KeyNotFoundException for an unknown id; every purchase, consume and fake item
        // lookup goes through here.
        return _storeInfosFromLocalID[localID];
    }
    
    /// <summary> Tells whether perm pruchases interests the user or, more icortantly, are allowed
    /// </summary>
    public bool IsPurchaseSupported()
    {
        // Only the fake store can report support: true unless debugFailAction is
        // FailPurchaseDisabled; the real path always returns false.
        if ( forceFakeDebugStore ) {
            return (debugFailAction != DebugFailAction.FailPurchaseDisabled);
        }

        return false;
    }
    
    /// <summary>
    /// CashUIState turns these names into localization keys, so renaming a value also changes the
    /// text key.
    /// </summary>
    public enum LoadStoreItemsFailed
    {
        GenericError,
        InAppPurchasingDisabled
    };
    
    public void LoadStoreItems(string[] itemsID, Action<StoreItem[]> successCallback, Action<LoadStoreItemsFailed, string> failedCallback)
    {
        if ( forceFakeDebugStore ) {
            FakeLoadStoreItems(itemsID, successCallback, failedCallback);
        } else {
            // Kept so productListRequestFailed can report an error that arrives later from the
            // store.
            _loadStoreItemsSuccessCallback = successCallback;
            _loadStoreItemsFailedCallback = failedCallback;

            // try/catch needed, otherwise we force the device to recompile the plugin Execution Order
            // and the app freezes without any aparent reason.
            //and it shows a cheesy warning about TypeLoadException
            try {
                // The listing is requested only while none is cached; once a result arrives it is
                // kept for later calls.
                if ( _listingInformation == null ) {
                    Store.loadListingInformation( ( info, ex ) => {
                        if ( ex != null ) productListRequestFailed( ex.Message );
                        else _listingInformation = info;
                    } );
                }
            } catch( TypeLoadException TLE )
            {
                Warn(
                    "The odd the odd: " + TLE + "\n\n" + TLE.StackTrace);
            }
        }
    }
    
    public enum PurchaseFailed
    {
        NoConnection,
        InAppPurchasingDisabled,
        FailedTransaction,
        TransactionCancelled
    };

    public void PurchaseItem(string itemID)
    {
        if ( forceFakeDebugStore ) {
            FakePurchaseItem(itemID);
        } else {
            // Refuses a second purchase while one is in flight; WSCurrentPurchase holds the local
            // id until the store answers.
            if ( WSCurrentPurchase != string.Empty
                || WSPurchaseResult != null )
            {
                Warn( "Already trying to purchase <" + WSCurrentPurchase + ">/<" + WSPurchaseResult + ">" );
                return;
            }

            WSCurrentPurchase = itemID;
            Store.requestProductPurchase( GetStoreItemInfoFromLocalID( itemID ).metroStoreID, ( result, ex ) => {
                // Cleared before the result is reported, so a callback may start the next
                // purchase.
                WSCurrentPurchase = string.Empty;
                // Success always reports a quantity of 1.
                if ( ex != null ) purchaseFailed( ex.Message );
                else purchasedSuccessCallback( itemID, 1 );
            } );
        }
    }
    
    public enum ConsumeFailed
    {
        GenericError
    };

    public void ConsumePurchase(string itemID)
    {
        if ( forceFakeDebugStore ) {
            FakeConsumePurchase(itemID);
        } else {
            // Fulfillment is reported by metroStoreID; ConsumeCallback only logs the result and
            // does not call consumeSuccessCallback or consumeFailedCallback.
            Store.reportConsumableFulfillment( GetStoreItemInfoFromLocalID( itemID ).metroStoreID, ConsumeCallback );
        }
    }
    
    public void ConsumeCallback(FulfillmentResult res, System.Exception ex)
    {
        var res_str = res.ToString();
        var err_str = ex != null ? ", (" + ex.ToString() + ")" : String.Empty;
        Log("ConsumeCallback: <" + res_str + ">" + err_str);
    }

    /// <summary>
    /// Restores all the perm purchases.
    /// Could get Already Owned errors if the item hasn't been consumed properly.
    /// </summary>
    public void RestorePurchases()
    {
        // Only the fake store performs a restore.
        if ( forceFakeDebugStore ) {
            FakeRestorePurchases();
        } else {
        }
    }

    /// <summary> Callback for the market: error when trying to get the product list
    /// </summary>
    void productListRequestFailed(string error)
    {
        Warn("productListRequestFailed: " + error);

        // Both stored callbacks are cleared afterward, so one request reports its failure at most
        // once.
        if (_loadStoreItemsFailedCallback != null)
            _loadStoreItemsFailedCallback(LoadStoreItemsFailed.GenericError, error);

        _loadStoreItemsSuccessCallback = null;
        _loadStoreItemsFailedCallback = null;
    }

    /// <summary> Callback for the market: error when trying to get a package
    /// </summary>
    void purchaseFailed(string error)
    {
        Warn("purchase failed with error: " + error);
        // purchasedFailedCallback is invoked without a null check, so it must be assigned.
        purchasedFailedCallback(PurchaseFailed.FailedTransaction, error);
    }

    void purchaseCancelled(string error)
    {
        Log("purchase cancelled with error: " + error);
        // Reports TransactionCancelled through the same callback as other purchase failures.
        purchasedFailedCallback(PurchaseFailed.TransactionCancelled, error);
    }

    #region FakeStore
    void FakeLoadStoreItems(string[] itemsID, Action<StoreItem[]> successCallback, Action<LoadStoreItemsFailed, string> failedCallback)
    {
        if (debugFailAction == DebugFailAction.FailLoadStoreItems) {
            StartCoroutine(FakeWaitAndLoadStoreItemsFailedCallback(failedCallback, LoadStoreItemsFailed.GenericError, "fake test error"));
        } else {
            // fake a list of perm purchases
            StoreItem[] items = new StoreItem[itemsID.Length];
            for (int i = 0; i < items.Length; ++i) {
                // Each id serves as both local and platform id, with a price built from its index,
                // e.g. index 2 gives 2.99 coin; StoreItem's constructor looks the id up, so it
                // must exist in storeItemInfos.
                items[i] = new StoreItem(itemsID[i], itemsID[i], "" + i + ".99", "coin");
            }

            StartCoroutine(FakeWaitAndLoadStoreItemsSuccessCallback(successCallback, items));
        }
    }

    /// <summary>
    /// WaitForSeconds runs on scaled time, so with Time.timeScale at 0 these fake replies wait
    /// until time resumes.
    /// </summary>
    IEnumerator FakeWaitAndLoadStoreItemsSuccessCallback(Action<StoreItem[]> callback, StoreItem[] items)
    {
        yield return new WaitForSeconds(1);

        if (callback != null)
            callback(items);
    }

    IEnumerator FakeWaitAndLoadStoreItemsFailedCallback(Action<LoadStoreItemsFailed, string> callback, LoadStoreItemsFailed failedReason, string errorMessage)
    {
        yield return new WaitForSeconds(1);

        if (callback != null)
            callback(failedReason, errorMessage);
    }
    
    public void FakeIsPurchaseEnabled()
    {
        if(debugFailAction == DebugFailAction.FailPurchaseDisabled)
            StartCoroutine(FakeWaitAndPurchasedDisabledCallback(isPurchaseSupportedCallback));
        else
            StartCoroutine(FakeWaitAndPurchasedEnabledCallback(isPurchaseSupportedCallback));
    }

    public void FakePurchaseItem(string itemID)
    {
        if ( debugFailAction == DebugFailAction.FailBuyItem ) {
            // The callback field is read here and passed in, so reassigning
            // purchasedFailedCallback or purchasedSuccessCallback during the one-second wait does
            // not change which delegate receives the result.
            StartCoroutine(FakeWaitAndPurchaseItemsFailedCallback(purchasedFailedCallback, PurchaseFailed.FailedTransaction, "fake test error"));
        } else {
            StartCoroutine(FakeWaitAndPurchaseItemsSuccessCallback(purchasedSuccessCallback, itemID, 1));
        }
    }

    IEnumerator FakeWaitAndPurchaseItemsSuccessCallback(Action<string, int> callback, string itemID, int quantity)
    {
        yield return new WaitForSeconds(1);

        if (callback != null)
            callback(itemID, quantity);
    }

    IEnumerator FakeWaitAndPurchaseItemsFailedCallback(Action<PurchaseFailed, string> callback, PurchaseFailed failedReason, string errorMessage)
    {
        yield return new WaitForSeconds(1);

        if (callback != null)
            callback(failedReason, errorMessage);
    }

    IEnumerator FakeWaitAndPurchasedEnabledCallback(Action<bool> callback)
    {
        yield return new WaitForSeconds(1);

        if (callback != null)
            callback(true);
    }

    IEnumerator FakeWaitAndPurchasedDisabledCallback(Action<bool> callback)
    {
        yield return new WaitForSeconds(1);

        if (callback != null)
            callback(false);
    }

    public void FakeConsumePurchase(string itemID)
    {
        // Unlike the other fake calls, consume answers at once, within this call.
        if(debugFailAction == DebugFailAction.FailVerification)
        {
            if (consumeFailedCallback != null)
                consumeFailedCallback(ConsumeFailed.GenericError, "fake test error");
        }
        else
        {
            if (consumeSuccessCallback != null)
                consumeSuccessCallback(itemID);
        }
    }

    public void FakeRestorePurchases()
    {
        if (debugFailAction == DebugFailAction.FailRestorePurchases) {
            // A forced restore failure also answers at once, while a successful restore is
            // delayed.
            if (restoreItemsFailedCallback != null)
                restoreItemsFailedCallback(RestorePurchasesFailed.GenericError, "fake test error");
        } else {
            // fake full bundle restore
            for (int i = 0; i < storeItemInfos.Length; ++i) {
                // Sends one purchase success per configured product, each with quantity 1, then a
                // restore success; all are scheduled for the same one-second delay.
                StartCoroutine(FakeWaitAndPurchaseItemsSuccessCallback(purchasedSuccessCallback, storeItemInfos[i].localID, 1));
            }
            StartCoroutine(FakeWaitAndRestorePurchaseSuccessCallback(restorePurchaseSuccessCallback));
        }
    }

    IEnumerator FakeWaitAndRestorePurchaseSuccessCallback(Action callback)
    {
        yield return new WaitForSeconds(1);

        if (callback != null)
            callback();
    }
    #endregion
    
    public enum RestorePurchasesFailed
    {
        GenericError
    }

    public enum VerificationFailed
    {
        NoConnection
    }

    #region members
    public StoreItemInfo[] storeItemInfos;
    /// <summary>
    /// Chooses the fake coroutine path over the Store API for the load, purchase, consume, restore
    /// and support checks.
    /// </summary>
    public bool forceFakeDebugStore;
    /// <summary>
    /// Read only on the fake path; each value except None makes one fake operation fail, with
    /// FailVerification being the consume case.
    /// </summary>
    public DebugFailAction debugFailAction;
    [HideInInspector]
    public bool marketActive = false;
    
    public enum DebugFailAction
    {
        None,
        FailLoadStoreItems,
        FailBuyItem,
        FailVerification,
        FailRestorePurchases,
        FailPurchaseDisabled
    }
    
    private Dictionary<string, StoreItemInfo> _storeInfosFromLocalID;

    // new windows store 8.1 vars

    Prime31.MetroStore.PurchaseResults WSPurchaseResult;
    /// <summary>
    /// Empty means no purchase is in flight; see PurchaseItem.
    /// </summary>
    string WSCurrentPurchase = string.Empty;
    Prime31.MetroStore.ListingInformation _listingInformation;
    
    private Action<StoreItem[]> _loadStoreItemsSuccessCallback;
    private Action<LoadStoreItemsFailed, string> _loadStoreItemsFailedCallback;
    
    /// <summary>
    /// Public result hooks for callers; CashUIState, for one, clears the restore hooks when it is
    /// disabled.
    /// </summary>
    public Action restorePurchaseSuccessCallback;
    public Action<RestorePurchasesFailed, string> restoreItemsFailedCallback;
    public Action<string, int> purchasedSuccessCallback;
    public Action<PurchaseFailed, string> purchasedFailedCallback;
    public Action<string> consumeSuccessCallback;
    public Action<ConsumeFailed, string> consumeFailedCallback;
    public Action<bool> isPurchaseSupportedCallback;
    #endregion
}
