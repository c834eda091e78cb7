using UnityEngine;

[AddComponentMenu("Norreno Studios/Actors/Main Character PowerUp Effects")]
[RequireComponent(typeof(MainCharacterController))]
public class MainCharacterPowerUpEffects : MonoBehaviour 
{
	public ParticleSystem magnetFeedbackEffect ;
	public ParticleSystem doubleCoinsFeedbackEffect ;
	public Material shieldFeedbackEffect;
	public Material burstFeedbackEffect;
	public GameObject stunnedStars ;
	public GameObject speedFx;
	
	public CharacterFX invulnerabilityFx;

	// Debuging?
	public bool useCheatKeys;
	
	public MagnetDurationUpgrade    magnetUpgrade;
	public ShieldDurationUpgrade    shieldUpgrade;
	public BurstDurationUpgrade     burstUpgrade;

	private static readonly float MIN_BLINK_FREQ = 0.05f;
	private static readonly float MID_BLINK_FREQ = 0.10f;
	private static readonly float MAX_BLINK_FREQ = 0.25f;
	
	private MainCharacterController     _mcController;
	private PowerUpManager              _powerUpManager;
	private PowerUp.Types               _currentPowerUp;
	private float                       _currentPowerUpTimer;
	private float                       _currentPowerFullDuration;
	private float                       _prevBaseSpeed;
	private float                       _prevChangeLaneTime;
	private float                       _magnetParticleEmissionRate;
	private float                       _doubleCoinsParticleEmissionRate;

	private float                       _materialBlinkTimer;
	
	/// <summary>
	/// Writes are clamped to the power-up manager's speed range, and each write refreshes the slow
	/// and fast effects: stars below 1, speed effect above 1 only while alive and past the start
	/// run.
	/// </summary>
	public float playerSpeed 
	{
		get { return _mcController.speedMultiplier; }
		set 
		{
			_mcController.speedMultiplier = Mathf.Clamp(value, _powerUpManager.speedMin, _powerUpManager.speedMax) ;
			stunnedStars.SetActive( player.isRunning && _mcController.speedMultiplier < 1 );
			speedFx.SetActive( player.isRunning && _mcController.speedMultiplier > 1 && player.mainCharacterController.isAlive && ! player.mainCharacterController.stateStartRun);
		}
	}
	

	// Los contenedores primero se inician su instancia en la fase Awake
	void Awake()
	{
		// Taken in Awake so Start's Reset and other components' Start can use it.
		_powerUpManager = ActiveDirector.director.powerupManager;
		_mcController = GetComponent<MainCharacterController>();
		
		// Desactivamos los efectos visuales de la MainChar
		magnetFeedbackEffect.Stop();
		// The inspector emission rates are stored here because the ending phase lowers them to 10
		// and activation puts them back.
		_magnetParticleEmissionRate = magnetFeedbackEffect.emissionRate;
		doubleCoinsFeedbackEffect.Stop();
		_doubleCoinsParticleEmissionRate = doubleCoinsFeedbackEffect.emissionRate;
	}
	
	void Start() 
	{
		Reset();
	}

	void Update()
	{
		// Actualizamos el powerup que tenemos
		if(_currentPowerUp != PowerUp.Types.None)
		{
			// Le restamos el tiempo desde el último frame
			_currentPowerUpTimer -= Time.deltaTime;
			
			// Updateamos el PowerUp
			UpdatePowerUp();
		}
		
		// We update the speed even if there are no powerup's
		UpdateSpeed( Time.deltaTime );
	}
	
	public void Reset()
	{
		_currentPowerUp = PowerUp.Types.None;
		// A timer of -1 together with None marks that no power-up is running.
		_currentPowerUpTimer = -1;
		_prevBaseSpeed = 0f;
		_prevChangeLaneTime = 0f;
		_mcController.coinValueMultiplier = 1;

		// Regresamos todos los efectos visuales que hagan sentido
		doubleCoinsFeedbackEffect.Stop();
		magnetFeedbackEffect.Stop();
		DeactivateShield();

		// Player speed
		stunnedStars.SetActive( false );
		speedFx.SetActive( false );
	}
	
	public PowerUp.Types currentPowerUp
	{
		get { return _currentPowerUp; }
	}
	
	public float currentPowerUpTimer
	{
		get { return _currentPowerUpTimer; }
	}
	
