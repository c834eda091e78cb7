using UnityEngine;

/// <summary>
/// An effect object on the character (the race shield's look): shown with its particles playing,
/// or hidden.
/// </summary>
[AddComponentMenu("Norreno Studios/Actors/Character FX")]
public class CharacterFX : MonoBehaviour
{
	public void SetActive()
	{
		gameObject.SetActive(true);
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
		{
			ps.Play();
		}
	}

	public void SetInactive()
	{
		gameObject.SetActive(false);
	}
}
