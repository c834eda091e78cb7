using UnityEngine;

/// <summary>
/// The coconut a racer fires at the racer ahead (target; the shooter is the owner). It flies
/// after the target and stumps it when it gets there, unless the target cannot be hit then
/// (shielded, down, not running); a target that stops running before that is not chased.
/// </summary>
public class Bullet : GameItem
{
	public float speed = 60f;
	/// <summary>
	/// Height above the target's feet that the coconut flies at.
	/// </summary>
	public float aimHeight = 1f;

	[HideInInspector]
	public Player target;

	public override void Update()
	{
		base.Update();
		if (!active)
		{
			return;
		}
		if (target == null || target.mainCharacter == null || !target.isAliveAndRunning)
		{
			Despawn();
			return;
		}
		Vector3 aim = target.tform.position + Vector3.up * aimHeight;
		transform.position = Vector3.MoveTowards(transform.position, aim, speed * Time.deltaTime);
		if (transform.position == aim)
		{
			Hit();
		}
	}

	public override void OnTriggerEnter(Collider triggerCollider)
	{
		if (!active || target == null || !triggerCollider.gameObject.CompareTag("CoinCollector"))
		{
			return;
		}
		if (triggerCollider.transform.parent.GetComponent<MainCharacterPowerUpEffects>().player == target)
		{
			Hit();
		}
	}

	private void Hit()
	{
		if (target.isHittable)
		{
			target.Stump();
		}
		OnCollect();
		Despawn();
	}
}
