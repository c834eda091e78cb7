using UnityEngine;

/// <summary>
/// A fruit on the track. The character's coin collector (a trigger tagged "CoinCollector", child
/// of the character) picks it up; the character's magnet collider (not tagged so) pulls it in.
/// </summary>
[AddComponentMenu("Norreno Studios/Coins And Bonuses/Coin")]
public class Coin : GameItem
{
	/// <summary>
	/// The number of a type is what one fruit of it is worth. The mango is the plain coin.
	/// </summary>
	public enum Types
	{
		Mango = 1,
		Banana = 2,
		Papaya = 5,
		Pineapple = 10
	}

	public Types type;
	/// <summary>
	/// Speed toward the magnet, times the PowerUpManager's magniteAttractionMultiplier.
	/// </summary>
	public float attractionSpeed = 30f;

	private Transform _magnet;

	public override void OnEnable()
	{
		base.OnEnable();
		_magnet = null;
	}

	public override void Update()
	{
		base.Update();
		if (active && _magnet != null)
		{
			float speed = attractionSpeed * ActiveDirector.director.powerupManager.magniteAttractionMultiplier;
			transform.position = Vector3.MoveTowards(transform.position, _magnet.position, speed * Time.deltaTime);
		}
	}

	public override void OnTriggerEnter(Collider triggerCollider)
	{
		if (!active || triggerCollider.transform.parent == null)
		{
			return;
		}
		MainCharacterController mcc = triggerCollider.transform.parent.GetComponent<MainCharacterController>();
		if (mcc == null)
		{
			return;
		}
		if (triggerCollider.gameObject.CompareTag("CoinCollector"))
		{
			// Double coins counts the fruit once per multiple, in the bank as in the run.
			int value = 0;
			for (int i = 0; i < mcc.coinValueMultiplier; i++)
			{
				value += GameData.instance.GetFruitValue(type);
			}
			mcc.CollectCoin(value);
			OnCollect();
		}
		else if (triggerCollider == mcc.magnetCollider)
		{
			_magnet = triggerCollider.transform;
		}
	}

	/// <summary>
	/// The fruit hides and stays inactive while its particles play; the segment returns it to
	/// the pool with its other objects.
	/// </summary>
	protected override int OnCollect()
	{
		base.OnCollect();
		SetGfxActive(false);
		Deactivate();
		return (int)type;
	}
}
