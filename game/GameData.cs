/*
 * Keeps the player's persistent progress and settings in one scene singleton and moves them to and
 * from PlayerPrefs. Start fetches the GameDirector, creates the achievement data, loads options
 * and then progress, and registers the store's purchase handlers. RefreshStats folds each finished
 * single-player run into the best and total counters, and the shop methods spend coins, raise
 * bonus or upgrade levels and save at once. Progress, options and characters each have their own
 * save and load pair, and several of these touch state held by UIManager and ActiveDirector, so
 * those objects must exist when they run.
 */
using UnityEngine;
using System;
public class GameData : MonoBehaviour
{
    public GameObject cashPanel;
    /// <summary>
    /// Outcome of the shop methods: Ok after coins are spent, NoMoney when the price exceeds the
    /// balance, MaxReached when the item reports it cannot be bought; BuyUnlockCharacter returns
    /// only the first two.
    /// </summary>
    public enum ShopBuyResults
    {
        Ok,
        NoMoney,
        MaxReached
    }

    /// <summary>
    /// Set in Awake or found on first use of instance; read directly by ThereIsAnActiveInstance,
    /// which never searches the scene.
    /// </summary>
    private static GameData _instance;
    private AchievementData _achievementData = null;

    // menu info
    public int tutorialDone = 0;
    private float _soundVolume = 1.0f;
    private float _musicVolume = 1.0f;
    /// <summary>
    /// Position between swipeMin and swipeMax, used as a 0 to 1 fraction by the controlSensivity
    /// setter.
    /// </summary>
    private float _controlSensivity = .375f;
    /// <summary>
    /// Bounds of the swipe length given to each character's SwipeDetector; sensitivity 0 maps to
    /// swipeMin and 1 to swipeMax.
    /// </summary>
    public float swipeMax = 0.5f;
    public float swipeMin = 0.1f;
    public static string iconBackgroundPath = "ShopItems/Icons/ShopItemIcon";

    // persistent informations
    private bool _initialized = false;
    /// <summary>
    /// Error text waiting to be shown; Update displays it once and clears it, and an empty string
    /// means nothing is pending.
    /// </summary>
    private string deferredShow = string.Empty;
    /// <summary>
    /// Saved by array position under keys Bonus0, Bonus1 and so on (upgrades use Upgr0, Upgr1), so
    /// reordering either array hands stored values to different items.
    /// </summary>
    public Bonus[] bonuses;
    public Upgrade[] upgrades;
    private int _coins;
    private int _bestCoins;
    private int _bestScore;
    private int _bestDistance;
    private int _totalCoins;
    private int _totalPowerUps;
    private int _totalDistance;
    private int _totalJumps;
    private int _totalSlide;
    private int _totalChangeLane;

    // game informations
    GameDirector _gd;
    /// <summary>
    /// Stays 1 until RefreshScoreMultiplier recomputes it from completed achievements.
    /// </summary>
    private float _scoreMult = 1f;

    // volatil informations
    private bool _mangoSaladActive = false;

    #region Variables

