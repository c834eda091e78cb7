/*
 * Stands for one racer: it keeps key bindings, builds a character from a prefab and wires it to
 * the camera rig, and derives alive, running, hittable and arrived states from the character
 * controller and the multiplayer UI manager. StartRunning or StartRunningMulti chooses what Die
 * does. One power pack is held at a time, and a discarded pack is remembered for 0.5 s. A cooldown
 * blocks pack pickups. Points and finish times build up across a match through AddPoints and
 * AddFinish until ResetPoints.
 */
using UnityEngine;

public class Player : MonoBehaviour {
    public FollowCharacterSpline followCharacterSpline;
    public KeyCode KeyUp;
    public KeyCode KeyLeft;
    public KeyCode KeyDown;
    public KeyCode KeyRight;
    public KeyCode KeyFire;
    public KeyCode KeyFire2;

    /// <summary>
    /// Set to DieSingle by StartRunning or to DieMulti by StartRunningMulti; unset until one of
    /// them runs.
    /// </summary>
    public Dier Die;

    [HideInInspector]
    public MultiUIManager manager;

    [HideInInspector]
    public int idx;

    /// <summary>
    /// Neighbours in the running order among players who have not arrived, set by
    /// MultiDirector.AssignRunPos and cleared by ResetCharacter.
    /// </summary>
    [HideInInspector]
    public Player playerPrev;

    [HideInInspector]
    public Player playerNext;

    /// <summary>
    /// The single held pack; UsePack clears it only when the pack's Use succeeds, and DiscardPack
    /// moves it to discardedPower.
    /// </summary>
    [HideInInspector]
    public PackContent collectedPower;
    
    [HideInInspector]
    public PackContent discardedPower;

    /* Since power can't be collected at the very same moment you discard it
	 * Under a few milliseconds (Within 0.5 seconds for a frame retard)
	 * the player might try to recollect it immediatly
	 * So keep the value for a few milliseconds to avoid that */
    [HideInInspector]
    public float discardedPowerTime;
    
    private GameObject _mainCharacter;
    private MainCharacterController _mainCharacterController;
    private MegaMovePlayer _megaMovePlayer;

    /* Stats reminder */
    private int points;
    /// <summary>
    /// Match totals: MatchEnd adds each race's points and finish value, and ResetPoints clears
    /// both.
    /// </summary>
    private float finish;

    /// <summary>
    /// Real time of the last pickup, compared with the power-up manager's cooldown.
    /// </summary>
    private float lastPackCollect;
    
    private const float discardedPowerDuration = 0.5f;

    public GameObject mainCharacter {
        get { return _mainCharacter; }
    }

    public MainCharacterController mainCharacterController {
        get { return _mainCharacterController; }
    }

    public MegaMovePlayer megaMovePlayer {
        get { return _megaMovePlayer; }
    }

    /// <summary>
    /// Looks the component up on the character each time it is read.
    /// </summary>
    public MainCharacterPowerUpEffects mcpe {
        get { return _mainCharacter.GetComponent<MainCharacterPowerUpEffects>(); }
    }

    public bool isAlive {
        get { return mainCharacterController.isAlive; }
    }

    public bool isAliveAndRunning {
        get {
            if (!isRunning) {
                return false;
            }
            if (!isAlive) {
                return false;
            }
            return true;
        }
    }

