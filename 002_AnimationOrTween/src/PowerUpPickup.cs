using UnityEngine;

/// <summary>
/// The pickup of a PowerUp: when the character's coin collector (a trigger tagged "CoinCollector",
/// child of the character) touches it, the power-up is collected (OnCollect), counted for the run
/// (CollectPowerUp) and its effect is started on the character.
/// </summary>
[AddComponentMenu("Norreno Studios/Coins And Bonuses/PowerUp Pickup")]
[RequireComponent(typeof(PowerUp))]
public class PowerUpPickup : MonoBehaviour
{
	private bool _collected;

	void OnEnable()
	{
		_collected = false;
	}

	void OnTriggerEnter(Collider other)
	{
		if (_collected || !other.CompareTag("CoinCollector"))
			return;
		_collected = true;
		PowerUp powerUp = GetComponent<PowerUp>();
		MainCharacterController mcc = other.transform.parent.GetComponent<MainCharacterController>();
		MainCharacterPowerUpEffects effects = mcc.GetComponent<MainCharacterPowerUpEffects>();
		powerUp.OnCollect();
		mcc.CollectPowerUp(1);
		switch (powerUp.type)
		{
			case PowerUp.Types.Shield:
				effects.ActivateShield();
				break;
			case PowerUp.Types.Magnet:
				effects.ActivateMagnet();
				break;
			case PowerUp.Types.DoublesCoins:
				effects.ActvateDoubleCoins();
				break;
			case PowerUp.Types.Burst:
				effects.ActivateBurst(false);
				break;
		}
	}
}
