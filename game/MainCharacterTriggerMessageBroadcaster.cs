/*
 * Component that only holds a reference to the main character controller.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Actors/Main Character Trigger Message Broadcaster")]
public class MainCharacterTriggerMessageBroadcaster : MonoBehaviour
{
	public MainCharacterController mainCharController ;
}
