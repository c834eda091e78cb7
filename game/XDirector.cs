/*
 * Base for the single and multiplayer directors. It keeps the game status; every change of it
 * refreshes the multiplayer status UI when multiplayer is active. It also holds the four player
 * containers and the boolean views of the status. The class gives the shared run start: GameReset
 * clears pools, coins, world and characters, then music plays. It also has debug speed and
 * short-race keys and cycles environments.
 */
using UnityEngine;

public abstract class XDirector : MonoBehaviour {
    public WorldDirector world;
    public UIState menu;
    public PowerUpManager powerupManager;
    public float REBORN_AUTODRIVE_TIME;
    public AudioGroup audioGroup;

    [HideInInspector]
    public bool speedCheat = false;

    /// <summary>
    /// Stays unchanged here; MultiDirector.Update sets it while running.
    /// </summary>
    protected float _time;

    protected DirectorStatus __status;

    /// <summary>
    /// The multiplayer flow goes LAPS, SELECT, WAIT, CHARGE, RUN, END, and after the last race
    /// MATCH_END; MATCH_BACK comes from MatchBack.
    /// </summary>
    protected enum DirectorStatus {
        NONE,
        LAPS,
        SELECT,
        WAIT,
        CHARGE,
        RUN,
        END,
        MATCH_END,
        MATCH_BACK
    }

    public abstract bool stopSpawning {
        get; set;
    }

    public abstract int inGame {
        get;
    }

    /// <summary>
    /// Always four slots; the player property reads slot 0.
    /// </summary>
    public PlayerContainer[] playerContainers = new PlayerContainer[4];

    public float time {
        get { return _time; }
    }

    /* This guy, not FOR OUR GUEST */
    public Player player {
        get { return playerContainers[0].player; }
    }

    protected DirectorStatus _status {
        get { return __status; }
        // Every assignment, even to the same value, triggers the multiplayer UI refresh when multi
        // is active.
        set {
            __status = value;
            if (ActiveDirector.is_multi) {
                ActiveDirector.multi.ui_multi.multi_state.Refresh();
            }
        }
    }

    public string status_text {
        get { return ""+_status; }
    }

    public bool statusSelect {
        get { return _status == DirectorStatus.SELECT; }
    }

    public bool statusRun {
        get { return _status == DirectorStatus.RUN; }
    }

    /// <summary>
    /// True during both the charge phase and the race itself.
    /// </summary>
    public bool statusRunAny {
        get { return statusRun || statusCharge; }
    }

    public bool statusWait {
        get { return _status == DirectorStatus.WAIT; }
    }

    public bool statusCharge {
        get { return _status == DirectorStatus.CHARGE; }
    }

    /* There is a lot of true for this state */
    public bool statusEnd {
        // END marks one finished race; MATCH_END and MATCH_BACK also end the match, so
        // statusMatchEnd excludes END.
        get {
            return
                _status == DirectorStatus.END ||
                _status == DirectorStatus.MATCH_END ||
                _status == DirectorStatus.MATCH_BACK;
        }
    }

    public bool statusMatchEnd {
        get {
            return
                _status == DirectorStatus.MATCH_END ||
                _status == DirectorStatus.MATCH_BACK;
        }
    }

    public bool statusMatchBack {
        get {
            return _status == DirectorStatus.MATCH_BACK;
        }
    }

    public bool statusLaps {
        get { return _status == DirectorStatus.LAPS; }
    }

    public virtual void Awake() {
        // Runs Reset with first = true, which lets MultiDirector skip its HUD messages.
        Reset(true);
    }

    public virtual void Reset(bool first = false) {
        _status = DirectorStatus.NONE;
        speedCheat = false;
    }

