/*
 * Plays the character's sound effects. Footstep, landing and slide clips come from
 * MaterialImpactManager for the ground material reported by MegaMovePlayer, and other actions play
 * a random clip from their array. In multiplayer these go through the director's shared audio
 * group source instead of the local one. Coin pickups use a separate source whose pitch climbs by
 * pitchStep per coin up to maxCoinPitch, falling back to minCoinPitch once pitchResetTime passes
 * without a pickup.
 */
using UnityEngine;

[RequireComponent(typeof(MegaMovePlayer))]
[AddComponentMenu("Norreno Studios/Actors/Main Character Sounds")]
public class MainCharacterSounds : MonoBehaviour
{
    public AudioSource audioSource ;
    public AudioSource coinAudioSource;
    public AudioClip[] changeLaneSounds ;
    public AudioClip[] jumpSounds ;
    public AudioClip[] hitSounds ;
    public AudioClip[] tripSounds ;
    public AudioClip[] splashSounds ;
    public AudioClip[] fallSounds ;
    public AudioClip coinCollected;
	public AudioClip startingSound;

    private MegaMovePlayer _mmPlayer;

    public float pitchStep = 0.02f;
    public float maxCoinPitch = 1.5f;
    public float minCoinPitch = 0.95f;
    public float pitchResetTime = 1.0f;

    private float _pitch;
    private float _pitchResetTimer;

    void Start()
    {
        _mmPlayer = GetComponent<MegaMovePlayer> ();
    }

    void Update()
    {
        // Counts down every frame and is refilled by PlayCoinCollectedSound, so the pitch resets
        // only after a gap of pitchResetTime with no coin.
        _pitchResetTimer -= Time.deltaTime;

        if(_pitchResetTimer <= 0)
        {
            _pitch = minCoinPitch;
        }
    }

    /// <summary>
    /// Resets the coin pitch and timer, then plays the optional starting sound on the local source,
    /// even in multiplayer.
    /// </summary>
    void GameStarted()
    {
        _pitch = minCoinPitch;
        _pitchResetTimer = 0;
        if(startingSound != null)
        {
            audioSource.PlayOneShot(startingSound);
        }
    }

    private AudioSource actualAudioSource
    {
        get
        {
            if(ActiveDirector.is_multi)
            {
                return ActiveDirector.director.audioGroup.source;
            }
            else
            {
                return audioSource;
            }
        }
    }
    
    public void PlayLeftStepSound()
    {
        actualAudioSource.PlayOneShot(MaterialImpactManager.GetPlayerFootstepSound(_mmPlayer.groundMaterial));
    }
    
    public void PlayRightStepSound()
    {
        actualAudioSource.PlayOneShot(MaterialImpactManager.GetPlayerFootstepSound(_mmPlayer.groundMaterial));
    }
    
    public void PlayLandingSound()
    {
        actualAudioSource.PlayOneShot(MaterialImpactManager.GetPlayerLandingSound(_mmPlayer.groundMaterial));
    }
    
    public void PlaySlideSound()
    {
        actualAudioSource.PlayOneShot(MaterialImpactManager.GetPlayerSlideSound(_mmPlayer.groundMaterial));
    }
    
    public void PlayChangeLaneSound()
    {
        Functions.PlayRandom(actualAudioSource, changeLaneSounds) ;
    }
    
    public void PlayJumpSound()
    {
        Functions.PlayRandom(actualAudioSource, jumpSounds) ;
    }
    
    public void PlayHitSound()
    {
        Functions.PlayRandom(actualAudioSource, hitSounds) ;
    }
    
    public void PlayTripSound()
    {
        Functions.PlayRandom(actualAudioSource, tripSounds) ;
    }
    
    public void PlaySplashSound()
    {
        Functions.PlayRandom(actualAudioSource, splashSounds) ;
    }
    
    public void PlayFallSound()
    {
        Functions.PlayRandom(actualAudioSource, fallSounds) ;
    }
    
    public void PlayCoinCollectedSound()
    {
        coinAudioSource.pitch = _pitch;
        coinAudioSource.PlayOneShot(coinCollected);

        // With the default values, pickups play at 0.95, 0.97, 0.99 and so on, and the clip plays
        // at 1.5 from about the 29th quick pickup on.
        _pitch += pitchStep;
        if(_pitch > maxCoinPitch)
        {
            _pitch = maxCoinPitch;
        }

        _pitchResetTimer = pitchResetTime;
    }

}
