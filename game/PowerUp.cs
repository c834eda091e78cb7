/*
 * Collectible power-up that hides its mesh and plays its child particle system when picked up.
 * Hiding the mesh also marks it as collected: OnTriggerEnter ignores colliders while the mesh
 * object is inactive, so each pickup fires once. Start must have run, because OnCollect and
 * OnTriggerEnter use the child references it caches. A pickup adds 1 to the collector's power-up
 * count before the effect picked by type starts.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/PowerUp")]
public class PowerUp : MonoBehaviour
{

	public enum Types
	{
		None,
		Shield,
		DoublesCoins,
		Burst,
		Magnet,
		Slow
	}

	public Types type;

	// internal
	GameObject		_gfx;
	ParticleSystem	_ps;

	void Start()
	{
		_ps = GetComponentInChildren<ParticleSystem>();
		// Particles stay off until OnCollect plays them.
		_ps.Stop();
		_gfx = GetComponentInChildren<MeshRenderer>().gameObject;
	}

	public void OnCollect()
	{
		_ps.Play();
		_gfx.SetActive(false);
	}

	// Picked up by the character's CoinCollector: counted for the run, and its effect started.
	void OnTriggerEnter(Collider other)
	{
		if (!_gfx.activeSelf || !other.CompareTag("CoinCollector"))
			return;
		// The MainCharacterPowerUpEffects is taken from the collider's parent, and that same
		// object must also carry MainCharacterController.
		MainCharacterPowerUpEffects effects = other.transform.parent.GetComponent<MainCharacterPowerUpEffects>();
		OnCollect();
		effects.GetComponent<MainCharacterController>().CollectPowerUp(1);
		// Slow and None have no case, so they only count the pickup and start no effect.
		switch (type)
		{
			case Types.Shield: effects.ActivateShield(); break;
			case Types.Magnet: effects.ActivateMagnet(); break;
			case Types.DoublesCoins: effects.ActvateDoubleCoins(); break;
			case Types.Burst: effects.ActivateBurst(false); break;
		}
	}

}