    /// <summary>
    /// Returns the cached object, or searches the scene on first use; if none exists it logs an
    /// error and returns null, so callers get null rather than an exception.
    /// </summary>
    public static GameData instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType(typeof(GameData)) as GameData;
            }

            if (_instance == null)
            {
                Debug.LogError("Could not locate an GameData object");
            }

            return _instance;
        }
    }

    /// <summary>
    /// Unity's overloaded null check makes a destroyed object compare equal to null, so this is
    /// false after destruction as well as before any Awake or lookup.
    /// </summary>
    public static bool ThereIsAnActiveInstance()
    {
        return (_instance != null && _instance.gameObject != null);
    }

    /// <summary>
    /// Registers this object as the singleton early, so that other scripts' Start methods can reach
    /// it without a scene search.
    /// </summary>
    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Spends the character's coin price and unlocks it; the unlock is written by SaveCharacters
    /// and the new balance by Save. An exactly matching balance is enough: price 500 with 500 coins
    /// leaves 0.
    /// </summary>
    public ShopBuyResults BuyUnlockCharacter(CharacterInfos cInfo)
    {
        if (cInfo.coinPrice <= coins)
        {
            coins -= cInfo.coinPrice;
            cInfo.unlocked = true;
            SaveCharacters();
            Save();
            return ShopBuyResults.Ok;
        }
        return ShopBuyResults.NoMoney;
    }

    [HideInInspector]
    public int selectedCharacterIndex = 0;
    /// <summary>
    /// Four slots matching the fixed loops of four in SaveCharacters and LoadCharacters; missing
    /// saved slots default to 1, 2, 3 and 4.
    /// </summary>
    [HideInInspector]
    public int[] multiCharacterIndex = new int[4];

    public AchievementData achievementData
    {
        get { return _achievementData; }
    }

    public float soundVolume
    {
        get
        {
            return _soundVolume;
        }
        set
        {
            _soundVolume = value;
            // AudioListener.volume is a global setting, so the value applies scene-wide at once.
            AudioListener.volume = _soundVolume;
        }
    }

    public float musicVolume
    {
        get
        {
            return _musicVolume;
        }
        set
        {
            _musicVolume = value;
            Jukebox.SetVolume(_musicVolume);
        }
    }

    public float controlSensivity
    {
        get
        {
            return _controlSensivity;
        }
        set
        {
            _controlSensivity = value;
            // Needs _gd, so it only works after Start, and every character must carry a
            // SwipeDetector. Linear mapping: with the defaults 0.1 and 0.5, sensitivity 0.375
            // gives 0.1 + 0.4 × 0.375 = 0.25.
            for (int i = 0; i < _gd.characters.Length; i++)
            {
                SwipeDetector sd = _gd.characters[i].GetComponent<SwipeDetector>();
                sd.swipeLength = swipeMin + (swipeMax - swipeMin) * _controlSensivity;
            }
        }
    }

    public bool initialized
    {
        get
        {
            return _initialized;
        }
    }

    #endregion

    #region Events

    void Start()
    {
        // Order matters: _gd is used by score and the sensitivity setter, and the achievement data
        // must exist before Load because Load ends by calling its Load.
        _gd = GameDirector.instance;
        _achievementData = new AchievementData();

        LoadOptions();
        Load();

        StoreManager.instance.purchasedSuccessCallback = PurchaseSuccedeed;
        StoreManager.instance.purchasedFailedCallback = PurchaseFailed;

        // Today's date is also passed from OnApplicationPause on each resume, so the achievement
        // data receives it both at start and after every return to the game.
        _achievementData.OnApplicationGainFocus(DateTime.Today);
        _initialized = true;
        deferredShow = string.Empty;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.None))
            ClearAll();

        // A store failure only records its text here; it reaches the message UI on the next
        // Update, and clearing it right after keeps it from showing twice.
        if (deferredShow != string.Empty)
        {
            UIManager.instance.messageUI.ShowText(deferredShow);
            deferredShow = string.Empty;
        }
    }

    void OnApplicationPause(bool paused)
    {
        // paused is false when the application resumes; the null check covers a resume before
        // Start has created the achievement data.
        if (!paused)
        {
            if (_achievementData != null)
                _achievementData.OnApplicationGainFocus(DateTime.Today);
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Changes only the in-memory balance; nothing persists until Save runs.
    /// </summary>
    public void CheatFruits()
    {
        _coins += 1000;
    }

    /// <summary>
    /// Writes progress, shop levels and several UI and mode settings held by UIManager and
    /// ActiveDirector, so those must be available. Each key is deleted and set again, and
    /// PlayerPrefs.Save at the end flushes all writes to storage.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.DeleteKey("tutorialDone");
        PlayerPrefs.SetInt("tutorialDone", tutorialDone);

        PlayerPrefs.DeleteKey("coins");
        PlayerPrefs.SetInt("coins", _coins);


        PlayerPrefs.DeleteKey("bestScore");
        PlayerPrefs.SetInt("bestScore", _bestScore);
        PlayerPrefs.DeleteKey("bestCoins");
        PlayerPrefs.SetInt("bestCoins", _bestCoins);
        PlayerPrefs.DeleteKey("bestDistance");
        PlayerPrefs.SetInt("bestDistance", _bestDistance);


        PlayerPrefs.DeleteKey("totalCoins");
        PlayerPrefs.SetInt("totalCoins", _totalCoins);
        PlayerPrefs.DeleteKey("totalPowerUps");
        PlayerPrefs.SetInt("totalPowerUps", _totalPowerUps);
        PlayerPrefs.DeleteKey("totalDistance");
        PlayerPrefs.SetInt("totalDistance", _totalDistance);
        PlayerPrefs.DeleteKey("totalJumps");
        PlayerPrefs.SetInt("totalJumps", _totalJumps);
        PlayerPrefs.DeleteKey("totalSlide");
        PlayerPrefs.SetInt("totalSlide", _totalSlide);
        PlayerPrefs.DeleteKey("totalChangeLane");
        PlayerPrefs.SetInt("totalChangeLane", _totalChangeLane);

        for (int i = 0; i < upgrades.Length; i++)
        {
            PlayerPrefs.DeleteKey("Upgr" + i);
            PlayerPrefs.SetInt("Upgr" + i, upgrades[i].currentLevel);
        }
        for (int i = 0; i < bonuses.Length; i++)
        {
            PlayerPrefs.DeleteKey("Bonus" + i);
            PlayerPrefs.SetInt("Bonus" + i, bonuses[i].owned);
        }

        PlayerPrefs.DeleteKey("buyShown");
        // Booleans are stored as 1 or 0 since PlayerPrefs has no bool type; Load turns any nonzero
        // value back into true.
        int b = UIManager.instance.postGameUIState.buyShown ? 1 : 0;
        PlayerPrefs.SetInt("buyShown", b);

        PlayerPrefs.DeleteKey("matchLaps");
        PlayerPrefs.SetInt("matchLaps", ActiveDirector.multi.matchLaps);

        PlayerPrefs.DeleteKey("multiTutorialDone");
        b = ActiveDirector.multi.multiTutorialDone ? 1 : 0;
        PlayerPrefs.SetInt("multiTutorialDone", b);

        PlayerPrefs.DeleteKey("rotationSingle");
        PlayerPrefs.SetInt("rotationSingle", ActiveDirector.instance.iRotationSingle);
        PlayerPrefs.DeleteKey("rotationMulti");
        PlayerPrefs.SetInt("rotationMulti", ActiveDirector.instance.iRotationMulti);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Each counter absent from PlayerPrefs falls back to 0, so after ClearAll everything reads as
    /// a fresh profile; buyShown, multiTutorialDone and the two rotations are left as they are when
    /// their keys are missing.
    /// </summary>
    public void Load()
    {
        if (PlayerPrefs.HasKey("tutorialDone"))
        {
            tutorialDone = PlayerPrefs.GetInt("tutorialDone");
        }
        else
        {
            tutorialDone = 0;
        }

        if (PlayerPrefs.HasKey("coins"))
        {
            _coins = PlayerPrefs.GetInt("coins");
        }
        else
        {
            _coins = 0;
        }

        if (PlayerPrefs.HasKey("bestScore"))
        {
            _bestScore = PlayerPrefs.GetInt("bestScore");
        }
        else
        {
            _bestScore = 0;
        }

        if (PlayerPrefs.HasKey("bestCoins"))
        {
            _bestCoins = PlayerPrefs.GetInt("bestCoins");
        }
        else
        {
            _bestCoins = 0;
        }


        if (PlayerPrefs.HasKey("bestDistance"))
        {
            _bestDistance = PlayerPrefs.GetInt("bestDistance");
        }
        else
        {
            _bestDistance = 0;
        }


        if (PlayerPrefs.HasKey("totalCoins"))
        {
            _totalCoins = PlayerPrefs.GetInt("totalCoins");
        }
        else
        {
            _totalCoins = 0;
        }

        if (PlayerPrefs.HasKey("totalPowerUps"))
        {
            _totalPowerUps = PlayerPrefs.GetInt("totalPowerUps");
        }
        else
        {
            _totalPowerUps = 0;
        }

        if (PlayerPrefs.HasKey("totalDistance"))
        {
            _totalDistance = PlayerPrefs.GetInt("totalDistance");
        }
        else
        {
            _totalDistance = 0;
        }

        if (PlayerPrefs.HasKey("totalJumps"))
        {
            _totalJumps = PlayerPrefs.GetInt("totalJumps");
        }
        else
        {
            _totalJumps = 0;
        }

        if (PlayerPrefs.HasKey("totalSlide"))
        {
            _totalSlide = PlayerPrefs.GetInt("totalSlide");
        }
        else
        {
            _totalSlide = 0;
        }

        if (PlayerPrefs.HasKey("totalChangeLane"))
        {
            _totalChangeLane = PlayerPrefs.GetInt("totalChangeLane");
        }
        else
        {
            _totalChangeLane = 0;
        }

        for (int i = 0; i < upgrades.Length; i++)
        {
            if (PlayerPrefs.HasKey("Upgr" + i))
            {
                upgrades[i].currentLevel = PlayerPrefs.GetInt("Upgr" + i);
            }
            else
            {
                upgrades[i].currentLevel = 0;
            }
        }

        for (int i = 0; i < bonuses.Length; i++)
        {
            if (PlayerPrefs.HasKey("Bonus" + i))
            {
                bonuses[i].owned = PlayerPrefs.GetInt("Bonus" + i);
            }
            else
            {
                bonuses[i].owned = 0;
            }
        }

        if (PlayerPrefs.HasKey("buyShown"))
        {
            int b = PlayerPrefs.GetInt("buyShown");
            UIManager.instance.postGameUIState.buyShown = (b == 0) ? false : true;
        }

        if (PlayerPrefs.HasKey("matchLaps"))
        {
            ActiveDirector.multi.matchLaps = PlayerPrefs.GetInt("matchLaps");
        }
        else
        {
            // Three laps is the default match length when none has been saved.
            ActiveDirector.multi.matchLaps = 3;
        }

        if (PlayerPrefs.HasKey("multiTutorialDone"))
        {
            int b = PlayerPrefs.GetInt("multiTutorialDone");
            ActiveDirector.multi.multiTutorialDone = (b == 0) ? false : true;
        }

        if (PlayerPrefs.HasKey("rotationSingle"))
        {
            int r = PlayerPrefs.GetInt("rotationSingle");
            // Loaded rotations go through the setter methods, while Save reads iRotationSingle and
            // iRotationMulti directly.
            ActiveDirector.instance.SetRotationSingle(r);
        }

        if (PlayerPrefs.HasKey("rotationMulti"))
        {
            int r = PlayerPrefs.GetInt("rotationMulti");
            ActiveDirector.instance.SetRotationMulti(r);
        }

        achievementData.Load();
    }


    /// <summary>
    /// tutorialDone is written here as well as in Save, and read by both LoadOptions and Load, so
    /// either path keeps it current.
    /// </summary>
    public void SaveOptions()
    {        
        PlayerPrefs.DeleteKey("tutorialDone");
        PlayerPrefs.SetInt("tutorialDone", tutorialDone);

        PlayerPrefs.DeleteKey("musicVolume");
        PlayerPrefs.SetFloat("musicVolume", _musicVolume);

        PlayerPrefs.DeleteKey("soundVolume");
        PlayerPrefs.SetFloat("soundVolume", _soundVolume);

        PlayerPrefs.DeleteKey("controlSensivity");
        PlayerPrefs.SetFloat("controlSensivity", _controlSensivity);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Runs before Load in Start. Sound goes through its property so AudioListener.volume is
    /// applied at once, music is applied by the Jukebox call at the end, and sensitivity is only
    /// stored: the swipe detectors change only when the controlSensivity property is set.
    /// </summary>
    public void LoadOptions()
    {
        if(PlayerPrefs.HasKey("tutorialDone"))
        {
            tutorialDone = PlayerPrefs.GetInt("tutorialDone");
        }
        else
        {
            tutorialDone = 0;
        }

        if (PlayerPrefs.HasKey("musicVolume"))
        {
            _musicVolume = PlayerPrefs.GetFloat("musicVolume");
        }
        else
        {
            _musicVolume = 1f; // default
        }

        if (PlayerPrefs.HasKey("soundVolume"))
        {
            soundVolume = PlayerPrefs.GetFloat("soundVolume");
        }
        else
        {
            soundVolume = 1f; // default
        }

        if (PlayerPrefs.HasKey("controlSensivity"))
        {
            _controlSensivity = PlayerPrefs.GetFloat("controlSensivity");
        }
        else
        {
            _controlSensivity = .375f;
        }

        Jukebox.SetVolume(_musicVolume);
    }

    /// <summary>
    /// Unlock flags are keyed by each character's nameID plus _unlocked and stored as 1 or 0; null
    /// entries in the character array are skipped.
    /// </summary>
    public void SaveCharacters()
    {
        GameObject[] a = GameDirector.instance.characters;
        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != null)
            {
                CharacterInfos ci = a[i].GetComponent<CharacterInfos>();
                PlayerPrefs.DeleteKey(ci.nameID + "_unlocked");
                PlayerPrefs.SetInt(ci.nameID + "_unlocked", ci.unlocked ? 1 : 0);
            }
        }

        PlayerPrefs.DeleteKey("selectedCharacterIndex");
        PlayerPrefs.SetInt("selectedCharacterIndex", selectedCharacterIndex);

        for (int i = 0; i < 4; i++)
        {
            PlayerPrefs.DeleteKey("multiCharacterIndex" + i);
            PlayerPrefs.SetInt("multiCharacterIndex" + i, multiCharacterIndex[i]);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only a stored 1 changes a character, and only to unlocked, so a saved 0 never locks a
    /// character that is unlocked by default. Missing multiplayer slots take i + 1, giving 1, 2, 3,
    /// 4 for slots 0 to 3.
    /// </summary>
    public void LoadCharacters()
    {
        GameObject[] a = GameDirector.instance.characters;
        for (int i = 0; i < a.Length; i++)
        {
            CharacterInfos ci = a[i].GetComponent<CharacterInfos>();
            if (PlayerPrefs.HasKey(ci.nameID + "_unlocked"))
            {
                bool unlocked = PlayerPrefs.GetInt(ci.nameID + "_unlocked") == 1;
                if(unlocked)
                    ci.unlocked = unlocked;
            }
        }

        if (PlayerPrefs.HasKey("selectedCharacterIndex"))
        {
            selectedCharacterIndex = PlayerPrefs.GetInt("selectedCharacterIndex");
        }
        else
        {
            selectedCharacterIndex = 0;
        }

        for (int i = 0; i < 4; i++)
        {
            if (PlayerPrefs.HasKey("multiCharacterIndex" + i))
            {
                multiCharacterIndex[i] = PlayerPrefs.GetInt("multiCharacterIndex" + i);
            }
            else
            {
                multiCharacterIndex[i] = i+1;
            }
        }


    }

    /// <summary>
    /// Wipes every PlayerPrefs key, including options and character unlocks, then reloads progress
    /// with its defaults; options and characters held in memory keep their values until their own
    /// load methods run.
    /// </summary>
    public void ClearAll()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Load();
    }

    /// <summary>
    /// Optional listeners raised after a store purchase has been handled here; null means nobody is
    /// listening.
    /// </summary>
    public Action<string,int> purchasedNotificationSuccessCallback = null;
    public Action<StoreManager.PurchaseFailed, string> purchasedNotificationFailedCallback = null;

    public int coins
    {
        get
        {
            return _coins;
        }
        set
        {
            _coins = value;
        }
    }

    public int score
    {
        get
        {
            // Sum of distance, coins and 100 per power-up, scaled by the achievement multiplier
            // and truncated by the int cast. Example: distance 500.7, 40 coins, 2 power-ups and
            // multiplier 1.2 give (500.7 + 40 + 200) × 1.2 = 888.84, returned as 888.
            return (int)((_gd.mainCharacterController.distance + _gd.mainCharacterController.coins + _gd.mainCharacterController.powerUpsCollected * 100) * scoreMultiplier);
        }
    }

    public int bestCoins
    {
        get
        {
            return _bestCoins;
        }
    }

    public int bestScore
    {
        get
        {
            return _bestScore;
        }
        set
        {
            _bestScore = value;
        }
    }

    public int bestDistance
    {
        get
        {
            return _bestDistance;
        }
    }

    public int totalCoins
    {
        get
        {
            return _totalCoins;
        }
    }

    public int totalPowerUps
    {
        get
        {
            return _totalPowerUps;
        }
    }

    public int totalDistance
    {
        get
        {
            return _totalDistance;
        }
    }

    public int totalJumps
    {
        get
        {
            return _totalJumps;
        }
    }

    public int totalSlide
    {
        get
        {
            return _totalSlide;
        }
    }

    public int totalChangeLane
    {
        get
        {
            return _totalChangeLane;
        }
    }

    public float scoreMultiplier
    {
        get
        {
            return _scoreMult;
        }
    }

    /// <summary>
    /// Starts at 1 and adds achievementReward once per completed achievement; with reward 0.1 and
    /// three completed achievements the multiplier is 1.3.
    /// </summary>
    public void RefreshScoreMultiplier()
    {
        float mult = 1f;

        int activeCount = 0;

        int length = SocialManager.instance.achievementInfos.Length;
        for (int i = 0; i < length; i++)
        {
            if (SocialManager.instance.GetLocalAchievement(SocialManager.instance.achievementInfos[i].localID).completed)
            {
                mult += SocialManager.instance.achievementReward;
                activeCount++;
            }
        }
        _scoreMult = mult;
    }

    /// <summary>
    /// Folds the finished run into best and total counters, only outside multiplayer; each new best
    /// is reported to Metro under its stat name. Nothing is saved here, so Save must follow for the
    /// values to persist.
    /// </summary>
    public void RefreshStats()
    {
        MainCharacterController game = _gd.mainCharacterController;

        if(!ActiveDirector.is_multi)
        {
            if (_bestCoins < game.coins)
            {
                _bestCoins = game.coins;
                MiscManagers.metro.StatNotify(_bestCoins, "StatsBestCoin");
            }

            // score uses the multiplier from before this run, since RefreshScoreMultiplier runs
            // only at the end.
            if (_bestScore < this.score)
            {
                _bestScore = this.score;
                MiscManagers.metro.StatNotify(_bestScore, "StatsBestScore");
            }


            // Math.Round defaults to rounding halves to even, so 1000.5 gives 1000 and 1001.5
            // gives 1002.
            int distance = (int)Math.Round(game.distance);
            if (_bestDistance < distance)
            {
                _bestDistance = distance;
                MiscManagers.metro.StatNotify(_bestDistance, "StatsBestDistance");
            }
              
            _totalCoins += game.coins;
            _totalPowerUps += game.powerUpsCollected;
            _totalDistance += (int)Math.Round(game.distance);
            _totalJumps += game.jumps;
            _totalSlide += game.slides;
            _totalChangeLane += game.lanesChanged;
            RefreshScoreMultiplier();
        }
    }

    /// <summary>
    /// canBuy is checked before the price, so a maxed-out item reports MaxReached even when coins
    /// are short. The float price is truncated, so a price of 99.6 costs 99 coins. A successful
    /// purchase saves immediately.
    /// </summary>
    public ShopBuyResults BuyBonus(int index)
    {
        if (bonuses[index].canBuy)
        {
            if ((int)bonuses[index].price <= coins)
            {
                coins -= (int)bonuses[index].price;
                bonuses[index].owned++;
                Save();
                return ShopBuyResults.Ok;
            }
            else
            {
                return ShopBuyResults.NoMoney;
            }
        }
        else
        {
            return ShopBuyResults.MaxReached;
        }
    }

    public int BonusCost(int index)
    {
        return (int)bonuses[index].price;
    }

    /// <summary>
    /// Same checks and truncated price as BuyBonus; success raises currentLevel by one and saves.
    /// </summary>
    public ShopBuyResults BuyUpgrade(int index)
    {
        if (upgrades[index].canBuy)
        {
            if ((int)upgrades[index].price <= coins)
            {
                coins -= (int)upgrades[index].price;
                upgrades[index].currentLevel++;
                Save();
                return ShopBuyResults.Ok;
            }
            else
            {
                return ShopBuyResults.NoMoney;
            }
        }
        else
        {
            return ShopBuyResults.MaxReached;
        }
    }

    public int UpgradeCost(int index)
    {
        return (int)upgrades[index].price;
    }

    public bool mangoSaladActive
    {
        get
        {
            return _mangoSaladActive;
        }
        set
        {
            _mangoSaladActive = value;
        }
    }

    /// <summary>
    /// The fruit's value is its enum's integer value; a mango counts double while mangoSaladActive
    /// is set. The amount is added to the balance and also returned.
    /// </summary>
    public int GetFruitValue(Coin.Types type)
    {
        if (type == Coin.Types.Mango && _mangoSaladActive)
        {
            _coins +=(int)type * 2;
            return (int)type * 2;
        }

        _coins += (int)type;
        return (int)type;
    }

    void ResetGameplayAndScoreValues()
    {

        // Turns off the mango doubling used by GetFruitValue.
        _mangoSaladActive = false;
    }

    #endregion

    /// <summary>
    /// Example: the extra life priced 100, distance 1000 and one revive already used give
    /// 2 * round(80 + 150) = 460.
    /// </summary>
    public int GetPriceForRevive(float distance, int reviveUsedCount)
    {
        // Rounding happens once, before the multiplier, so the result is always a whole multiple
        // of reviveUsedCount + 1; with no revive used yet the multiplier is 1.
        return (reviveUsedCount +1) * Mathf.RoundToInt(bonuses[(int)Bonus.Types.EXTRA_LIFE].price * 0.8f + distance * 0.15f);
    }

    /// <summary>
    /// Purchases whose ID appears in the cash panel's store ID list are coin packs, which are
    /// credited and then consumed; any other ID is treated as a character unlock. Listeners are
    /// told only after the state has changed.
    /// </summary>
    private void PurchaseSuccedeed(string localStoreID, int quantity)
    {
        CashUIState state = cashPanel.GetComponent<CashUIState>();
        // Array.Find returns null when no entry matches, which never equals a non-null store ID,
        // so the comparison acts as a membership test.
        if(Array.Find<string>(state.localStoreIDList, (s) => s.Equals(localStoreID)) == localStoreID)
        {
            PurchaseSuccedeedCoins(localStoreID, quantity);
            StoreManager.instance.ConsumePurchase(localStoreID);
        }
        else
        {
            PurchaseSuccedeedCharacter(localStoreID, quantity);
        }

        if (purchasedNotificationSuccessCallback != null)
            purchasedNotificationSuccessCallback(localStoreID, quantity);
    }

    private void PurchaseFailed(StoreManager.PurchaseFailed failedReason, string errorMessage)
    {
        // A cancelled transaction shows nothing; any other failure queues its message for Update,
        // replacing one still pending.
        if(failedReason != StoreManager.PurchaseFailed.TransactionCancelled)
            deferredShow = errorMessage;

        if (purchasedNotificationFailedCallback != null)
            purchasedNotificationFailedCallback(failedReason, errorMessage);
    }

    /// <summary>
    /// Credits the store item's coinToAssignWhenPurchased to the balance and saves progress at
    /// once.
    /// </summary>
    private void PurchaseSuccedeedCoins(string localStoreID, int quantity)
    {
        StoreItemInfo si = StoreManager.instance.GetStoreItemInfoFromLocalID(localStoreID);
        instance.coins += si.coinToAssignWhenPurchased;
        instance.Save();
    }

    /// <summary>
    /// Unlocks the first character whose storeItemID matches and stops; SaveCharacters runs whether
    /// or not a match was found.
    /// </summary>
    private void PurchaseSuccedeedCharacter(string localStoreID, int quantity)
    {
        GameObject[] a = GameDirector.instance.characters;
        for (int i = 0; i < a.Length; i++)
        {
            CharacterInfos ci = a[i].GetComponent<CharacterInfos>();
            if (ci.storeItemID == localStoreID)
            {
                ci.unlocked = true;
                break;
            }
        }

        instance.SaveCharacters();
    }

    /// <summary>
    /// Counts bonuses that can still be bought and whose untruncated price fits the current
    /// balance; BuyableUpgradeCount does the same for upgrades.
    /// </summary>
    public int BuyableBonusesCount()
    {
        int n = 0;
        for (int i = 0; i < bonuses.Length; i++)
        {
            if (bonuses[i].canBuy && bonuses[i].price <= coins)
                n++;
        }
        return n;
    }

    public int BuyableUpgradeCount()
    {
        int n = 0;

        for (int i = 0; i < upgrades.Length; i++)
        {
            if (upgrades[i].canBuy && upgrades[i].price <= coins)
                n++;
        }
        return n;
    }


}
