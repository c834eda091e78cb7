/*
 * Moves a runner character along a chain of spline segments each frame. It is driven by a private
 * state machine in Update that branches on _state and _isAlive. While alive, it raises speed over
 * time and advances MegaMovePlayer along the current segment, stepping to the next segment at its
 * end. It reads swipes and keys, or runs an autopilot that raycasts ahead for obstacles and holes.
 * It then sweeps raycasts from last frame's position to this one to fire named triggers for forks,
 * lianas, camera cues, the finish line, obstacles and holes. Die, the death-animation callback
 * OnDeadAnimationEnded and Revive form the death-and-respawn cycle. ResetController must run
 * before a run starts, because it sets the starting segment, the flags and the previous position
 * that the sweeps read.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(MegaMovePlayer))]
[AddComponentMenu("Norreno Studios/Actors/Main Character Controller")]
public class MainCharacterController : MonoBehaviour
{
    /// <summary>
    /// Lower clamp for _speed, and the divisor that turns speed into an animation rate, so at this
    /// speed the run clip plays at rate 1.
    /// </summary>
    public float startSpeed = 20f;
    public float maxSpeed = 35f;
    /// <summary>
    /// Added to _speed once per second of running while _speedIncrementActive is set; the result is
    /// then clamped to [startSpeed, maxSpeed].
    /// </summary>
    public float speedIncrement = 0.1f;
    /// <summary>
    /// Passed to MegaMovePlayer.Jump by a normal jump; the scripted cutscene jump uses its own
    /// value of 40 instead.
    /// </summary>
    public float jumpSpeed = 0.12f;
    public int laneNumber = 3;
    /// <summary>
    /// Lane-change duration at startSpeed; Update interpolates linearly from it toward
    /// changeLaneMinTime as speed approaches maxSpeed.
    /// </summary>
    public float changeLaneStartTime = 0.15f;
    public float changeLaneMinTime = 0.08f;
    /// <summary>
    /// Handed to MegaMovePlayer.Jump when a crouch is requested in mid-air, so the character is
    /// pushed back toward the ground and slides on landing.
    /// </summary>
    public float fromJumpToCrouchSpeed = -0.2f; // must be negative
    public GameObject timeManager;
    public GameObject gfx;
    public Animations animations;
    public Transform lianaAnchor;
    public Transform cameraTarget;
    /// <summary>
    /// While set, obstacle and hole triggers cannot kill, and a fork with no exit in the current
    /// lane does not kill either; single-player revives turn it on for the autopilot period.
    /// </summary>
    public bool invulnerable = false;
    [HideInInspector]
    public Segment startingSegment;
    public LayerMask terrainTriggerLayer;
    public LayerMask forkTriggerLayer;
    public LayerMask coinTriggerLayer;
    /// <summary>
    /// Switched on and off through the _magnetActivations counter, except ResetController, which
    /// forces it off directly.
    /// </summary>
    public Collider magnetCollider;
    /// <summary>
    /// When set, UpdateControls ignores all input; cutscene and transition triggers set it and
    /// clear it again.
    /// </summary>
    public bool inputLocked = false;
    private bool _speedIncrementActive = true;
    private Player _player;
    private DieCauses _dieCause;
    private bool _isAlive = false;
    private int _coinValueMultiplier = 1;
    /// <summary>
    /// Scales _speed in the speed property; the end-of-race branch of Update lerps it down and then
    /// sets it to 0, which UpdateAnimations reads as "stopped".
    /// </summary>
    private float _speedMultiplier = 1.0f;
    private State _state;
    /// <summary>
    /// Index into the world director's lanesOffsets array; BeginChangeLane clamps it to that
    /// array's bounds.
    /// </summary>
    private int __currentLane = 1;
    private WorldDirector _worldDirector;
    public MainCameraManager mcManager;
    private MegaMovePlayer _mmPlayer;
    private SwipeDetector _swipeDetector;
    private MainCharacterSounds _mainCharacterSounds;
    private MainCharacterAchievement _mainCharacterAchievement;
    /// <summary>
    /// Stops the best-coins stat notification from firing more than once per run; the coins setter
    /// re-arms it whenever the count starts from zero.
    /// </summary>
    private bool _coinsNotified = false;
    private int _coins = 0;
    private int _powerUpsCollected = 0;
    private int _jumps = 0;
    private int _lanesChanged = 0;
    private int _slides = 0;
    private float _runningTime = 0;
    private Segment _currentSegment;
    private Material _originalMat;
    private SkinnedMeshRenderer _renderer;
    private float _speed = 0f;
    /// <summary>
    /// Stored lane-change duration before the multiplayer autopilot multiplier that the
    /// changeLaneTime getter applies.
    /// </summary>
    private float _currentChangeLaneTime = 0f;
    private bool _changingLane = false;
    private bool _jumping = false;
    private bool _crouching = false;
    private bool _reborn = false;
    /// <summary>
    /// True from the "forkIn" trigger to the "forkOut" trigger; it gates the fork handling so each
    /// fork is entered once and restricts lane changes while turning.
    /// </summary>
    private bool _turning = false;    
    private Vector3 _gfxFwd;
    /// <summary>
    /// The jump and landing clip names are always picked as a pair with the same random index, so a
    /// jump clip is followed by its matching landing clip.
    /// </summary>
    private string _jumpName;
    private string _jumpLandName;
    /// <summary>
    /// Reference count for the magnet: each EnableMagnet adds one, and the collider turns off only
    /// when DisableMagnet brings the count back to zero.
    /// </summary>
    private int _magnetActivations = 0;
    /// <summary>
    /// Each active slow-motion request halves the in-game time scale; see UpdateTimeScale.
    /// </summary>
    private int _slowMoActivations = 0;
    private bool _finishLine = false;
    private Liana _currentLiana;
    /// <summary>
    /// Lane of the liana that the last "lianaIn" trigger announced; the autopilot steers into it.
    /// ResetController sets it to -1.
    /// </summary>
    private int _currentLianaLane;
    /// <summary>
    /// Start points of this frame's trigger sweeps; Update refreshes both at its very end, so every
    /// sweep covers exactly one frame of movement.
    /// </summary>
    private Vector3 _prevPosition;
    private Vector3 _prevLianaAnchorPosition;
    /// <summary>
    /// Vertical offset for the sweeps: eye height for fork and terrain triggers, 0 for the
    /// ground-level hole and obstacle sweep.
    /// </summary>
    private Vector3 _triggerCollisionOffset;
    private RaycastHit _triggerCollisionHitInfo;
    /// <summary>
    /// Fall speed of the graphics child, used both while dropping in on revive and while falling
    /// into a hole.
    /// </summary>
    private float _gfxVSpeed;
    public bool autoDriveAfterReborn = false;
    /// <summary>
    /// Counts down from REBORN_AUTODRIVE_TIME after a revive; when it passes zero, the post-revive
    /// autopilot and invulnerability end.
    /// </summary>
    private float _autoDriveTimer = 0;
    /// <summary>
    /// In cutscene mode, and in liana mode, the character moves at the fixed _cutsceneSpeed and
    /// speed no longer grows.
    /// </summary>
    private bool _cutsceneMode = false;
    private float _cutsceneSpeed;
    /// <summary>
    /// Position captured in Awake; each reset moves the character back here.
    /// </summary>
    private Vector3 _menuPosition;
    /// <summary>
    /// Time left before the camera held by Revive is released; it is set to float.MaxValue after
    /// firing so it fires once.
    /// </summary>
    private float _unholdCameraTimer;
    public LayerMask autoDrivingObstacleCollisionMask;
    /// <summary>
    /// _autoDriving is the live autopilot flag and _autoDrivingRequest the wanted one; Update
    /// copies the request into the flag only outside liana mode, so a change asked for on a liana
    /// waits until the liana section ends.
    /// </summary>
    private bool _autoDriving = false;
    private bool _autoDrivingRequest = false;
    /// <summary>
    /// Ray origins for the autopilot: feet on the spline, eyes above it, and a point below it for
    /// detecting holes.
    /// </summary>
    private Vector3 _footSensor;
    private Vector3 _eyesSensor;
    private Vector3 _undergroundSensor;
    private RaycastHit _footSensorHitInfo;
    private RaycastHit _eyesSensorHitInfo;
    private RaycastHit _undergoundSensorHitInfo;
    private AutoDrivingObstacleType _autoDrivingObstacleType = AutoDrivingObstacleType.NONE;
    /// <summary>
    /// Distance to the nearest obstacle the last probe found, or float.MaxValue when it found none.
    /// </summary>
    private float _autoDrivingClosestObstacleDistance = 0;
    public float autoDrivingEyesHeight = 1.5f;
    public float autoDrivingUndergroundHeight = -0.5f;
    /// <summary>
    /// Hole trigger boxes with a z size above this count as long holes, which the autopilot avoids
    /// by changing lane; shorter ones it jumps.
    /// </summary>
    public float shortHoleZSize = 10f;
    /// <summary>
    /// Where the character is pinned while idle or in the selection animations.
    /// </summary>
    private Vector3 _idlePosition = new Vector3(0f, 0.1f, 0f);
    /// <summary>
    /// Reach of the autopilot's forward rays in FindObstacleInLane.
    /// </summary>
    private float _autodriveSensorDistance = 5f;
    private bool _shielded = false;
    /// <summary>
    /// Coasting distance after the race ends when the speed multiplier is at
    /// powerupManager.speedMax; lower multipliers coast proportionally less.
    /// </summary>
    private const float finishMetersMax = 16f;
    private float finishSpeedBegin;
    private float finishMetersBegin;
    private float finishMeters;
    /// <summary>
    /// Logical swipe names that UpdateControls asks the swipe detector about; UpdateRotation remaps
    /// them to the screen orientation.
    /// </summary>
    public string swipeUp;
    public string swipeDown;
    public string swipeLeft;
    public string swipeRight;

    #region Properties
    [HideInInspector]
    public Player player
    {
        get { return _player; }
        set { _player = value; }
    }

    public bool stateEndRace
    {
        // True once StopWin or StopLose has run; Update then switches to the coasting-to-a-stop
        // branch.
        get { return _state == State.WIN || _state == State.LOSE; }
    }

    public bool stateStartRun
    {
        get { return _state == State.START_RUN; }
    }

    public int coins
    {
        get { return _coins; }
        // Ignored entirely in multiplayer. A best-coins stat notification fires the first time the
        // count passes the stored best, and only when both are above zero. For example, with a
        // best of 50 and coins going 49 to 51, it notifies once, and it does not notify again at
        // 52. With a best of 0 it never notifies.
        set
        {
            if (ActiveDirector.is_multi)
                return;

            if (_coins == 0)
                _coinsNotified = false;

            _coins = value;

            if (!_coinsNotified && _coins > GameData.instance.bestCoins)
            {
                if (_coins > 0 && GameData.instance.bestCoins > 0)
                {
                    MiscManagers.metro.StatNotify(_coins, "StatsBestCoin");
                    _coinsNotified = true;
                }
            }
        }
    }

    public int powerUpsCollected
    {
        get { return _powerUpsCollected; }
    }

    public int jumps
    {
        get { return _jumps; }
    }

    public int lanesChanged
    {
        get { return _lanesChanged; }
    }

    public int slides
    {
        get { return _slides; }
    }

    public float runningTime
    {
        get { return _runningTime; }
    }

    public bool finishLine
    {
        get { return _finishLine; }
    }
    #endregion

    private int _currentLane
    {
        get { return __currentLane; }
        set { __currentLane = value; }
    }

    #region MonoBehaviour callbacks
    /// <summary>
    /// Caches sibling components and the world director. It needs gfx to hold a
    /// SkinnedMeshRenderer, whose material becomes the one RestoreMaterial returns to. It stores
    /// the scene position as the menu position and applies the unrotated swipe mapping.
    /// </summary>
    void Awake()
    {
        _worldDirector = ActiveDirector.director.world;
        _mmPlayer = GetComponent<MegaMovePlayer>();
		_swipeDetector = GetComponent<SwipeDetector>();
        _mainCharacterSounds = GetComponent<MainCharacterSounds>();
        _mainCharacterAchievement = GetComponent<MainCharacterAchievement>();
        _prevPosition = new Vector3();
        _prevLianaAnchorPosition = new Vector3();
        _triggerCollisionOffset = new Vector3();
        _renderer = gfx.GetComponentInChildren<SkinnedMeshRenderer>();
        _originalMat = _renderer.material;
        _menuPosition = transform.position;
        UpdateRotation(0);
    }

    public bool IsInAutodriveReborn()
    {
        return autoDriveAfterReborn;
    }    

    /// <summary>
    /// Fraction of the post-revive autopilot time already used: 0 right after Revive, 0.5 with a
    /// 3-second time and 1.5 seconds left. It can go a little over 1, because the timer goes
    /// negative before the autopilot ends and is not reset.
    /// </summary>
    public float autodriveRebornProgress
    {
        get { return ((ActiveDirector.director.REBORN_AUTODRIVE_TIME - _autoDriveTimer) / ActiveDirector.director.REBORN_AUTODRIVE_TIME); }
    }

    /// <summary>
    /// Runs one frame of the state machine. A zero or negative delta time skips everything,
    /// including the previous-position update, so the next frame's sweeps start from the last frame
    /// that actually moved.
    /// </summary>
    void Update()
    {
        if (Time.deltaTime <= 0)
        {
            return;
        }                

        Debug.DrawRay(transform.position, transform.forward * 4, Color.cyan);
        Debug.DrawRay(transform.position, -transform.forward * 4, Color.yellow);

        // While idle or in the selection animations, the character is pinned to the idle pose
        // position and no movement runs.
        if (_state == State.IDLE ||
            _state == State.SELECTION_IN ||
            _state == State.SELECTION_OUT)
        {
            transform.position = _idlePosition;
            transform.localRotation = Quaternion.identity;
        }
        else if (stateEndRace)
        {
            // After the race ends, the multiplier eases from its value at stop to speedFinish over
            // finishMeters of travel; Mathf.Lerp clamps the fraction to [0,1]. Example: it starts
            // at 1.5, speedFinish is 1 and finishMeters is 8; after 4 m it is 1.25. When it
            // reaches speedFinish it is not greater, so it becomes 0, movement stops, and the win
            // or lose clip plays.
            float distance = player.megaMovePlayer.distance - finishMetersBegin;
            _speedMultiplier = Mathf.Lerp(finishSpeedBegin, ActiveDirector.director.powerupManager.speedFinish, distance / finishMeters);
            if (_speedMultiplier > ActiveDirector.director.powerupManager.speedFinish)
                _mmPlayer.MoveForward(speed);
            else
                _speedMultiplier = 0;

            _mmPlayer.DoUpdate(false, false);
        }
        else if (_state == State.REBORNING)
        {
            // Respawn drop: gravity builds _gfxVSpeed each frame and the graphics child moves
            // along its local down by it, starting from the height of 50 that Revive set.
            _gfxVSpeed += _mmPlayer.gravity * Time.deltaTime;
            gfx.transform.Translate(Vector3.down * _gfxVSpeed * Time.deltaTime, Space.Self);

            _mmPlayer.DoUpdate(false, true);

            _unholdCameraTimer -= Time.deltaTime;
            if (_unholdCameraTimer <= 0)
            {
                mcManager.UnholdCamera();
                _unholdCameraTimer = float.MaxValue;
            }

            // Landing ends the drop: the graphics are snapped to the root, a magnet reference is
            // taken, and running restarts immediately. That reference is released when the
            // autopilot timer runs out.
            if (gfx.transform.localPosition.y <= 0f)
            {
                gfx.transform.localPosition = new Vector3(0f, 0f, 0f);
                SendMessage("OnBeginReborn");
                EnableMagnet();
                // A race player's screen goes back from Died to running before the run goes on.
                if (ActiveDirector.is_multi)
                    player.manager.currentState = player.manager.runningMultiUIState;
                StartRunning(true);
            }
        }
        else if (_isAlive)
        {
            _runningTime += Time.deltaTime;

            if (autoDriveAfterReborn)
            {
                // When the post-revive autopilot time runs out, it drops invulnerability and the
                // magnet reference from landing. The autopilot stays on if the multiplayer cheat
                // is enabled.
                _autoDriveTimer -= Time.deltaTime;

                if (_autoDriveTimer < 0)
                {
                    if(!ActiveDirector.director.multiCheatEnabled())
                    {
                        _autoDriving = false;
                        _autoDrivingRequest = false;
                    }

                    invulnerable = false;
                    autoDriveAfterReborn = false;
                    DisableMagnet();
                    SendMessage("OnEndReborn");
                }
            }

            if (!_cutsceneMode && !mcManager.lianaMode)
            {
                if (_speedIncrementActive)
                {
                    // Lane changes get shorter as speed grows. With startSpeed 20, maxSpeed 35,
                    // start time 0.15 and minimum time 0.08, a speed of 27.5 gives -0.07 * 7.5 /
                    // 15 + 0.15 = 0.115 seconds.
                    _speed += speedIncrement * Time.deltaTime;
                    changeLaneTime = (((changeLaneMinTime - changeLaneStartTime) *
                                 (_speed - startSpeed)) / (maxSpeed - startSpeed)) +
                                  changeLaneStartTime;
                }

                _speed = Mathf.Clamp(_speed, startSpeed, maxSpeed);
                // The animation rate follows the speed ratio, so 35 / 20 plays the run clip at
                // 1.75; SetAnimationsSpeed clamps the rate to [1,2].
                SetAnimationsSpeed(speed / startSpeed);
                _mmPlayer.MoveForward(speed);
            }
            else
            {
                // In cutscene and liana mode, speed does not grow and the character moves at
                // _cutsceneSpeed, which ResetController sets to startSpeed.
                SetAnimationsSpeed(1f);                
                _mmPlayer.MoveForward(_cutsceneSpeed);
            }
            
            _mmPlayer.DoUpdate(false, false);

            if (_changingLane)
            {
                UpdateChangingLane();
            }

            if (_jumping)
            {
                UpdateJumping();
            }

            // A normalized position past 1 means the spline of this segment is used up. The
            // segment is marked used and a missing successor is spawned on demand; if there is
            // still none, it throws. The new spline takes over with the current distance.
            if (_mmPlayer.normalizedPosition > 1)
            {
                _currentSegment.SetAsUsed();
                if (ActiveDirector.is_multi)
                {
                    player.manager.playerContainer.pos.segments++;
                }
                if (_currentSegment.nextSegment == null)
                {
                    Debug.LogWarning(string.Format("{0}: null next segment (world suspended: {1})", _currentSegment, _worldDirector.worldGenerationSuspended));
                    _worldDirector.SpawnSegment();
                }
                if (_currentSegment.nextSegment == null)
                {
                    throw new UnassignedReferenceException("null next segment");
                }
                _currentSegment = _currentSegment.nextSegment;
                _mmPlayer.SetSpline(_currentSegment.spline, _mmPlayer.distance);
            }

            //Handle controls
            if (ActiveDirector.is_multi)
            {
                // In multiplayer any manual command switches the autopilot off and takes over for
                // this frame. In single player a running autopilot replaces input completely.
                if (UpdateControls())
                    _autoDriving = false;
                // Handle Auto Driving
                else if (_autoDriving)
                    UpdateAutoDriving();
            }
            else
            {
                //Handle Auto Driving
                if (_autoDriving)
                    UpdateAutoDriving();
                else
                    UpdateControls();
            }            

            // Keeps the graphics facing the path direction flattened onto the horizontal plane, so
            // slopes do not tilt the model.
            _gfxFwd = transform.forward;
            _gfxFwd.y = 0;
            _gfxFwd.Normalize();
            gfx.transform.forward = _gfxFwd;

            if (_state == State.ON_LIANA && _currentLiana != null)
            {
                // On a liana the root rises or falls toward the liana's anchor height at up to 18
                // units per second, keeping x and z from the spline.
                Vector3 pos = new Vector3(transform.position.x, Mathf.MoveTowards(transform.position.y, _currentLiana.anchorPoint.position.y, 18.0f * Time.deltaTime), transform.position.z);
                transform.position = pos;
            }

            // Runs after all movement of this frame, so the sweeps from the previous position
            // cover the full step.
            UpdateTriggerCollisions();
        }
        else
        {
            // Dead but not yet revived: a hole death keeps the graphics falling, and a collision
            // death keeps updating the mover with both flags true. The dying state is set here and
            // not in Die.
            switch (_dieCause)
            {
                case DieCauses.HOLE:
                    _gfxVSpeed += _mmPlayer.gravity * Time.deltaTime;
                    gfx.transform.Translate(Vector3.down * _gfxVSpeed * Time.deltaTime, Space.Self);
                    _state = State.DIEING_HOLE;
                    break;
                case DieCauses.COLLISION_HIGH:
                    _mmPlayer.DoUpdate(true, true);
                    _state = State.DIEING_COLLISION;
                    break;
                case DieCauses.COLLISION_LOW:
                    _mmPlayer.DoUpdate(true, true);
                    _state = State.DIEING_COLLISION;
                    break;
            }
        }

        UpdateAnimations();

        // Applies a queued autopilot change once the character is out of liana mode.
        if (_autoDriving != _autoDrivingRequest && !mcManager.lianaMode)
        {
            _autoDriving = _autoDrivingRequest;
        }

        // Saved last so the next frame's sweeps start from here.
        _prevPosition.Set(transform.position.x, transform.position.y, transform.position.z);
        _prevLianaAnchorPosition.Set(lianaAnchor.position.x, lianaAnchor.position.y, lianaAnchor.position.z);
    }

    /// <summary>
    /// Called every frame. Most states cross-fade to their clip again each frame; the landing and
    /// selection-in clips use Play instead. Win and lose keep the run clip until the coasting
    /// branch has set the multiplier to 0.
    /// </summary>
    void UpdateAnimations()
    {
        switch (_state)
        {
            case State.IDLE:
                gfx.animation.CrossFade(animations.idleMenu.name, 0.2f, PlayMode.StopAll);
                break;
            case State.START_RUN:
                gfx.animation.CrossFade(animations.startRun.name, 0.05f, PlayMode.StopAll);
                break;
            case State.RUNNING:
                gfx.animation.CrossFade(animations.run.name, 0.05f, PlayMode.StopAll);
                break;
            case State.JUMPING:
                gfx.animation.CrossFade(_jumpName, 0.05f, PlayMode.StopAll);
                break;
            case State.JUMP_LANDING:
                gfx.animation.Play(_jumpLandName, PlayMode.StopAll);
                break;
            case State.CROUCHING:
                gfx.animation.CrossFade(animations.crouch.name, 0.1f, PlayMode.StopAll);
                break;
            case State.CHANGING_LANE_SX:
                gfx.animation.CrossFade(animations.run.name, 0.1f, PlayMode.StopAll);
                break;
            case State.CHANGING_LANE_DX:
                gfx.animation.CrossFade(animations.run.name, 0.1f, PlayMode.StopAll);
                break;
            case State.CHANGING_LANE_JUMPING_SX:
                gfx.animation.CrossFade(_jumpName, 0.1f, PlayMode.StopAll);
                break;
            case State.CHANGING_LANE_JUMPING_DX:
                gfx.animation.CrossFade(_jumpName, 0.1f, PlayMode.StopAll);
                break;
            case State.DIEING_HOLE:
                gfx.animation.CrossFade(animations.deathFall.name, 0.1f, PlayMode.StopAll);
                break;
            case State.DIEING_COLLISION:
                switch (_dieCause)
                {
                    case DieCauses.COLLISION_HIGH:
                        gfx.animation.CrossFade(animations.death.name, 0.1f, PlayMode.StopAll);
                        break;
                    case DieCauses.COLLISION_LOW:
                        gfx.animation.CrossFade(animations.deathStumble.name, 0.1f, PlayMode.StopAll);
                        break;
                }
                break;
            case State.ON_LIANA:
                gfx.animation.CrossFade(animations.liana.name, 0.1f, PlayMode.StopAll);
                break;
            case State.REBORNING:
                gfx.animation.CrossFade(_jumpName, 0.05f, PlayMode.StopAll);
                break;
            case State.SELECTION_IN:
                gfx.animation.Play(animations.selectionIn.name, PlayMode.StopAll);
                break;
            case State.SELECTION_OUT:
                gfx.animation.CrossFade(animations.selectionOut.name, 0.2f, PlayMode.StopAll);
                break;
            case State.WIN:
                if (_speedMultiplier == 0)
                    gfx.animation.CrossFade(animations.win.name, 0.2f, PlayMode.StopAll);
                else
                    gfx.animation.CrossFade(animations.run.name, 0.1f, PlayMode.StopAll);
                break;
            case State.LOSE:
                if (_speedMultiplier == 0)
                    gfx.animation.CrossFade(animations.lose.name, 0.2f, PlayMode.StopAll);
                else
                    gfx.animation.CrossFade(animations.run.name, 0.1f, PlayMode.StopAll);
                break;
        }
    }
    #endregion

    /// <summary>
    /// Maps the logical directions to the swipe names for a screen rotation in degrees. For
    /// example, at 90 a swipe reported as "Left" triggers the up action. Any other value logs an
    /// error and keeps the previous mapping.
    /// </summary>
    public void UpdateRotation(int rotation)
    {
        switch (rotation)
        {
            case 0:
                {
                    //the normal rotation (default)
                    swipeUp = "Up";
                    swipeDown = "Down";
                    swipeLeft = "Left";
                    swipeRight = "Right";
                }
                break;
            case 180:
                {
                    //rotated 180 degrees
                    swipeUp = "Down";
                    swipeDown = "Up";
                    swipeLeft = "Right";
                    swipeRight = "Left";
                }
                break;
            case 90:
                {
                    //rotated 90 degrees (to the left, landscape view)
                    swipeUp = "Left";
                    swipeDown = "Right";
                    swipeLeft = "Down";
                    swipeRight = "Up";
                }
                break;
            case 270:
                {
                    swipeUp = "Right";
                    swipeDown = "Left";
                    swipeLeft = "Up";
                    swipeRight = "Down";
                }
                break;
            default:
                Err("Unknown rotation <" + rotation + ">");
                break;
            }
    }

    #region General functions
    /// <summary>
    /// Log, Warn and Err send the message to the player's manager when both exist, and to the Unity
    /// console otherwise.
    /// </summary>
    void Log(string message)
    {
        if (player == null || player.manager == null)
        {
            Debug.Log(message);
            return;
        }
        else
        {
            player.manager.Log(message);
        }
    }

    void Warn(string message)
    {
        if (player == null || player.manager == null)
        {
            Debug.LogWarning(message);
            return;
        }
        else
        {
            player.manager.Warn(message);
        }
    }

    void Err(string message)
    {
        if (player == null || player.manager == null)
        {
            Debug.LogError(message);
            return;
        }
        else
        {
            player.manager.Err(message);
        }
    }

    /// <summary>
    /// Checks up, left, right and down independently, so several commands can run in one frame in
    /// that order. It returns whether any command was given. With the multiplayer cheat on, the
    /// player who gave the command turns its own autopilot off and turns every other player's on.
    /// </summary>
    bool UpdateControls()
    {
        if (inputLocked)
        {
            return false;
        }

        bool commandGiven = false;

        if (_swipeDetector.Swiped(swipeUp) || Input.GetKeyDown(player.KeyUp))
        {
            UpInput();
            commandGiven = true;
        }

        if (_swipeDetector.Swiped(swipeLeft) || Input.GetKeyDown(player.KeyLeft))
        {
            LeftInput();
            commandGiven = true;
        }

        if (_swipeDetector.Swiped(swipeRight) || Input.GetKeyDown(player.KeyRight))
        {
            RightInput();
            commandGiven = true;
        }

        if (_swipeDetector.Swiped(swipeDown) || Input.GetKeyDown(player.KeyDown))
        {
            DownInput();
            commandGiven = true;
        }

        if (commandGiven && ActiveDirector.director.multiCheatEnabled())
        {
            foreach (PlayerContainer pc in ActiveDirector.director.playerContainers)
            {
                Player playerTarget = pc.player;
                if (playerTarget != player)
                {
                   playerTarget.mcpe.CheatActivateAutoDrive();
                }
                else
                {
                   playerTarget.mcpe.CheatDeactivateAutoDrive();
                }
            }
        }
        return commandGiven;
    }

    /// <summary>
    /// Sweeps rays from last frame's position to this one. At eye height it checks fork and terrain
    /// triggers, at ground height holes and low obstacles, and it also linecasts the liana anchor.
    /// Obstacle hits are collected into hitTop and hitBottom and resolved into a death at the end.
    /// </summary>
    void UpdateTriggerCollisions()
    {
        bool hitTop = false;
        bool hitBottom = false;

        _triggerCollisionOffset.y = autoDrivingEyesHeight;

        // Forks
        {
            // Fork handling runs only while the current segment is a fork, and each entry trigger
            // is acted on once per turn because of _turning.
            if (_currentSegment.IsAFork())
            {
                Fork fork = _currentSegment as Fork;
                Vector3 direction = transform.position + _triggerCollisionOffset - (_prevPosition + _triggerCollisionOffset);
                RaycastHit[] hits = Physics.RaycastAll(_prevPosition + _triggerCollisionOffset, direction.normalized, direction.magnitude, forkTriggerLayer);
                for (int i = 0; i < hits.Length; i++)
                {
                    if (fork)
                    {
                        switch (hits[i].transform.name)
                        {
                            case "forkIn":
                                if (!_turning)
                                {
                                    _turning = true;
                                    // A lane with an exit, or the autopilot, chooses a branch.
                                    // When the current lane has no exit, lane 0 is preferred over
                                    // lane 2. For example, with directions Left, Nothing, Right
                                    // and the character in lane 1, it takes lane 0 and turns the
                                    // camera with +1; Right would use -1.
                                    if (_autoDriving || fork.directions[_currentLane] != Fork.Directions.Nothing)
                                    {
                                        int newLane = _currentLane;
                                        if (fork.directions[_currentLane] == Fork.Directions.Nothing)
                                        {
                                            if (fork.directions[0] != Fork.Directions.Nothing)
                                            {
                                                newLane = 0;
                                            }
                                            else if (fork.directions[2] != Fork.Directions.Nothing)
                                            {
                                                newLane = 2;
                                            }
                                            else
                                            {
                                                throw new UnityException("Unexpected weird fork");
                                            }
                                        }
                                        _mmPlayer.SetSpline(fork.splines[newLane]);
                                        fork.ChooseDirection(newLane);
                                        switch (fork.directions[newLane])
                                        {
                                            case Fork.Directions.Left:
                                                mcManager.BeginTurning(1);
                                                break;
                                            case Fork.Directions.Right:
                                                mcManager.BeginTurning(-1);
                                                break;
                                        }
                                    }
                                    else if (!invulnerable)
                                    {
                                        SendMessage("EmitEyeCollisionParticle", SendMessageOptions.RequireReceiver);
                                        SendMessage("EmitFootCollisionParticle", SendMessageOptions.RequireReceiver);
                                        mcManager.Shake();
                                        if (_mainCharacterSounds)
                                        {
                                            _mainCharacterSounds.PlayHitSound();
                                        }
                                        Die(DieCauses.COLLISION_HIGH);
                                    }
                                }
                                break;
                            case "forkOut":
                                if (_turning)
                                {
                                    _turning = false;
                                    mcManager.EndTurning();
                                }
                                break;
                        }
                    }
                }
            }
        }

        // Terrain event triggers
        {
            // Terrain triggers at eye height. OnTriggerIn is sent only when the hit differs from
            // the last trigger hit, so the same trigger hit again in a row is not announced twice.
            Vector3 direction = transform.position + _triggerCollisionOffset - (_prevPosition + _triggerCollisionOffset);
            RaycastHit[] hits = Physics.RaycastAll(_prevPosition + _triggerCollisionOffset, direction.normalized, direction.magnitude, terrainTriggerLayer);
            for (int i = 0; i < hits.Length; i++)
            {
                // The trigger's parent segment; the transition exit cases move the camera to the
                // dummy of the segment after it.
                Segment segment = hits[i].transform.parent.GetComponent<Segment>();

                if (_lastHittedTrigger != hits[i].transform)
                    hits[i].transform.SendMessage("OnTriggerIn", SendMessageOptions.DontRequireReceiver);

                _lastHittedTrigger = hits[i].transform;
                switch (hits[i].transform.name)
                {
                    case "obstacleTrigger":
                        {
                            // An eye-height obstacle sets hitTop; crouching avoids it unless the
                            // ground sweep also hits.
                            if (!invulnerable)
                                hitTop = true;
                        }
                        break;
                    case "lianaIn":
                        {
                            // Liana mode starts here: the autopilot learns which lane to line up
                            // with, and slow motion is pushed; "lianaOut" pops it again.
                            mcManager.lianaMode = true;
                            _currentLianaLane = hits[i].transform.GetComponent<LianaInTrigger>().lianaLane;
                            EnableSlowMo();
                        }
                        break;
                    case "lianaOut":
                        {
                            mcManager.lianaMode = false;
                            DisableSlowMo();
                        }
                        break;
                    case "beginCameraLookAt":
                        {
                            mcManager.BeginFollowLookAt();
                        }
                        break;
                    case "beginCameraFollow":
                        {
                            _cutsceneMode = false;
                            mcManager.BeginFollow();
                            inputLocked = false;
                        }
                        break;
                    case "finishLine":
                        {
                            FinishLine();
                        }
                        break;
                    case "terrainToBranchesIn":
                        {
                            mcManager.terrainToBranchesMode = true;
                            inputLocked = true;
                        }
                        break;
                    // Starts a scripted jump with speed 40 through BeginSpecialJump, which is not
                    // counted in the jump statistic. The camera stops following until a
                    // "beginCameraFollow" trigger.
                    case "beginJump":
                        {
                            mcManager.mainCamera.StopFollowing();
                            _cutsceneMode = true;
                            // True control of the character must come from the cutscene, this creates the jump.
                            BeginSpecialJump(40);
                        }
                        break;
                    case "terrainToBranchesOut":
                        {
                            mcManager.mainCamera.SetPosition(segment.nextSegment.cameraDummy);
                            mcManager.terrainToBranchesMode = false;
                            _mmPlayer.ResetJump();
                        }
                        break;
                    case "branchesToTerrainIn":
                        {
                            mcManager.terrainToBranchesMode = true;
                            inputLocked = true;
                        }
                        break;
                    case "branchesToTerrainOut":
                        {
                            mcManager.mainCamera.SetPosition(segment.nextSegment.cameraDummy);
                            mcManager.terrainToBranchesMode = false;
                        }
                        break;
                    case "tutorialTrigger":
                        {
                            hits[i].transform.SendMessage("LaunchTutorial");
                        }
                        break;
                }
            }
        }

        // From here on the sweeps run at the character's own height.
        _triggerCollisionOffset.y = 0;

        // Hole Trigger
        {
            Vector3 direction = transform.position + _triggerCollisionOffset - (_prevPosition + _triggerCollisionOffset);
            RaycastHit[] hits = Physics.RaycastAll(_prevPosition + _triggerCollisionOffset, direction.normalized, direction.magnitude, terrainTriggerLayer);
            for (int i = 0; i < hits.Length; i++)
            {
                switch (hits[i].transform.name)
                {
                    case "holeTrigger":
                        {
                            if (!invulnerable)
                            {
                                // Unity appends " (Instance)" to the names of instantiated
                                // materials, so it is stripped before comparing with the water
                                // material name.
                                if (hits[i].collider.material.name.Replace(" (Instance)", string.Empty) == MaterialImpactManager.GetWaterPhysicMaterialName())
                                {
                                    SendMessage("EmitWaterSplashParticle", SendMessageOptions.RequireReceiver);
                                    if (_mainCharacterSounds)
                                    {
                                        _mainCharacterSounds.PlaySplashSound();
                                    }
                                }

                                if (_mainCharacterSounds)
                                {
                                    _mainCharacterSounds.PlayFallSound();
                                }
                                // A hole kills at once and returns, so the liana, shield and
                                // obstacle checks are skipped. This also means the shield never
                                // saves from a hole.
                                Die(DieCauses.HOLE);
                                _gfxVSpeed = 0;
                                return;
                            }
                        }
                        break;
                    case "obstacleTrigger":
                        {
                            if (!invulnerable)
                                hitBottom = true;
                        }
                        break;
                }
            }
        }

        // Liana test
        if (Physics.Linecast(_prevLianaAnchorPosition, lianaAnchor.position, out _triggerCollisionHitInfo, terrainTriggerLayer)) 
        {
            if (_state != State.ON_LIANA && _triggerCollisionHitInfo.transform.name == "liana")
            {
                SetToLianaMode(_triggerCollisionHitInfo.transform);
            }
        }

        // Checks the shielding power up.
        if (!ActiveDirector.is_multi && shielded && !_currentSegment.isLastOfEnvironment)
            return;

        // Check for dying.
        if (hitTop && hitBottom)
        {
            SendMessage("EmitEyeCollisionParticle", SendMessageOptions.RequireReceiver);
            SendMessage("EmitFootCollisionParticle", SendMessageOptions.RequireReceiver);
            if (_mainCharacterSounds)
            {
                _mainCharacterSounds.PlayHitSound();
            }
            mcManager.Shake();
            Die(DieCauses.COLLISION_HIGH);
        }
        else if (hitTop)
        {
            if (_state != State.CROUCHING)
            {
                SendMessage("EmitEyeCollisionParticle", SendMessageOptions.RequireReceiver);
                if (_mainCharacterSounds)
                {
                    _mainCharacterSounds.PlayHitSound();
                }
                mcManager.Shake();
                Die(DieCauses.COLLISION_HIGH);
            }
        }
        else if (hitBottom)
        {
            SendMessage("EmitFootCollisionParticle", SendMessageOptions.RequireReceiver);
            if (_mainCharacterSounds)
            {
                _mainCharacterSounds.PlayTripSound();
            }
            mcManager.Shake();
            Die(DieCauses.COLLISION_LOW);
        }
    }

    /// <summary>
    /// Records the director's current time as the finish time in the player's container, tells the
    /// director, and stops the player. It needs player and its manager to be set.
    /// </summary>
    void FinishLine()
    {
        _finishLine = true;

        player.manager.playerContainer.pos.Finish(ActiveDirector.director.time);

        ActiveDirector.director.SendMessage("FinishLine");

        player.StopRunning();
    }

    /// <summary>
    /// Moves the target lane one step. While turning, unless dontCheckTurning is set, it moves only
    /// into a lane whose fork direction is not Nothing and matches the current lane's. A step past
    /// either edge is clamped back, with no camera move or sound, but the change is still counted
    /// and _changingLane is still set. Repeated calls stack, so two calls move two lanes.
    /// </summary>
    void BeginChangeLane(int direction, bool dontCheckTurning)
    {
        if (_turning && !dontCheckTurning)
        {
            Fork fork = _currentSegment as Fork;

            int futureLane = _currentLane + direction;

            if (futureLane >= 0 && futureLane < _worldDirector.lanesOffsets.Length) //New lane index is a legal index
            {
                if (fork.directions[futureLane] == Fork.Directions.Nothing ||
                    fork.directions[futureLane] != fork.directions[_currentLane])
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }

        _changingLane = true;
        _currentLane += direction;

        // A crouch keeps its state; otherwise a negative direction gives the _SX states, a
        // positive one the _DX states, with jumping variants while airborne.
        if (!_crouching)
        {
            if (direction < 0)
            {
                if (!_jumping)
                {
                    _state = State.CHANGING_LANE_SX;
                }
                else
                {
                    _state = State.CHANGING_LANE_JUMPING_SX;
                }
            }
            else if (direction > 0)
            {
                if (!_jumping)
                {
                    _state = State.CHANGING_LANE_DX;
                }
                else
                {
                    _state = State.CHANGING_LANE_JUMPING_DX;
                }
            }
        }

        if (_currentLane < 0)
        {
            // Left lane is out of bounds, turn around!
            _currentLane = 0;
        }
        else if (_currentLane >= _worldDirector.lanesOffsets.Length)
        {
            // Right lane is out of bounds, turn around!
            _currentLane = _worldDirector.lanesOffsets.Length - 1;
        }
        else
        {
            // New lane is inside bounds, all good.
            if (mcManager)
            {
                // The camera is sent to minus half the new lane's offset.
                mcManager.MoveLateralTo(-_worldDirector.lanesOffsets[_currentLane] * 0.5f, direction);
            }

            if (_mainCharacterSounds != null)
            {
                _mainCharacterSounds.PlayChangeLaneSound();
            }
        }

        _lanesChanged++;
    }

    /// <summary>
    /// Each frame eases the side offset toward the target lane within changeLaneTime. When
    /// MegaMovePlayer reports completion, the offset is snapped exactly and the state returns to
    /// running unless a jump or crouch is active.
    /// </summary>
    void UpdateChangingLane()
    {
        if (_mmPlayer.MoveLateralDamped(_worldDirector.lanesOffsets[_currentLane], changeLaneTime, 0.05f))
        {
            _mmPlayer.sideOffset = _worldDirector.lanesOffsets[_currentLane];
            _changingLane = false;

            if (!_jumping && !_crouching)
            {
                _state = State.RUNNING;
            }
        }
    }

    /// <summary>
    /// Cancels a crouch first, then jumps. One random index picks both the jump clip and its
    /// landing clip, so jumpLand needs at least as many entries as jump. It counts toward the jump
    /// statistic; BeginSpecialJump does the same work without counting.
    /// </summary>
    void BeginJump()
    {
        EndCrouching();

        if (_mainCharacterSounds != null)
        {
            _mainCharacterSounds.PlayJumpSound();
        }

        _state = State.JUMPING;
        _jumping = true;
        _mmPlayer.Jump(jumpSpeed);

        int anim = UnityEngine.Random.Range(0, animations.jump.Length);

        _jumpName = animations.jump[anim].name;
        _jumpLandName = animations.jumpLand[anim].name;

        _jumps++;
    }

    void BeginSpecialJump(float newJumpSpeed)
    {
        EndCrouching();

        if (_mainCharacterSounds != null)
        {
            _mainCharacterSounds.PlayJumpSound();
        }

        _state = State.JUMPING;
        _jumping = true;
        _mmPlayer.Jump(newJumpSpeed);

        int anim = UnityEngine.Random.Range(0, animations.jump.Length);

        _jumpName = animations.jump[anim].name;
        _jumpLandName = animations.jumpLand[anim].name;
    }

    /// <summary>
    /// On touching ground: a crouch requested in mid-air turns straight into a slide, counted here
    /// because BeginCrouching does not count airborne crouches. Otherwise the landing clip and
    /// particle play.
    /// </summary>
    void UpdateJumping()
    {
        if (_mmPlayer.isGrounded)
        {
            if (_crouching)
            {
                if (_mainCharacterSounds != null)
                {
                    _mainCharacterSounds.PlaySlideSound();
                }
                _state = State.CROUCHING;
                _slides++;
            }
            else
            {
                _state = State.JUMP_LANDING;
                gfx.animation.Play(_jumpLandName, PlayMode.StopAll);
                SendMessage("EmitLandingParticle");
            }
            _jumping = false;
        }
    }

    /// <summary>
    /// Does nothing while already crouching. On the ground it rewinds the crouch clip and slides at
    /// once. In the air it only pushes the character down with fromJumpToCrouchSpeed, and
    /// UpdateJumping starts the slide on landing.
    /// </summary>
    void BeginCrouching()
    {
        if (_crouching)
            return;

        _crouching = true;

        if (!_jumping)
        {
            if (_mainCharacterSounds != null)
            {
                _mainCharacterSounds.PlaySlideSound();
            }
            gfx.animation.Rewind(animations.crouch.name);
            _state = State.CROUCHING;
            _slides++;
        }
        else
        {
            _mmPlayer.Jump(fromJumpToCrouchSpeed);
        }
    }

    /// <summary>
    /// Ends a slide and returns to running; called when the crouch clip ends and before every jump.
    /// </summary>
    void EndCrouching()
    {
        if (_crouching)
        {
            gfx.animation.CrossFade(animations.run.name, 0.05f, PlayMode.StopAll);
            _state = State.RUNNING;
            _crouching = false;
        }
    }

    /// <summary>
    /// Applies the rate, clamped to [1,2], to the run clip and every landing clip. Jump and crouch
    /// clips keep their own speed.
    /// </summary>
    void SetAnimationsSpeed(float animSpeed)
    {
        animSpeed = Mathf.Clamp(animSpeed, 1, 2);

        gfx.animation[animations.run.name].speed = animSpeed;

        for (int i = 0; i < animations.jumpLand.Length; i++)
        {
            gfx.animation[animations.jumpLand[i].name].speed = animSpeed;
        }
    }

    /// <summary>
    /// Links the liana back to this character and switches the mover to flying, so it stops
    /// following the ground. OutOfLianaMode undoes both and leaves the state for the next action to
    /// set.
    /// </summary>
    void SetToLianaMode(Transform lianaTrans)
    {
        _currentLiana = lianaTrans.GetComponent<Liana>();
        _currentLiana.character = this;
        _state = State.ON_LIANA;
        _mmPlayer.flying = true;
    }

    void OutOfLianaMode()
    {
        _mmPlayer.flying = false;
        if (_currentLiana)
        {
            _currentLiana.character = null;
            _currentLiana = null;
        }
    }

    /// <summary>
    /// Puts the autopilot sensors at terrain height under the character and forgets any detected
    /// obstacle. It also clears the post-revive autopilot flag.
    /// </summary>
    void ResetAutoDriving()
    {
        autoDriveAfterReborn = false;
        _footSensor.Set(transform.position.x, _mmPlayer.terrainY, transform.position.z);
        _eyesSensor.Set(transform.position.x, _mmPlayer.terrainY + autoDrivingEyesHeight, transform.position.z);
        _undergroundSensor.Set(transform.position.x, _mmPlayer.terrainY + autoDrivingUndergroundHeight, transform.position.z);
        _autoDrivingObstacleType = AutoDrivingObstacleType.NONE;
        _autoDrivingClosestObstacleDistance = float.MaxValue;
    }

    void UpdateAutoDriving()
    {
        // A random power-up press in multiplayer with a chance of deltaTime / 3 per frame, which
        // averages one press about every 3 seconds at any frame rate.
        if(ActiveDirector.is_multi && !IsInAutodriveReborn())
        {
            float aproxChance = (1f / 30f) * Time.deltaTime * 10f;
            float r = UnityEngine.Random.Range(0.0f, 1.0f);
            if (r < aproxChance)
            {
                player.manager.BroadcastMessage("PowerButtonPressed");
            }
        }

        // On the last segment of an environment, the autopilot heads for lane 1; from lane 2 that
        // is one change with direction -1.
        const int COLUMNS_BEGINNING = 1;
        if (_currentSegment.isLastOfEnvironment)
        {
            int direction = ((COLUMNS_BEGINNING - _currentLane) < 0) ? -1 : 1;
            int amount = Mathf.Abs(_currentLane - COLUMNS_BEGINNING);

            for (int i = 0; i < amount; i++)
            {
                BeginChangeLane(direction, true);
            }
        }
        else if (_currentSegment.IsAFork())
        {
            // On a fork, the autopilot moves only when its lane has no exit.
            Fork fork = _currentSegment as Fork;
            if (fork.directions[_currentLane] == Fork.Directions.Nothing)
            {
                GoToTheFirstFreeFork(fork);
            }
        }
        else if (mcManager.lianaMode)
        {
            // On a liana it lets go and jumps once the swing angle is above 35. Otherwise it lines
            // up with the liana's lane one step per frame and jumps when a hole is within 1.1
            // units.
            if (_state == State.ON_LIANA)
            {
                if (_currentLiana.angle > 35)
                {
                    OutOfLianaMode();
                    BeginJump();
                }
            }
            else
            {
                if (_currentLane != _currentLianaLane)
                {
                    if (_currentLane < _currentLianaLane)
                    {
                        BeginChangeLane(1, false);
                    }
                    else
                    {
                        BeginChangeLane(-1, false);
                    }
                }

                if (FindWhenToJump())
                {
                    if (_autoDrivingClosestObstacleDistance < 1.1f && _mmPlayer.isGrounded)
                    {
                        BeginJump();
                    }
                }
            }
        }
        else
        {
            // Reaction distances per kind: low obstacles are jumped within 3.2, high ones crouched
            // under within 2.8, and short holes jumped within 1.1. Full obstacles cause a lane
            // change. Long holes cause a lane change, or a jump when no lane is free.
            FindObstacleInLane(_currentLane);

            switch (_autoDrivingObstacleType)
            {
                case AutoDrivingObstacleType.NONE:
                    break;
                case AutoDrivingObstacleType.LOW_OBSTACLE:
                    if (_autoDrivingClosestObstacleDistance < 3.2f && _mmPlayer.isGrounded)
                    {
                        BeginJump();
                    }
                    break;
                case AutoDrivingObstacleType.HIGH_OBSTACLE:
                    if (_autoDrivingClosestObstacleDistance < 2.8f && !_crouching)
                    {
                        BeginCrouching();
                    }
                    break;
                case AutoDrivingObstacleType.FULL_OBSTACLE:
                    {
                        GoToTheFirstFreeLane();
                    }
                    break;
                case AutoDrivingObstacleType.SHORT_HOLE:
                    {
                        if (_autoDrivingClosestObstacleDistance < 1.1f && _mmPlayer.isGrounded)
                        {
                            BeginJump();
                        }
                    }
                    break;
                case AutoDrivingObstacleType.LONG_HOLE:
                    {
                        if (!GoToTheFirstFreeLane())
                        {
                            if (_mmPlayer.isGrounded)
                            {
                                BeginJump();
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Snaps straight to a lane without the lane-change animation or camera move.
    /// </summary>
    void SetLane(int lane)
    {
        _mmPlayer.sideOffset = _worldDirector.lanesOffsets[lane];
        _currentLane = lane;
    }

    /// <summary>
    /// Returns false when FindNearestFreeLane reports -1000 for no free lane. Otherwise it issues
    /// one lane change per lane of distance, ignoring turn restrictions.
    /// </summary>
    bool GoToTheFirstFreeLane()
    {
        int freeLane = FindNearestFreeLane(_currentLane);

        if (freeLane == -1000)
        {
            return false;
        }

        int direction = ((freeLane - _currentLane) < 0) ? -1 : 1;
        int amount = Mathf.Abs(_currentLane - freeLane);

        for (int i = 0; i < amount; i++)
        {
            BeginChangeLane(direction, true);
        }

        return true;
    }

    /// <summary>
    /// Used on revive: if no ground is found under the current lane, it jumps straight to the
    /// nearest lane that has ground. It then snaps the side offset to the lane either way.
    /// </summary>
    void SetToTheFirstFreeLane()
    {
        if (FindObstacleUnderYourFeet(_currentLane))
        {
            int freeLane = FindNearFreeLaneUnderYourFeet(_currentLane);
            if (freeLane != -1000)
            {
                SetLane(freeLane);
            }
        }
        _mmPlayer.sideOffset = _worldDirector.lanesOffsets[_currentLane];
    }

    /// <summary>
    /// Casts down from 100 units above the spline at that lane's offset, for up to 1000 units. It
    /// returns true only when nothing on the mover's raycast mask is hit, meaning there is no
    /// ground there.
    /// </summary>
    bool FindObstacleUnderYourFeet(int lane)
    {
        Vector3 posWithoutOffset = _mmPlayer.GetPositionWithoutLocalOffset();
        Vector3 future = posWithoutOffset + transform.right * _worldDirector.lanesOffsets[lane];
        RaycastHit hitInfo;
        Vector3 origin = new Vector3(future.x, splineY + 100.0f, future.z);
        if (Physics.Raycast(origin, Vector3.down, out hitInfo, 1000, _mmPlayer.raycastMask))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Tries one side first, picked at random, then the other. For example, from lane 1 with +1
    /// first it checks lane 2 and then lane 0. It returns -1000 when every lane is checked and none
    /// has ground.
    /// </summary>
    int FindNearFreeLaneUnderYourFeet(int startingLane)
    {
        int laneResult;
        int firstAttempDirecction = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
        if (RecursiveFindNearFreeLaneUnderYourFeet(startingLane + firstAttempDirecction, firstAttempDirecction, out laneResult))
        {
            return laneResult;
        }

        if (RecursiveFindNearFreeLaneUnderYourFeet(startingLane - firstAttempDirecction, -firstAttempDirecction, out laneResult))
        {
            return laneResult;
        }

        return -1000;
    }

    /// <summary>
    /// Walks outward one lane at a time in a single direction until a lane with ground is found or
    /// the index leaves the lanesOffsets range.
    /// </summary>
    bool RecursiveFindNearFreeLaneUnderYourFeet(int lane, int direction, out int freeLaneIndex)
    {
        freeLaneIndex = 0;

        if (lane < 0)
        {
            return false;
        }

        if (lane >= _worldDirector.lanesOffsets.Length)
        {
            return false;
        }

        if (!FindObstacleUnderYourFeet(lane))
        {
            freeLaneIndex = lane;
            return true;
        }

        return RecursiveFindNearFreeLaneUnderYourFeet(lane + direction, direction, out freeLaneIndex);
    }

    /// <summary>
    /// Casts three forward rays of _autodriveSensorDistance at the lane's offset and records the
    /// nearest threat in the shared fields. A foot hit means a low obstacle. An eye hit within 0.1
    /// of the foot hit means a full obstacle. Example: feet at 2.0 and eyes at 2.05 give a full
    /// obstacle at 2.0. With feet at 2.0 and eyes at 3.0 it stays a low obstacle at 2.0.
    /// </summary>
    void FindObstacleInLane(int lane)
    {
        Vector3 posWithoutOffset = _mmPlayer.GetPositionWithoutLocalOffset();
        Vector3 future = posWithoutOffset + transform.right * _worldDirector.lanesOffsets[lane];

        _footSensor.Set(future.x, splineY, future.z);
        _eyesSensor.Set(future.x, splineY + autoDrivingEyesHeight, future.z);
        _undergroundSensor.Set(future.x, splineY + autoDrivingUndergroundHeight, future.z);

        _autoDrivingObstacleType = AutoDrivingObstacleType.NONE;
        _autoDrivingClosestObstacleDistance = float.MaxValue;

        #region foot sensors
        if (Physics.Raycast(_footSensor, transform.forward, out _footSensorHitInfo, _autodriveSensorDistance, autoDrivingObstacleCollisionMask))
        {
            if (_footSensorHitInfo.transform.name == "obstacleTrigger")
            {
                if (_footSensorHitInfo.distance < _autoDrivingClosestObstacleDistance)
                {
                    _autoDrivingClosestObstacleDistance = _footSensorHitInfo.distance;
                    _autoDrivingObstacleType = AutoDrivingObstacleType.LOW_OBSTACLE;
                }
            }
        }
        #endregion

        #region eyes sensor
        if (Physics.Raycast(_eyesSensor, transform.forward, out _eyesSensorHitInfo, _autodriveSensorDistance, autoDrivingObstacleCollisionMask))
        {
            if (_eyesSensorHitInfo.transform.name == "obstacleTrigger")
            {
                if (_footSensorHitInfo.collider != null)
                {
                    if (Mathf.Abs(_footSensorHitInfo.distance - _eyesSensorHitInfo.distance) < 0.1f)
                    {
                        _autoDrivingObstacleType = AutoDrivingObstacleType.FULL_OBSTACLE;
                        if (_eyesSensorHitInfo.distance < _autoDrivingClosestObstacleDistance)
                        {
                            _autoDrivingClosestObstacleDistance = _eyesSensorHitInfo.distance;
                        }
                    }
                    else if (_eyesSensorHitInfo.distance < _autoDrivingClosestObstacleDistance)
                    {
                        _autoDrivingClosestObstacleDistance = _eyesSensorHitInfo.distance;
                        _autoDrivingObstacleType = AutoDrivingObstacleType.HIGH_OBSTACLE;

                    }
                }
                else if (_eyesSensorHitInfo.distance < _autoDrivingClosestObstacleDistance)
                {
                    _autoDrivingClosestObstacleDistance = _eyesSensorHitInfo.distance;
                    _autoDrivingObstacleType = AutoDrivingObstacleType.HIGH_OBSTACLE;

                }
            }
        }
        #endregion

        #region underground sensor
        // Idealy this should be the less preferred thing to look out for.
        if (_autoDrivingObstacleType == AutoDrivingObstacleType.NONE)
        {
            if (Physics.Raycast(_undergroundSensor, transform.forward, out _undergoundSensorHitInfo, _autodriveSensorDistance, autoDrivingObstacleCollisionMask))
            {
                if (_undergoundSensorHitInfo.transform.name == "holeTrigger")
                {
                    if (_undergoundSensorHitInfo.distance < _autoDrivingClosestObstacleDistance)
                    {
                        _autoDrivingClosestObstacleDistance = _undergoundSensorHitInfo.distance;

                        BoxCollider boxCollider = _undergoundSensorHitInfo.collider as BoxCollider;

                        if (boxCollider.size.z > this.shortHoleZSize)
                        {
                            _autoDrivingObstacleType = AutoDrivingObstacleType.LONG_HOLE;
                        }
                        else
                        {
                            _autoDrivingObstacleType = AutoDrivingObstacleType.SHORT_HOLE;
                        }
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Same outward search as the ground-based one, but a lane counts as free unless it holds a
    /// full obstacle or a long hole. Every probe calls FindObstacleInLane, so afterward the shared
    /// sensor fields describe the last lane probed.
    /// </summary>
    int FindNearestFreeLane(int startingLane)
    {
        int laneResult;
        int firstAttemptDirection = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
        if (RecursiveFindNearestFreeLane(startingLane + firstAttemptDirection, firstAttemptDirection, out laneResult))
        {
            return laneResult;
        }

        if (RecursiveFindNearestFreeLane(startingLane - firstAttemptDirection, -firstAttemptDirection, out laneResult))
        {
            return laneResult;
        }            

        return -1000;
    }

    bool RecursiveFindNearestFreeLane(int lane, int direction, out int freeLaneIndex)
    {
        freeLaneIndex = 0;

        if(lane < 0)
        {
            return false;
        }

        if(lane >= _worldDirector.lanesOffsets.Length)
        {
            return false;
        }

        FindObstacleInLane(lane);
        if (_autoDrivingObstacleType != AutoDrivingObstacleType.FULL_OBSTACLE && _autoDrivingObstacleType != AutoDrivingObstacleType.LONG_HOLE)
        {
            freeLaneIndex = lane;
            return true;
        }

        return RecursiveFindNearestFreeLane(lane + direction, direction, out freeLaneIndex);
    }

    /// <summary>
    /// Issues lane changes toward the nearest lane with a fork exit, ignoring turn restrictions.
    /// </summary>
    void GoToTheFirstFreeFork(Fork fork)
    {
        int freeLane = FindNearestFreeFork(_currentLane, fork);
        int direction = ((freeLane - _currentLane) < 0) ? -1 : 1;
        int amount = Mathf.Abs(_currentLane - freeLane);
        for (int i = 0; i < amount; i++)
        {
            BeginChangeLane(direction, true);
        }
    }

    /// <summary>
    /// Always looks left first, then right, and never tests the starting lane itself. It returns 0
    /// when no exit is found. For example, from lane 1 with directions Nothing, Nothing, Right, it
    /// returns 2.
    /// </summary>
    int FindNearestFreeFork(int startingLane, Fork fork)
    {
        int laneResult;
        int firstAttemptDirection = -1;
        if (RecursiveFindNearestFreeFork(startingLane + firstAttemptDirection, firstAttemptDirection, out laneResult, fork))
        {
            return laneResult;
        }

        if (RecursiveFindNearestFreeFork(startingLane - firstAttemptDirection, -firstAttemptDirection, out laneResult, fork))
        {
            return laneResult;
        }

        return 0;
    }

    bool RecursiveFindNearestFreeFork(int lane, int direction, out int freeLaneIndex, Fork fork)
    {
        freeLaneIndex = 0;

        if (lane < 0)
        {
            return false;
        }

        if (lane >= _worldDirector.lanesOffsets.Length)
        {
            return false;
        }

        if (fork.directions[lane] != Fork.Directions.Nothing)
        {
            freeLaneIndex = lane;
            return true;
        }

        return RecursiveFindNearestFreeFork(lane + direction, direction, out freeLaneIndex, fork);
    }

    /// <summary>
    /// Liana-mode probe: only the underground ray, reaching 10 units. It returns true and stores
    /// the distance when the ray meets a hole trigger.
    /// </summary>
    bool FindWhenToJump()
    {
        Vector3 posWithoutOffset = _mmPlayer.GetPositionWithoutLocalOffset();
        Vector3 future = posWithoutOffset + transform.right * _worldDirector.lanesOffsets[_currentLane];
        _undergroundSensor.Set(future.x, splineY + autoDrivingUndergroundHeight, future.z);

        _autoDrivingObstacleType = AutoDrivingObstacleType.NONE;
        _autoDrivingClosestObstacleDistance = float.MaxValue;

        #region underground sensor
        // Idealy this should be the less preferred thing to look out for.
        if (Physics.Raycast(_undergroundSensor, transform.forward, out _undergoundSensorHitInfo, 10f, autoDrivingObstacleCollisionMask))
        {
            if (_undergoundSensorHitInfo.transform.name == "holeTrigger")
            {
                if (_undergoundSensorHitInfo.distance < _autoDrivingClosestObstacleDistance)
                {
                    _autoDrivingClosestObstacleDistance = _undergoundSensorHitInfo.distance;
                    _autoDrivingObstacleType = AutoDrivingObstacleType.LONG_HOLE;
                    return true;
                }
            }
        }
        #endregion

        return false;
    }

    /// <summary>
    /// Returns the character to idle at the menu position with input locked and clears every
    /// per-run flag. Magnet and slow-motion counters are zeroed directly without sending messages.
    /// With full set to false, as Revive uses it, speed, lane-change time and the run statistics
    /// are kept.
    /// </summary>
    public void ResetController(bool full = true)
    {
        _mmPlayer.Reset();
        gfx.transform.localPosition = Vector3.zero;
        gfx.transform.localRotation = Quaternion.identity;
        _currentSegment = startingSegment;
        transform.position = _menuPosition;
        mcManager.StopBouncing();
        inputLocked = true;
        _state = State.IDLE;
        _isAlive = true;
        if (full)
        {
            _speed = startSpeed;
            changeLaneTime = changeLaneStartTime;
        }
        _changingLane = false;
        _jumping = false;
        _crouching = false;
        _turning = false;
        _speedIncrementActive = true;
        _reborn = false;
        gfx.animation.Play(animations.idleMenu.name);
        _gfxFwd = transform.forward;
        magnetCollider.gameObject.SetActive(false);
        magnetCollider.enabled = false;
        _magnetActivations = 0;
        _slowMoActivations = 0;
        _finishLine = false;
        if (full)
        {
            _coins = 0;
            _powerUpsCollected = 0;
            _jumps = 0;
            _slides = 0;
            _lanesChanged = 0;
            _runningTime = 0;
        }
        _autoDriving = false;
        shielded = false;
        _autoDrivingRequest = false;
        invulnerable = false;
        _cutsceneMode = false;
        _cutsceneSpeed = startSpeed;
        _currentLianaLane = -1;
        _coinValueMultiplier = 1;
        _speedMultiplier = 1.0f;

        _prevPosition.Set(transform.position.x, transform.position.y, transform.position.z);
        _triggerCollisionOffset.y = autoDrivingEyesHeight;

        RestoreMaterial();
        ResetAutoDriving();

        SendMessage("Reset");
    }

    /// <summary>
    /// An immediate start, used after a revive, runs and unlocks input at once. Otherwise the
    /// start-run clip plays and OnStartAnimationEnd unlocks input.
    /// </summary>
    public void StartRunning(bool immediateStart)
    {
        mcManager.StartGame(immediateStart);

        if (immediateStart)
        {
            _state = State.RUNNING;
            inputLocked = false;
        }
        else
        {
            SendMessage("GameStarted");
            _state = State.START_RUN;
        }
    }

    public void StopWin()
    {
        StopRunning(State.WIN);
    }

    public void StopLose()
    {
        StopRunning(State.LOSE);
    }

    /// <summary>
    /// Works out how far to coast before stopping. Example: multiplier 1.5, speedFinish 1 and
    /// speedMax 2 give 0.5 * 16 = 8 m. Then 0.7 times a random integer from 0 to 6 is added, which
    /// is 0 to 4.2 m. A multiplier at or below speedFinish coasts only the random part.
    /// </summary>
    void StopRunning(State st)
    {
        _state = st;
        _isAlive = false;
        mcManager.Detach();

        // multiplayer specific (calculate to end race)
        finishSpeedBegin = _speedMultiplier;
        finishMetersBegin = player.megaMovePlayer.distance;

        if (finishSpeedBegin <= ActiveDirector.director.powerupManager.speedFinish)
            finishMeters = 0;
        else
        {
            float speedPorcentage = (finishSpeedBegin - ActiveDirector.director.powerupManager.speedFinish) 
                                                                                / (ActiveDirector.director.powerupManager.speedMax - ActiveDirector.director.powerupManager.speedFinish);
            finishMeters = speedPorcentage * finishMetersMax;            
        }
        // plus the meters for all finish
        finishMeters += (0.7f * UnityEngine.Random.Range(0, 7));
        player.mcpe.Reset();
    }

    /// <summary>
    /// Trip and Stump kill from outside with a low or a high collision.
    /// </summary>
    public void Trip()
    {
        Die(DieCauses.COLLISION_LOW);
    }

    public void Stump()
    {
        Die(DieCauses.COLLISION_HIGH);
    }

    /// <summary>
    /// The callback is stored and called once by the matching animation-end event. Selection-in
    /// then returns to idle, while selection-out keeps its state.
    /// </summary>
    public void GoToSelectionOut(Action selectionOutEndAnimCallback)
    {
        _state = State.SELECTION_OUT;
        _selectionOutEndAnimCallback = selectionOutEndAnimCallback;
        gfx.animation.Stop(animations.selectionIn.name);
    }

    public void GoToSelectionIn(Action selectionInEndAnimCallback)
    {
        _state = State.SELECTION_IN;
        _selectionInEndAnimCallback = selectionInEndAnimCallback;
        gfx.animation.Play(animations.selectionIn.name);
    }
    #endregion

    #region Animation callbacks
    /// <summary>
    /// Called by an animation event when a landing clip ends; returns to running only when no jump,
    /// slide or liana is active.
    /// </summary>
    public void OnJumpLandEnded()
    {
        if (!_crouching && !_jumping && _state != State.ON_LIANA)
        {
            // if we where jumping at the two last frames of liana mode we need to back set the state to running.
            _state = State.RUNNING;
        }
    }

    public void OnCrouchAnimationEnded()
    {
        EndCrouching();
    }
    #endregion

    #region Getters and Setters
    public bool isAlive
    {
        get { return _isAlive; }
    }

    public bool isIdle
    {
        get { return _state == State.IDLE; }
    }

    /// <summary>
    /// Effective speed: base speed times the multiplier, so 25 with a multiplier of 1.2 gives 30.
    /// </summary>
    public float speed
    {
        get { return _speed * _speedMultiplier; }
    }

    public float baseSpeed
    {
        get { return _speed; }
        set { _speed = value; }
    }

    public float changeLaneTime
    {
        get
        {
            float multiplier = 1;

            // During the multiplayer post-revive autopilot, lane changes use a duration scaled by
            // the power-up manager's modifier.
            if (ActiveDirector.is_multi && IsInAutodriveReborn())
            {
                multiplier = ActiveDirector.director.powerupManager.multiAutoChangeLaneModifier;
            }

            return _currentChangeLaneTime * multiplier;
        }
        set { _currentChangeLaneTime = value; }
    }

    public bool speedIncrementActive
    {
        get { return _speedIncrementActive; }
        set { _speedIncrementActive = value; }
    }

    public float speedMultiplier
    {
        get { return _speedMultiplier; }
        set { _speedMultiplier = value; }
    }

    public bool jumping
    {
        get { return _jumping; }
    }

    public float verticalSpeed
    {
        get { return _mmPlayer.verticalSpeed; }
    }

    public bool crouching
    {
        get { return _crouching; }
    }

    public float splineY
    {
        get { return _mmPlayer.GetPositionWithoutLocalOffset().y; }
    }

    public float terrainY
    {
        get { return _mmPlayer.terrainY; }
    }

    public int coinValueMultiplier
    {
        get { return _coinValueMultiplier; }
        set { _coinValueMultiplier = value; }
    }

    public bool reborn
    {
        get { return _reborn; }
        set { _reborn = value; }
    }

    public bool turning
    {
        get { return _turning; }
    }

    public float distance
    {
        get { return _mmPlayer.totalDistance * 0.5f; }
    }

    public bool autoDriving
    {
        get { return _autoDriving; }
        // Outside liana mode the value takes effect at once. On a liana it is only queued, and
        // Update applies it once liana mode ends.
        set
        {
            if (!mcManager.lianaMode)
            {
                _autoDriving = value;
                _autoDrivingRequest = _autoDriving;
            }
            else
            {
                _autoDrivingRequest = value;
            }
        }
    }

    public float autoDriveTimer
    {
        get { return _autoDriveTimer; }
    }

    public bool shielded
    {
        get { return _shielded; }
        set { _shielded = value; }
    }
    #endregion

    #region Power ups functions and callbacks
    /// <summary>
    /// Leaves the liana and dies as in a hole; the fall speed starts from rest.
    /// </summary>
    public void DieOnLiana()
    {
        OutOfLianaMode();
        Die(DieCauses.HOLE);
        _gfxVSpeed = 0;
    }

    public void EnableMagnet()
    {
        _magnetActivations++;
        magnetCollider.gameObject.SetActive(true);
        magnetCollider.enabled = true;
    }

    /// <summary>
    /// Releases one magnet reference and turns the collider off only when none remain; the count
    /// never goes below zero.
    /// </summary>
    public void DisableMagnet()
    {
        _magnetActivations--;
        if (_magnetActivations <= 0)
        {
            _magnetActivations = 0;
            magnetCollider.gameObject.SetActive(false);
            magnetCollider.enabled = false;
        }
    }

    /// <summary>
    /// The time scale sent is 0.5 to the power of the active count, so two requests give 0.25.
    /// </summary>
    void UpdateTimeScale()
    {
        if (timeManager != null)
        {
            timeManager.SendMessage("SetInGameTileScale", Mathf.Pow(0.5f, _slowMoActivations));
        }
    }
    
    public void EnableSlowMo()
    {
        _slowMoActivations++;

        UpdateTimeScale();
    }

    /// <summary>
    /// Releases one request. At zero it restores a scale of 1; otherwise it recomputes the halving.
    /// </summary>
    public void DisableSlowMo()
    {
        _slowMoActivations--;
        if (_slowMoActivations <= 0)
        {
            _slowMoActivations = 0;
            if (timeManager != null)
            {
                timeManager.SendMessage("SetInGameTileScale", 1f);
            }
        }
        else
        {
            UpdateTimeScale();
        }
    }

    /// <summary>
    /// Clearing the count first makes the following release drop to -1, clamp to 0 and restore a
    /// scale of 1, whatever the count was.
    /// </summary>
    public void DisableAndResetSlowMo()
    {
        _slowMoActivations = 0;
        DisableSlowMo();
    }

    /// <summary>
    /// Goes through the coins setter, so in multiplayer the count does not change, while the
    /// achievement and sound still fire.
    /// </summary>
    public void CollectCoin(int value)
    {        
        this.coins += value;

        if (_mainCharacterAchievement != null)
        {
            _mainCharacterAchievement.CoinCollected();
        }

        if (_mainCharacterSounds != null)
        {
            _mainCharacterSounds.PlayCoinCollectedSound();
        }
    }

    public void CollectPowerUp(int value)
    {
        _powerUpsCollected += value;
    }

    /// <summary>
    /// Marks the character dead and tells the director, the camera and sibling components. Slow
    /// motion is fully cleared. The dying state itself is set by Update on the next frame. Only
    /// single player resets speed and lane-change time to their start values.
    /// </summary>
    public void Die(DieCauses dieCause)
    {
        ActiveDirector.director.SendMessage("SetDied", SendMessageOptions.DontRequireReceiver);
        DisableAndResetSlowMo();
        _isAlive = false;
        _dieCause = dieCause;
        mcManager.EndTurning();
        mcManager.StopBouncing();
        mcManager.Died();
        SendMessage("OnDie");
        if (!ActiveDirector.is_multi)
        {
            _speed = startSpeed;
            changeLaneTime = changeLaneStartTime;
        }
    }

    /// <summary>
    /// Called when the death clip ends. Single player revives only when _reborn is set; otherwise,
    /// with an active GameDirector, the player's Die event runs. The material is restored on every
    /// path.
    /// </summary>
    public void OnDeadAnimationEnded()
    {
        _crouching = false;
        SendMessage("Died");

        // Multiplayer always revives unless the race is over. In single player, reviving uses up
        // one owned extra life, which never goes below zero.
        if (ActiveDirector.is_multi)
        {
            if (!_finishLine)
            {
                // The player's screen shows Died (DieMulti) while the runner is brought back.
                player.Die.Invoke();
                Revive();
            }
        }
        else if (_reborn)
        {
            // Ownership is clamped to [0, maxPermitted] after subtracting one, so with 0 owned it
            // stays 0.
            GameData.instance.bonuses[(int)Bonus.Types.EXTRA_LIFE].owned = Mathf.Clamp(GameData.instance.bonuses[(int)Bonus.Types.EXTRA_LIFE].owned - 1, 0, GameData.instance.bonuses[(int)Bonus.Types.EXTRA_LIFE].maxPermitted);
            Revive();
        }
        else if (GameDirector.ThereIsAnActiveInstance())
        {
            player.Die.Invoke();
        }

        RestoreMaterial();
    }

    /// <summary>
    /// Called when the start-run clip ends: running begins and input is unlocked.
    /// </summary>
    public void OnStartAnimationEnd()
    {
        _state = State.RUNNING;
        inputLocked = false;
        SendMessage("BeginRun");
    }

    /// <summary>
    /// The callback is cleared after the call, so a repeated animation event does not call it
    /// twice.
    /// </summary>
    public void OnSelectionInAnimationEnd()
    {
        // Then call the user's callback
        if (_selectionInEndAnimCallback != null)
        {
            _selectionInEndAnimCallback();
        }
        _selectionInEndAnimCallback = null;

        _state = State.IDLE;
    }

    public void OnSelectionOutAnimationEnd()
    {
        // Call the user's callback
        if (_selectionOutEndAnimCallback != null)
        {
            _selectionOutEndAnimCallback();
        }
        _selectionOutEndAnimCallback = null;
    }

    /// <summary>
    /// Applies the material to the skinned renderer and to every active mesh renderer under the
    /// renderer's parent, except those tagged "DontChangeMat". RestoreMaterial reverses this with
    /// the material cached in Awake.
    /// </summary>
    public void SetMaterial(Material mat)
    {        
        _renderer.material = mat;

        MeshRenderer[] children = _renderer.transform.parent.GetComponentsInChildren<MeshRenderer>(false);

        foreach (MeshRenderer child in children)
        {
            if (child.tag != "DontChangeMat")
            {
                child.material = mat;
            }
        }       
    }

    public void RestoreMaterial()
    {        
        _renderer.material = _originalMat;

        MeshRenderer[] children = _renderer.transform.parent.GetComponentsInChildren<MeshRenderer>(false);

        foreach (MeshRenderer child in children)
        {
            if (child.tag != "DontChangeMat")
            {
                child.material = _originalMat;
            }
        }
    }

    public Material GetMaterial()
    {
        return _renderer.material;
    }

    /// <summary>
    /// Saves the segment of death before ResetController overwrites it, then restores it. In single
    /// player on a fork, it commits the fork to an exit lane. It puts the character back on the
    /// spline at 0.01 in multiplayer, or at 0.9 (0.3 on an environment's last segment). It lifts
    /// the graphics 50 units for the drop and turns on the timed autopilot, with invulnerability in
    /// single player.
    /// </summary>
    public void Revive()
    {
        Segment pastSegment = _currentSegment;

        if (!ActiveDirector.is_multi)
        {
            if (pastSegment.IsAFork())
            {
                Fork fork = pastSegment as Fork;
                int freeLane = FindNearestFreeFork(1, fork);
                _currentLane = freeLane;
                fork.ChooseDirection(freeLane);
            }
        }

        mcManager.HoldCamera();
        mcManager.ResetFollowLerp();
        _unholdCameraTimer = 0.5f;

        ResetController(false);
        _currentSegment = pastSegment;

        if (ActiveDirector.is_multi)
        {
            _mmPlayer.SetNormalizedPositionIntoSplince(0.01f);
        }
        else
        {
            if (pastSegment.isLastOfEnvironment)
            {
                _mmPlayer.SetNormalizedPositionIntoSplince(0.3f);
            }
            else
            {
                _mmPlayer.SetNormalizedPositionIntoSplince(0.9f);
            }
        }

        mcManager.ResetDie();        

        _state = State.REBORNING;
        _jumpName = animations.jump[0].name;
        _jumpLandName = animations.jumpLand[0].name;

        gfx.transform.localPosition = new Vector3(0, 50f, 0);
        _gfxVSpeed = 0;
        _autoDriveTimer = ActiveDirector.director.REBORN_AUTODRIVE_TIME;

        _autoDriving = true;
        _autoDrivingRequest = true;
        autoDriveAfterReborn = true;
        

        if (!ActiveDirector.is_multi)
        {
            SendMessage("OnResurrect");
            invulnerable = true;
        }

        // The mover is updated before the ground probe, so SetToTheFirstFreeLane tests the new
        // position.
        _mmPlayer.DoUpdate(false, true);

        SetToTheFirstFreeLane();
        _mmPlayer.sideOffset = _worldDirector.lanesOffsets[_currentLane];

        ActiveDirector.director.SendMessage("Revive");
    }
    #endregion

    #region Input receivers
    /// <summary>
    /// From a liana the character always jumps; otherwise it jumps only when grounded.
    /// </summary>
    public void UpInput()
    {
        if (_state == State.ON_LIANA)
        {
            OutOfLianaMode();
            BeginJump();
        }
        else if (_mmPlayer.isGrounded)
        {
            BeginJump();
        }
    }

    /// <summary>
    /// Leaving a liana does not stop the lane change. Left is always direction -1 and right +1 in
    /// lane indices.
    /// </summary>
    public void LeftInput()
    {
        if (_state == State.ON_LIANA)
        {
            OutOfLianaMode();
        }

        BeginChangeLane(-1, false);
    }

    public void RightInput()
    {
        if (_state == State.ON_LIANA)
        {
            OutOfLianaMode();
        }

        BeginChangeLane(1, false);
    }

    /// <summary>
    /// Both paths crouch; from a liana the character lets go first, so the crouch starts in the air
    /// as a push down.
    /// </summary>
    public void DownInput()
    {
        if (_state == State.ON_LIANA)
        {
            OutOfLianaMode();
            BeginCrouching();
        }
        else
        {
            BeginCrouching();
        }
    }
    #endregion

    /// <summary>
    /// Last terrain trigger hit by the eye-height sweep; it keeps OnTriggerIn from repeating for
    /// the same trigger.
    /// </summary>
    private Transform _lastHittedTrigger;
    private Action _selectionOutEndAnimCallback;
    private Action _selectionInEndAnimCallback;

    /// <summary>
    /// Kind of threat the autopilot probes last found; together with
    /// _autoDrivingClosestObstacleDistance it drives the reaction in UpdateAutoDriving.
    /// </summary>
    private enum AutoDrivingObstacleType
    {
        NONE = 0,
        SHORT_HOLE = 1,
        LONG_HOLE = 2,
        LOW_OBSTACLE = 3,
        HIGH_OBSTACLE = 4,
        FULL_OBSTACLE = 5,
    }

    public enum DieCauses
    {
        NONE = 0,
        HOLE = 1,
        COLLISION_HIGH = 2,
        COLLISION_LOW = 3,
    }

    /// <summary>
    /// Drives both the per-frame behavior in Update and the clip chosen in UpdateAnimations;
    /// several states are only ever set by animation-end callbacks.
    /// </summary>
    private enum State
    {
        IDLE = 0,
        START_RUN = 1,
        RUNNING = 2,
        JUMPING = 3,
        JUMP_LANDING = 4,
        CROUCHING = 5,
        CHANGING_LANE_SX = 6,
        CHANGING_LANE_DX = 7,
        CHANGING_LANE_JUMPING_SX = 8,
        CHANGING_LANE_JUMPING_DX = 9,
        DIEING_HOLE = 10,
        DIEING_COLLISION = 11,
        ON_LIANA = 12,
        REBORNING = 13,
        SELECTION_OUT = 14,
        SELECTION_IN = 15,
        WIN = 16,
        LOSE = 17,
    }
}