	public float currentPowerUpProgress
	{
		// Runs from 0 at activation to 1 at expiry, e.g. full 10 and timer 2.5 gives 0.75. Reads
		// as NaN if no power-up has set a duration yet.
		get { return (_currentPowerFullDuration - _currentPowerUpTimer) / _currentPowerFullDuration; }
	}

	public Player player
	{
		get { return _mcController.player; }
	}

	private void UpdateCheatKeys()
	{
		if(Input.GetKeyDown(KeyCode.None)) ActivateShield();
		else if(Input.GetKeyDown(KeyCode.None)) ActivateMagnet();
		else if(Input.GetKeyDown(KeyCode.None)) ActvateDoubleCoins();
		else if(Input.GetKeyDown(KeyCode.None)) ActivateBurst(false);
	}
	
	private void UpdatePowerUp()
	{
		switch(_currentPowerUp)
		{
			case PowerUp.Types.Magnet : 
				// The last 2 seconds drop the emission rate to 10 as a warning that the magnet is
				// ending.
				if(_currentPowerUpTimer < 2)
				{
					magnetFeedbackEffect.emissionRate = 10;
				}

				if(_currentPowerUpTimer <= 0)
				{
					DeactivateMagnet();
				}
			break;
			case PowerUp.Types.DoublesCoins : 
				
				if(_currentPowerUpTimer < 2)
				{
					doubleCoinsFeedbackEffect.emissionRate = 10;
				}
				
				if(_currentPowerUpTimer <= 0)
				{
					DeactvateDoubleCoins();
				}
				break;
			case PowerUp.Types.Shield :
				// Shield material
				UpdateMaterialBlink(shieldFeedbackEffect);

				if(_currentPowerUpTimer <= 0)
				{
					DeactivateShield();
				}
			break;
			case PowerUp.Types.Burst :
				// Burst material
				UpdateMaterialBlink(burstFeedbackEffect);
				
				if(_currentPowerUpTimer <= 0)
				{
					DeactivateBurst();
				}
			break;
		}
	}
	
	/// <summary>
	/// Eases the multiplier back toward 1. With delta 0.5, step 1, duration 2 and a frame of 0.02,
	/// it changes by -0.005 that frame. Once the distance to 1 is below the minimum step it snaps
	/// to 1, so it never creeps forever.
	/// </summary>
	private void UpdateSpeed( float deltaTime )
	{
		float playerSpeedDelta = 0;
		float speedChangeStepDelta = 0;
		
		// Is the game paused ? In multiplayer when gets selected?
		if( !(player) || !player.isRunning || _mcController.stateEndRace ) { return; }
		
		// Si no hay nada pasando de una vez regresamos
		// La normalidad o vienimos de un cambio de juego
		if( playerSpeed == 1 || ActiveDirector.director.speedCheat ) { return; }
		
		// Preset step variables
		playerSpeedDelta = playerSpeed - 1;
		
		float step;
		float step_dur;
		float step_min;
		// Speed-ups and slow-downs recover at separate rates set on the power-up manager.
		if (playerSpeedDelta > 0)
		{
			step = _powerUpManager.speedUpStepAmount;
			step_dur = _powerUpManager.speedUpStepDuration;
			step_min = _powerUpManager.speedUpStepMin;
		}
		else
		{
			step = _powerUpManager.speedDownStepAmount;
			step_dur = _powerUpManager.speedDownStepDuration;
			step_min = _powerUpManager.speedDownStepMin;
		}

		// Normal step increment calculation
		speedChangeStepDelta = -playerSpeedDelta * step * ( deltaTime / step_dur );
		
		// Protecciones
		// Si el cambio de step seria muy bajo de una vez lo volvemos loco
		if( Mathf.Abs( playerSpeedDelta ) < step_min )
		{
			playerSpeed = 1;
		}
		// O simplemente actualizamos
		else
		{
			playerSpeed = playerSpeed + speedChangeStepDelta;
		}
	}

