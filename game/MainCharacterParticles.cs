/*
 * Holds the character's particle systems and replays them on demand. Footstep and landing emitters
 * take their material from MaterialImpactManager, based on the ground material reported by the
 * sibling MegaMovePlayer that Start caches. The water, eye and foot collision emitters play
 * unchanged. Each emit stops its system before playing, so a repeated call restarts it.
 */
using UnityEngine;

[RequireComponent(typeof(MegaMovePlayer))]
[AddComponentMenu("Norreno Studios/Actors/Main Character Particles")]
public class MainCharacterParticles : MonoBehaviour
{
    public ParticleSystem rightDirtParticle ;
    public ParticleSystem leftDirtParticle ;
    public ParticleSystem landingParticle ;
    public ParticleSystem waterSplashParticle ;
    public ParticleSystem eyeCollisionParticle ;
    public ParticleSystem footCollisionParticle ;
    
    private MegaMovePlayer _mmPlayer;

    void Start()
    {
        _mmPlayer = GetComponent<MegaMovePlayer> ();
    }
    
    public void Reset()
    {
        // Clearing removes particles already alive, and stopping halts new emission, so after
        // Reset all six emitters show nothing.
        rightDirtParticle.Clear();
        leftDirtParticle.Clear();
        landingParticle.Clear();
        waterSplashParticle.Clear();
        eyeCollisionParticle.Clear();
        footCollisionParticle.Clear() ;
        
        rightDirtParticle.Stop();
        leftDirtParticle.Stop();
        landingParticle.Stop();
        waterSplashParticle.Stop();
        eyeCollisionParticle.Stop() ;
        footCollisionParticle.Stop() ;
    }
    
    public void EmitLeftStepParticle()
    {
        // The material is picked on every step from the current ground, so the dirt matches the
        // surface under the character at that moment.
        leftDirtParticle.renderer.material = MaterialImpactManager.GetPlayerFootstepParticleMaterial(_mmPlayer.groundMaterial);
        leftDirtParticle.Stop();
        leftDirtParticle.Play();
    }
    
    public void EmitRightStapParticle()
    {
        rightDirtParticle.renderer.material = MaterialImpactManager.GetPlayerFootstepParticleMaterial(_mmPlayer.groundMaterial);
        rightDirtParticle.Stop();
        rightDirtParticle.Play();
    }

    public void EmitLandingParticle()
    {
        landingParticle.renderer.material = MaterialImpactManager.GetPlayerFootstepParticleMaterial(_mmPlayer.groundMaterial);
        landingParticle.Stop() ;
        landingParticle.Play() ;
    }
    
    public void EmitWaterSplashParticle()
    {
        waterSplashParticle.Stop() ;
        waterSplashParticle.Play() ;
    }

    public void EmitEyeCollisionParticle() 
    {
        eyeCollisionParticle.Stop() ;
        eyeCollisionParticle.Play() ;
    }

    public void EmitFootCollisionParticle() 
    {
        footCollisionParticle.Stop() ;
        footCollisionParticle.Play() ;
    }
}