    public virtual void Update() {
        if (statusRun) {
            float newSpeed = 0.0f;
            bool random = false;
            if (Input.GetKeyDown(KeyCode.None)) {
                Debug.Log("Player speed shuffle");
                newSpeed = -1.0f;
                random = true;
                speedCheat = true;
            }
            if (Input.GetKeyDown(KeyCode.None)) {
                Debug.Log("Player speed normal");
                newSpeed = 1.0f;
                speedCheat = false;
            }
            if (Input.GetKeyDown(KeyCode.None)) {
                Debug.Log("Player speed max");
                newSpeed = ActiveDirector.director.powerupManager.speedUp;
                speedCheat = true;
            }
            if (Input.GetKeyDown(KeyCode.None)) {
                Debug.Log("Player speed min");
                newSpeed = ActiveDirector.director.powerupManager.speedDown;
                speedCheat = true;
            }
            // newSpeed stays 0 when no branch ran, and then no multiplier changes.
            if (newSpeed != 0) {
                foreach (PlayerContainer pc in playerContainers) {
                    if (random) {
                        // Random.Range with ints returns 0, 1 or 2, so each container gets 0.9,
                        // 1.0 or 1.1.
                        newSpeed = 0.9f + 0.1f*Random.Range(0, 3);
                    }
                    pc.player.mainCharacterController.speedMultiplier = newSpeed;
                }
            }
        }

        // Available in single player, or in multiplayer outside the charge and run phases; it sets
        // every environment to exactly 5 segments.
        if (!ActiveDirector.is_multi || !statusRunAny) {
            if (Input.GetKeyDown(KeyCode.None)) {
                Debug.Log("Shortraces");
                foreach (Environment e in world.environments) {
                    e.minEnvironmentSegments = 5;
                    e.maxEnvironmentSegments = 5;
                }
            }
        }
    }

    public void ResetCharacters() {
        foreach (PlayerContainer pc in playerContainers) {
            pc.player.ResetCharacter();
        }
    }

    public void CycleEnvironment() {
        // Wraps around: with three environments, index 2 goes back to 0.
        if (++world.startingEnvironment >= world.environments.Length) {
            world.startingEnvironment = 0;
        }
    }

    /* Function for stuff who can decide to return to life */
    public virtual void Revive() {
    }

    /* Destroy all player for quit */
    public void DestroyPlayers() {
        // Destroys only the character objects; the Player components stay for a later
        // ChangeCharacter.
        Player xPlayer;
        foreach (PlayerContainer pc in playerContainers) {
            xPlayer = pc.player;
            Destroy(xPlayer.mainCharacter);
        }
    }

    /* Function called whenever a game is about to begin (Running)
	 * It should be called by everything who triggers InGame mode begins */
    public void GameReset() {
        // DontRequireReceiver makes the message quiet when no receiver exists; SingleDirector
        // handles it and MultiDirector has no such method.
        SendMessage("SetReviveUsed", 0, SendMessageOptions.DontRequireReceiver);
        GameDirector.instance.inGameTimeScale = 1.0f;
        GameObjectPool.DespawnAllActiveChildren();
        CoinManager.instance.Reset(
            (GameData.instance.upgrades[(int)Upgrade.Types.NewFruits] as NewFruitsUpgrade).GetProbability(),
            (GameData.instance.upgrades[(int)Upgrade.Types.FruitsDistances] as FruitsDistancesUpgrade).GetDistances(),
            (GameData.instance.upgrades[(int)Upgrade.Types.PowerUpsProbability] as PowerUpsProbabilityUpgrade).currentProbability
        );
        // The tutorial world is built only in single player while the tutorial is not done;
        // characters are reset after the world so they can read its starting segment.
        world.Reset(GameData.instance.tutorialDone == 0 && !ActiveDirector.is_multi);
        ResetCharacters();
    }

    public virtual bool multiCheatEnabled() {
        return false;
    }

    public virtual void StartRunning() {
        // The derived StartRunning methods call this first, then set their own status.
        GameReset();
        RunningMusic();
    }

    protected void RunningMusic() {
        Jukebox.PlayWithFade(GameDirector.instance.inGameMusic.name, 4f);
    }

    /// <summary>
    /// Single player ends the run here; MultiDirector only counts finish-line arrivals, so a death
    /// leaves its race running.
    /// </summary>
    public abstract void Died();

}