	/// <summary>
	/// Toggles between the effect material and the original in the last 3 seconds, faster near the
	/// end: 0.25 s above 2 s left, 0.10 s between 1 and 2, 0.05 s below 1.
	/// </summary>
	private void UpdateMaterialBlink(Material mat)
	{
		// Si quedan menos de 3 segundos entonces parpadeamos
		if(_currentPowerUpTimer < 3f)
		{
            // Bajamos el timer de este parpadeo
            _materialBlinkTimer -= Time.deltaTime;
            
            // Si ya pasomos el tiempo minimo de parpadeo
            if(_materialBlinkTimer <= 0)
            {
                // Checamos si tenemos puesto el material de Shield o el Burst
                if(_mcController.GetMaterial().name == mat.name + " (Instance)")
                {
                    // De ser asi lo reemplazamos por el material origi
                    _mcController.RestoreMaterial();
                }
                else
                {
                    _mcController.SetMaterial(mat);
                }
                
                if(_currentPowerUpTimer < 1)
                {
                    _materialBlinkTimer = MIN_BLINK_FREQ;
                }
                else if(_currentPowerUpTimer < 2)
                {
                    _materialBlinkTimer = MID_BLINK_FREQ;
                }
                else
                {
                    _materialBlinkTimer = MAX_BLINK_FREQ;
                }
            }
		}
	}

	/// <summary>
	/// In multiplayer the shield always overwrites what is running, ending a burst, and keeps other
	/// effects; in single player it is refused while any power-up is active.
	/// </summary>
	public void ActivateShield()
	{
		if(ActiveDirector.is_multi)
		{
			if(_currentPowerUp == PowerUp.Types.Burst) DeactivateBurst();
			invulnerabilityFx.SetActive();
			_currentPowerFullDuration = _powerUpManager.shieldMultiplayerDuration;
		}
		else
		{
			// En multiplayer el shield no es mutuamente exclusivo sino que te sobreescribe.
			if(_currentPowerUp != PowerUp.Types.None) return;
		
			// Desactivamos todos los posibles efectos que esteamos usando ahora
			DeactivateAllEffects();
			
			// Bonus spawning stays blocked while a power-up runs and is allowed again on
			// deactivation.
			CoinManager.instance.denyBonusSpawining = true;
			_currentPowerFullDuration = _powerUpManager.shieldBaseDuration + shieldUpgrade.currentDuration;
		}

		// Activar el efecto de shield
		_currentPowerUp = PowerUp.Types.Shield;
		_currentPowerUpTimer = _currentPowerFullDuration;
		_mcController.shielded = true;
		_mcController.SetMaterial(shieldFeedbackEffect);
		_materialBlinkTimer = 0f;
	}
	
	/// <summary>
	/// Refused while any power-up is active, so power-ups never stack.
	/// </summary>
	public void ActivateMagnet()
	{
		if(_currentPowerUp != PowerUp.Types.None) return;
		
		// Desactivamos todos los efectos
		DeactivateAllEffects();
		
		// Activamos el nuevo efecto
        magnetFeedbackEffect.emissionRate = _magnetParticleEmissionRate;
        magnetFeedbackEffect.Play();
        CoinManager.instance.denyBonusSpawining = true;
		
		_currentPowerUp = PowerUp.Types.Magnet;
		_currentPowerFullDuration = _powerUpManager.magnetBaseDuration + magnetUpgrade.currentDuration;
		_currentPowerUpTimer = _currentPowerFullDuration;
		_mcController.EnableMagnet();
	}
	
	public void ActvateDoubleCoins()
	{
		if(_currentPowerUp != PowerUp.Types.None) return;
		
		// Desactivamos todos los efectos
		DeactivateAllEffects();
		
		// Activamos el nuevo efecto
        doubleCoinsFeedbackEffect.emissionRate = _doubleCoinsParticleEmissionRate;
        doubleCoinsFeedbackEffect.Play();
        CoinManager.instance.denyBonusSpawining = true;
		
		_currentPowerUp = PowerUp.Types.DoublesCoins;
		_currentPowerFullDuration = _powerUpManager.doubleCoinsBaseDuration;
		_currentPowerUpTimer = _currentPowerFullDuration;
		_mcController.coinValueMultiplier = 2;
	}
	