    public bool isHittable {
        get {
            if (!isAliveAndRunning) {
                return false;
            }
            if (mainCharacterController.shielded) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Returns the localized character name rather than the GameObject name; ToString uses it.
    /// </summary>
    public string name {
        get { return Localization.instance.Get(_mainCharacter.GetComponent<CharacterInfos>().nameID); }
    }

    public bool hasArrived {
        get { return _mainCharacterController.finishLine; }
    }

    /// <summary>
    /// True only while the UI manager's current state is its running state; without a manager or a
    /// state it is false.
    /// </summary>
    public bool isRunning {
        get {
            if (!manager || manager.currentState == null) {
                return false;
            }
            return (manager.currentState == manager.runningMultiUIState);
        }
    }

    public Transform tform {
        get { return mainCharacter.gameObject.transform; }
    }

    public void Awake() {
        ResetPoints();
        lastPackCollect = 0;
    }

    /// <summary>
    /// Points the controller and the follow target's spline at the world's starting segment when
    /// there is one, then clears the packs, neighbours and pickup timer for a new race.
    /// </summary>
    public void ResetCharacter() {
        _mainCharacterController.startingSegment = ActiveDirector.director.world.startingSegment;
        if (ActiveDirector.director.world.startingSegment != null) {
            _mainCharacter.GetComponent<MegaShapeFollow>().Targets[0].shape = ActiveDirector.director.world.startingSegment.spline;
        }
        _mainCharacterController.ResetController(true);
        followCharacterSpline.mainCameraManager.Reset();
        collectedPower = discardedPower = null;
        discardedPowerTime = 0;
        playerPrev = playerNext = null;
        lastPackCollect = 0;
    }

    /* Check discardedPower and pop it out if last more than 0.5s */
    void Update() {
        if (discardedPower != null) {
            // A pack discarded at 12.0 is dropped on the first frame after 12.5.
            if (discardedPowerTime + discardedPowerDuration < Time.realtimeSinceStartup) {
                discardedPower = null;
            }
        }
    }

    /* The camera rig follows the character once it has moved (its owner's per-frame calls) */
    void LateUpdate() {
        // Only drives the camera once ChangeCharacter has created a character.
        if (_mainCharacter) {
            followCharacterSpline.DoUpdate();
            followCharacterSpline.mainCameraManager.DoUpdate();
        }
    }

    public override string ToString () {
        return base.ToString() + " \"" + name + "\"";
    }

    public void StartRunning() {
        _mainCharacterController.StartRunning(false);
        // The bonus effects start in tutorial mode while tutorialDone is 0; SingleDirector sets it
        // to 1 after this call.
        _mainCharacterController.GetComponent<MainCharacterBonusEffects>().Init(GameData.instance.tutorialDone == 0);
        Die = DieSingle;
    }
    
    public void StartRunningMulti() {
        _mainCharacterController.StartRunning(false);
        _mainCharacterController.GetComponent<MainCharacterBonusEffects>().InitMulti();
        Die = DieMulti;
    }
    
    public void ApplyCharge() {
        // Called from MultiDirector.EndCharge when the charge phase ends.
        mcpe.playerSpeed = manager.runningMultiUIState.chargePanel.GetCharge();
    }

    public void StopRunning() {
        // The held pack is discarded first, so a player never ends a race still holding one; only
        // position 1 plays the win stop.
        DiscardPack();
        if (manager.playerContainer.pos.pos == 1) {
            _mainCharacterController.StopWin();
        } else {
            _mainCharacterController.StopLose();
        }
    }
    
    /* return true if tripped up */
    public bool Trip() {
        // A shield blocks the trip; otherwise positions are recalculated and rebroadcast at once.
        if (mainCharacterController.shielded) {
            return false;
        }
        
        _mainCharacterController.Trip();
        ActiveDirector.multi.RecalcPos();
        return true;
    }
    
    /* return true if could stump on it */
    public bool Stump() {
        // Same rule as Trip: a shield blocks it, otherwise positions are recalculated.
        if (mainCharacterController.shielded) {
            return false;
        }
        _mainCharacterController.Stump();
        ActiveDirector.multi.RecalcPos();
        return true;
    }

    public void Revive() {
        _mainCharacterController.Revive();
    }
    
    public bool UsePack() {
        if (!collectedPower) {
            return false;
        }
        // If Use returns false the pack stays held and can be tried again.
        if (collectedPower.Use(this)) {
            collectedPower = null;
            return true;
        }
        return false;
    }
    
    public void DiscardPack() {
        discardedPower = collectedPower;
        // The time stamp starts the 0.5 s window that Update checks.
        discardedPowerTime = Time.realtimeSinceStartup;
        collectedPower = null;
    }

    public bool PackCollectCooldown() {
        return PackCollectCooldown(Time.realtimeSinceStartup);
    }

    /// <summary>
    /// True while the cooldown runs: with the last pickup at 5.0 and a cooldown of 1.0 it is true
    /// at 5.6 and false at 6.1.
    /// </summary>
    public bool PackCollectCooldown(float time) {
        return (lastPackCollect + ActiveDirector.director.powerupManager.packCollectCooldown > time);
    }

    public void CollectedPack(float time) {
        lastPackCollect = time;
    }

    public void ChangeCharacter(int character_id) {
        // The character id indexes GameDirector's characters array.
        ChangeCharacter(
            GameDirector.instance.characters[character_id],
            GameDirector.instance.skyDome
        );
    }
    
    public void ChangeCharacter(GameObject character, SkyDome skyDome) {
        // Created at the origin; the name is copied from the prefab so the instance keeps the
        // prefab's name.
        _mainCharacter = Instantiate(character, Vector3.zero, Quaternion.identity) as GameObject;
        _mainCharacter.name = character.name;
        _mainCharacterController = _mainCharacter.GetComponent<MainCharacterController>();
        _mainCharacterController.player = this;
        _mainCharacterController.mcManager = followCharacterSpline.mainCameraManager;
        _mainCharacterController.timeManager = GameDirector.instance.gameObject;
        followCharacterSpline.mainCharController = _mainCharacterController;
        followCharacterSpline.mainCameraManager.cameraTarget = _mainCharacterController.cameraTarget;
        _megaMovePlayer = _mainCharacter.GetComponent<MegaMovePlayer>();

        // The effects component gets the player's current duration upgrades for magnet, shield and
        // burst.
        mcpe.magnetUpgrade = GameData.instance.upgrades[(int)Upgrade.Types.MagnetDuration] as MagnetDurationUpgrade;
        mcpe.shieldUpgrade = GameData.instance.upgrades[(int)Upgrade.Types.ShieldDuration] as ShieldDurationUpgrade;
        mcpe.burstUpgrade  = GameData.instance.upgrades[(int)Upgrade.Types.BurstDuration]  as BurstDurationUpgrade;

        _mainCharacterController.ResetController(true);
    }

    private void DieSingle() {
        // Single player: dying opens the revive screen.
        UIManager.instance.currentState = UIManager.instance.reviveUIState;
    }
    
    private void DieMulti() {
        // Multiplayer: the UI manager and its children receive "Died".
        manager.BroadcastMessage("Died");
    }

    public void AddPoints(int amount) {
        points += amount;
    }

    public int GetPoints() {
        return points;
    }

    public void ResetPoints() {
        points = 0;
        finish = 0;
    }

    public void AddFinish(float amount) {
        finish += amount;
    }

    public float GetFinish() {
        return finish;
    }
}
