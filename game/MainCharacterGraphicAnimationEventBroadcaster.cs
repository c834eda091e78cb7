/*
 * Relays animation events from the character's graphic object to its controller, particle and
 * sound components. Step and landing events trigger both a particle burst and a matching sound.
 * The remaining events pass end-of-animation notices to the controller methods of the same or
 * similar name. The three references must be set in the inspector, since nothing here assigns
 * them.
 */
using UnityEngine;

/// <summary>
///  This script can be used for sending events from the main character 
///  graphic object to the main character itself.
/// </summary>

[AddComponentMenu("Norreno Studios/Actors/Main Character Graphic Animation Event Broadcaster")]
public class MainCharacterGraphicAnimationEventBroadcaster : MonoBehaviour
{
	public MainCharacterController mainCharController ;
	public MainCharacterParticles mainCharParticle ;
	public MainCharacterSounds mainCharacterSounds ;
	
	public void JumpLandAnimationEnded() 
	{
		mainCharController.OnJumpLandEnded() ;
	}
	
	public void OnCrouchAnimationEnded() 
	{
		mainCharController.OnCrouchAnimationEnded() ;
	}
	
	public void EmitLeftStepParticle()
	{
		mainCharParticle.EmitLeftStepParticle() ;
		mainCharacterSounds.PlayLeftStepSound();
	}
	
	public void EmitRightStepParticle()
	{
		// The particle method is spelled EmitRightStapParticle.
		mainCharParticle.EmitRightStapParticle();
		mainCharacterSounds.PlayRightStepSound();
	}
	
	public void EmitLandingParticle()
	{
		mainCharParticle.EmitLandingParticle() ;
		mainCharacterSounds.PlayLandingSound() ;
	}
	
	public void OnDeadAnimationEnded() 
	{
		mainCharController.OnDeadAnimationEnded() ;
	} 
	
	public void OnStartAnimationEnd() 
	{
		mainCharController.OnStartAnimationEnd() ;
	}
	
	public void OnSelectionOutAnimationEnd()
	{
		mainCharController.OnSelectionOutAnimationEnd() ;
	}
	
	public void OnSelectionInAnimationEnd() 
	{
		mainCharController.OnSelectionInAnimationEnd() ;
	}
}