	/// <summary>
	/// With force set it overrides a running power-up, ending a shield or burst first. It also ends
	/// any reborn state before the physics change.
	/// </summary>
	public void ActivateBurst( bool force = false )
	{
		if( !force )
		{
			if(_currentPowerUp != PowerUp.Types.None) return;
		}
		else if(_currentPowerUp == PowerUp.Types.Shield) DeactivateShield();
		else if(_currentPowerUp == PowerUp.Types.Burst) DeactivateBurst();
		_mcController.autoDriveAfterReborn = false;
		_mcController.SendMessage("OnEndReborn");
		
		// Sobreescribimos los demás Powerup's
		DeactivateAllEffects();
		
		CoinManager.instance.denyBonusSpawining = true;
		
		_currentPowerUp = PowerUp.Types.Burst;
		_currentPowerFullDuration = _powerUpManager.burstBaseDuration + burstUpgrade.currentDuration;
		_currentPowerUpTimer = _currentPowerFullDuration;
		_mcController.EnableMagnet();
		
		// Modificar la fisica temporalmente con el burst
        _prevBaseSpeed = _mcController.baseSpeed;
        _prevChangeLaneTime = _mcController.changeLaneTime;
        _mcController.baseSpeed = _mcController.startSpeed;
		_mcController.changeLaneTime = _mcController.changeLaneMinTime;
        _mcController.speedMultiplier = 1.8f;
        _mcController.speedIncrementActive = false;
        _mcController.invulnerable = true;
        _mcController.autoDriving = true;
		
		// Activamos el material de burst en la mainChar
		_mcController.SetMaterial(burstFeedbackEffect);
		_materialBlinkTimer = 0f;
	}
	
	private void SpeedMult( float speed )
	{
		playerSpeed = playerSpeed * speed;
	}
	
	public void SpeedUp()
	{
		SpeedMult( _powerUpManager.speedUp );
	}
	
	public void SpeedDown()
	{
		SpeedMult( _powerUpManager.speedDown );
	}
	
	public void SpeedMin()
	{
		playerSpeed = _powerUpManager.speedMin;
	}

	// Este es un metodo especial para testing del autodrive en la sección del MenuShop
	// Son cheatKeys temporales
	public void CheatActivateAutoDrive()
	{
		_mcController.autoDriving = true;
	}

	private void DeactivateShield()
	{
		if(ActiveDirector.is_multi)
		{
			invulnerabilityFx.SetInactive();
		}
		else
		{
			CoinManager.instance.denyBonusSpawining = false;
		}

		_mcController.RestoreMaterial();
		_currentPowerUp = PowerUp.Types.None;
		_currentPowerUpTimer = -1;
		_mcController.shielded = false;
	}
	
	private void DeactivateMagnet()
	{
		_currentPowerUp = PowerUp.Types.None;
		_currentPowerUpTimer = -1;
		_mcController.DisableMagnet();
        CoinManager.instance.denyBonusSpawining = false;
        magnetFeedbackEffect.Stop();
	}
	
	private void DeactvateDoubleCoins()
	{
		_currentPowerUp = PowerUp.Types.None;
		_currentPowerUpTimer = -1;
		_mcController.coinValueMultiplier = 1;
        CoinManager.instance.denyBonusSpawining = false;
        doubleCoinsFeedbackEffect.Stop();
	}
	
	// Desactivamos el Burst y regresamos las modificaciones a la fisica de la mainchar
	private void DeactivateBurst()
	{
		_mcController.RestoreMaterial();
		_currentPowerUp = PowerUp.Types.None;
		_currentPowerUpTimer = -1;
		_mcController.DisableMagnet();
		
		// Regresamos la fisica a su estado inicial
		_mcController.baseSpeed = _prevBaseSpeed;
		_mcController.changeLaneTime = _prevChangeLaneTime;
		_mcController.speedMultiplier = 1;
		_mcController.speedIncrementActive = true;
		_mcController.invulnerable = false;
		_mcController.autoDriving = false;
		_mcController.DisableMagnet();
		CoinManager.instance.denyBonusSpawining = false;
	}
	
	/// <summary>
	/// Used before each activation and on death; puts coin value, autodrive, materials, speed and
	/// particles back to normal.
	/// </summary>
	private void DeactivateAllEffects()
	{
		// Material
		_mcController.RestoreMaterial();
		
		// Menor complejidad para el restore, mejor moverlos adentro del mainChar
		_mcController.coinValueMultiplier = 1;
		_mcController.autoDriving = false;
		_mcController.speedMultiplier = 1;
		
		// Other visual effects
        CoinManager.instance.denyBonusSpawining = false;
		magnetFeedbackEffect.Stop();
		doubleCoinsFeedbackEffect.Stop();
		playerSpeed = 1;
	}

	public void CheatDeactivateAutoDrive()
	{
		_mcController.autoDriving = false;
	}

	public void Died() { DeactivateAllEffects(); }
}
