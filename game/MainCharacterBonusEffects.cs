/*
 * Runs the character's four power-ups. Init reads owned counts from GameData: it arms extra life
 * at once, marks slow motion and mango salad as available, and queues rolling start for BeginRun.
 * Each Activate method sets its flag in _bonusArray, changes MainCharacterController and records
 * what it must later restore. Update then counts down distance or timers every frame and calls the
 * matching Deactivate. Rolling start and resurrection both signal their approaching end by
 * blinking a material, and they share _materialBlinkTimer.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Actors/Main Character Bonus Effects")]
[RequireComponent(typeof(MainCharacterController))]
public class MainCharacterBonusEffects : IgnoreTimeScale {
	public bool useCheatKeys = false;

	public Material rollingStartFeedbackEffect;
	public Material extraLifeFeedbackEffect;
	public ParticleSystem mangoSaladFeedbackEffect;

	private GameData _gd;

	private MainCharacterController _mcController;

	public const int bonusNumber = 4;
	/// <summary>
	/// One flag per Bonus.Types value, indexed by casting the enum to int, so bonusNumber must
	/// cover every enum value used as an index.
	/// </summary>
	private bool[] _bonusArray = new bool[bonusNumber];
	private bool _slowMotionAvailable;
	private float _slowMotionTimer;
	/// <summary>
	/// Duration captured at activation and used as the denominator of slowMotionProgress.
	/// </summary>
	private float _slowMotionFullValue;
	private float _rollingDistance;
	private float _startingDistance;
	/// <summary>
	/// Speed and lane-change time from before rolling start, written back by
	/// DeactivateRollingStart.
	/// </summary>
	private float _prevBaseSpeed;
	private float _prevChangeLaneTime;

	private bool _reborning;

	private bool _mangoSaladAvailable;
	private float _mangoSaladTimer;
	/// <summary>
	/// Emission rate authored on the particle system, restored by ActivateMangoSalad after Update
	/// has lowered it to 10 near the end.
	/// </summary>
	private float _mangoSaladParticleEmissionRate;

	/// <summary>
	/// Set by Init when rolling start is owned and consumed by BeginRun.
	/// </summary>
	private bool _activateRollingStart;

	private float _materialBlinkTimer;
	/// <summary>
	/// Blink periods in seconds, shortest when the end is closest.
	/// </summary>
	private static readonly float MIN_BLINK_FREQ = 0.05f;
	private static readonly float MID_BLINK_FREQ = 0.1f;
	private static readonly float MAX_BLINK_FREQ = 0.25f;

	private void Awake() {
		_gd = GameData.instance;
		_mcController = GetComponent<MainCharacterController>();
		
		mangoSaladFeedbackEffect.Stop();
		_mangoSaladParticleEmissionRate = mangoSaladFeedbackEffect.emissionRate;
	}

	private void Update() {
		if (useCheatKeys) UpdateCheatKeys();
		
		// Must run before the slow motion countdown below, which consumes realTimeDelta.
		UpdateRealTimeDelta();
		
		/* Rolling start: Distance blink logic */
		if (_bonusArray[(int)Bonus.Types.ROLLING_START]) {
			// Blinking begins 200 units before the end. With _rollingDistance 1000 the period is
			// 0.25 s from 800 units covered, 0.1 s from 900 and 0.05 s from 950, and the bonus
			// ends at 1000.
			if (_mcController.distance - _startingDistance >= _rollingDistance - 200.0f) {
				_materialBlinkTimer -= Time.deltaTime;
				if (_materialBlinkTimer <= 0) {
					// Toggles by name, because the shown material carries the " (Instance)" suffix
					// of a copied material.
					if (_mcController.GetMaterial().name == rollingStartFeedbackEffect.name + " (Instance)")
						_mcController.RestoreMaterial();
					else
						_mcController.SetMaterial(rollingStartFeedbackEffect);
					
					// Set blink freq in seconds, depending how near the end is.
					if (_mcController.distance - _startingDistance >= _rollingDistance - 50.0f)
						_materialBlinkTimer = MIN_BLINK_FREQ;
					else if (_mcController.distance - _startingDistance >= _rollingDistance - 100.0f)
						_materialBlinkTimer = MID_BLINK_FREQ;
					else
						_materialBlinkTimer = MAX_BLINK_FREQ;
				}
			}
			
			if (_mcController.distance - _startingDistance >= _rollingDistance) {
				DeactivateRollingStart();
			}
		}
		
		/* Slow motion: Timer logic */
		if (_bonusArray[(int)Bonus.Types.SLOW_MOTION]) {
			// Counts down with realTimeDelta rather than Time.deltaTime.
			_slowMotionTimer -= realTimeDelta;
			if (_slowMotionTimer < 0) {
				DeactivateSlowMotion();
			}
		} else {
			_slowMotionTimer -= Time.deltaTime;
		}
		
		/* Mango salad: Timer logic */
		if (_bonusArray[(int)Bonus.Types.MANGO_SALAD]) {
			_mangoSaladTimer -= Time.deltaTime;
			// In the last 2 seconds, emission drops to 10 particles per second.
			if (_mangoSaladTimer < 2.0f) {
				mangoSaladFeedbackEffect.emissionRate = 10;
			}
			if (_mangoSaladTimer < 0) {
				DeactivateMangoSalad();
			}
		}
		
		/* Reborning (Extra Life): Resurrect time logic */
		if (_reborning && _mcController.autoDriveTimer < 3.0f) {
			_materialBlinkTimer -= Time.deltaTime;
			if (_materialBlinkTimer <= 0) {
				if (_mcController.GetMaterial().name == extraLifeFeedbackEffect.name + " (Instance)")
					_mcController.RestoreMaterial();
				else
					_mcController.SetMaterial(extraLifeFeedbackEffect);
				
				// Set blink freq in seconds, depending how near the end is.
				if (_mcController.autoDriveTimer < 1.0f)
					_materialBlinkTimer = MIN_BLINK_FREQ;
				else if (_mcController.autoDriveTimer < 2.0f)
					_materialBlinkTimer = MID_BLINK_FREQ;
				else
					_materialBlinkTimer = MAX_BLINK_FREQ;
			}
		}
	}

	/// <summary>
	/// The else-if chain activates at most one bonus per frame.
	/// </summary>
	private void UpdateCheatKeys() {
		if (Input.GetKeyDown(KeyCode.A)) {
			ActivateRollingStart();
		} else if (Input.GetKeyDown(KeyCode.S)) {
			ActivateExtraLife();
		} else if (Input.GetKeyDown(KeyCode.D)) {
			ActivateMangoSalad();
		} else if (Input.GetKeyDown(KeyCode.F)) {
			ActivateSlowMotion();
		}
	}

	/// <summary>
	/// Fraction of slow motion elapsed; a duration of 5 with 2 left gives 0.6. Returns 1 when
	/// inactive.
	/// </summary>
	public float slowMotionProgress {
		get {
			if (_bonusArray[(int)Bonus.Types.SLOW_MOTION])
				return (_slowMotionFullValue - _slowMotionTimer)/_slowMotionFullValue;
			return 1;
		}
	}

	/// <summary>
	/// Fraction of the rolling distance covered; 300 of 1000 gives 0.3. Returns 1 when inactive.
	/// </summary>
	public float rollingStartProgress {
		get {
			if (_bonusArray[(int)Bonus.Types.ROLLING_START])
				return (_mcController.distance - _startingDistance)/_rollingDistance;
			return 1;
		}
	}

	/// <summary>
	/// Clears flags, timers and availability, and stops the mango salad effect. Controller fields
	/// changed by the Activate methods are not restored here.
	/// </summary>
	public void Reset() {
		for (int i=0; i<_bonusArray.Length; i++)
			_bonusArray[i] = false;
		_slowMotionTimer = 0;
		_rollingDistance = 0;
		_startingDistance = 0;
		_prevBaseSpeed = 0;
		_prevChangeLaneTime = 0;
		_mangoSaladTimer = 0;
		_reborning = false;
		_slowMotionAvailable = false;
		_mangoSaladAvailable = false;
		
		mangoSaladFeedbackEffect.Stop();
		_gd.mangoSaladActive = false;
	}

	/// <summary>
	/// _activateRollingStart is cleared before the tutorial check, so a tutorial run never begins
	/// with rolling start. Extra life is armed without consuming a count, while rolling start
	/// spends one, clamped to between 0 and maxPermitted, so an owned count of 3 becomes 2.
	/// </summary>
	public void Init(bool isTutorial) {
		_activateRollingStart = false;
		if (isTutorial) return;
		
		// Mango salad availability
		if (_gd.bonuses[(int)Bonus.Types.MANGO_SALAD].owned > 0)
			_mangoSaladAvailable = true;
		else
			_mangoSaladAvailable = false;
		
		// Extra Life
		if (_gd.bonuses[(int)Bonus.Types.EXTRA_LIFE].owned > 0) {
			ActivateExtraLife();
		}
		
		// Slow motion availability
		if (_gd.bonuses[(int)Bonus.Types.SLOW_MOTION].owned > 0)
			_slowMotionAvailable = true;
		else
			_slowMotionAvailable = false;

		// Rolling start
		if (_gd.bonuses[(int)Bonus.Types.ROLLING_START].owned > 0) {
			// Will activate it in BeginRun
			_activateRollingStart = true;
			// Reduce available in game data.
			_gd.bonuses[(int)Bonus.Types.ROLLING_START].owned = Mathf.Clamp(_gd.bonuses[(int)Bonus.Types.ROLLING_START].owned - 1, 0, _gd.bonuses[(int)Bonus.Types.ROLLING_START].maxPermitted);
		}
		
		// Persists the decremented rolling start count.
		GameData.instance.Save();
	}

	public void InitMulti() {
		GameData.instance.Save();
	}

	/// <summary>
	/// Clearing the flag makes later calls do nothing until Init queues it again.
	/// </summary>
	public void BeginRun() {
		if (_activateRollingStart)
			ActivateRollingStart();
		_activateRollingStart = false;
	}

	/// <summary>
	/// The speed and lane-change time are saved before the controller is overwritten, because
	/// DeactivateRollingStart restores exactly these values.
	/// </summary>
	public void ActivateRollingStart() {
		_bonusArray[(int)Bonus.Types.ROLLING_START] = true;
		RollingStartBonus data = _gd.bonuses[(int)Bonus.Types.ROLLING_START].GetComponent<RollingStartBonus>();
		_rollingDistance = data.currentDistance;
		
		_prevBaseSpeed = _mcController.baseSpeed;
		_prevChangeLaneTime = _mcController.changeLaneTime;
		
		_mcController.baseSpeed = _mcController.startSpeed;
		_mcController.changeLaneTime = _mcController.changeLaneMinTime;
		_mcController.speedMultiplier = data.speedMultiplier;
		_mcController.speedIncrementActive = false;
		_mcController.invulnerable = true;
		_mcController.autoDriving = true;
		_mcController.EnableMagnet();
		
		// Update measures covered distance from this point.
		_startingDistance = _mcController.distance;
		_mcController.SetMaterial(rollingStartFeedbackEffect);
		
		// A zero timer makes the first blink toggle immediately once the last 200 units begin.
		_materialBlinkTimer = 0;
		
		// SendMessage invokes OnSprintExecuted on components of this GameObject.
		SendMessage("OnSprintExecuted");
		CoinManager.instance.denyBonusSpawining = true;
	}

	public void DeactivateRollingStart() {
		_bonusArray[(int)Bonus.Types.ROLLING_START] = false;
		
		_mcController.baseSpeed = _prevBaseSpeed;
		_mcController.changeLaneTime = _prevChangeLaneTime;
		// The multiplier returns to 1 rather than to a saved value.
		_mcController.speedMultiplier = 1;
		_mcController.speedIncrementActive = true;
		_mcController.invulnerable = false;
		_mcController.autoDriving = false;
		_mcController.DisableMagnet();
		_mcController.RestoreMaterial();
		
		CoinManager.instance.denyBonusSpawining = false;
	}

	/// <summary>
	/// Sets reborn on the controller; OnResurrect clears it again, so each activation gives one
	/// resurrection.
	/// </summary>
	public void ActivateExtraLife() {
		_bonusArray[(int)Bonus.Types.EXTRA_LIFE] = true;
		_mcController.reborn = true;
	}

	public void DeactivateExtraLife() {
		_bonusArray[(int)Bonus.Types.EXTRA_LIFE] = false;
		_mcController.reborn = false;
	}

	/// <summary>
	/// Shows the feedback material at once; Update only starts toggling after autoDriveTimer drops
	/// below 3.
	/// </summary>
	public void OnBeginReborn() {
		_reborning = true;
		_mcController.SetMaterial(extraLifeFeedbackEffect);
		_materialBlinkTimer = 0;
	}
	public void OnEndReborn() {
		_reborning = false;
		_mcController.RestoreMaterial();
	}

	public void ActivateMangoSalad() {
		_bonusArray[(int)Bonus.Types.MANGO_SALAD] = true;
		_mangoSaladTimer = _gd.bonuses[(int)Bonus.Types.MANGO_SALAD].GetComponent<MangoSaladBonus>().currentDuration;
		_gd.mangoSaladActive = true;
		
		// Restores the full emission rate in case an earlier run lowered it to 10.
		mangoSaladFeedbackEffect.emissionRate = _mangoSaladParticleEmissionRate;
		mangoSaladFeedbackEffect.Play();
		
		SendMessage("OnMangoSaladExecuted");
	}

	public void DeactivateMangoSalad() {
		_bonusArray[(int)Bonus.Types.MANGO_SALAD] = false;
		_gd.mangoSaladActive = false;
		
		mangoSaladFeedbackEffect.Stop();
	}

	public void ActivateSlowMotion() {
		_slowMotionFullValue = _gd.bonuses[(int)Bonus.Types.SLOW_MOTION].GetComponent<SlowMotionBonus>().duration;
		_slowMotionTimer = _slowMotionFullValue;
		_bonusArray[(int)Bonus.Types.SLOW_MOTION] = true;
		_mcController.EnableSlowMo();
		
		// Slow motion can be used once per Init.
		_slowMotionAvailable = false;
		SendMessage("OnRallentyExecuted");
	}

	public void DeactivateSlowMotion() {
		_bonusArray[(int)Bonus.Types.SLOW_MOTION] = false;
		_mcController.DisableSlowMo();
	}

	public bool slowMotionAvailable {
		get {
			return _slowMotionAvailable;
		}
	}

	public bool mangoSaladAvailable {
		get {
			return _mangoSaladAvailable;
		}
	}

	public bool IsActive(Bonus.Types bonus) {
		return _bonusArray[(int)bonus];
	}

	/// <summary>
	/// Only the timed bonuses end on death; rolling start and extra life keep their state.
	/// </summary>
	public void Died() {
		if (_bonusArray[(int)Bonus.Types.SLOW_MOTION])
			DeactivateSlowMotion();
		if (_bonusArray[(int)Bonus.Types.MANGO_SALAD])
			DeactivateMangoSalad();
	}

	public void OnResurrect() {
		DeactivateExtraLife();
	}
}
