/*
 * Pickups that change a runner's speed when a CoinCollector touches them. FAST speeds anyone up,
 * while SLOW and SLOW_MAX skip unhittable players and the element's owner. A positive duration
 * despawns the element that many seconds after it was enabled; zero or less keeps it.
 */
using UnityEngine;

public class Element : GameItem {
	[System.Serializable]
	public enum Types { SLOW, SLOW_MAX, FAST }
	public Types type;
	public float duration;
	private float created = 0.0f;

	public override void OnEnable () {
		base.OnEnable ();
		created = Time.realtimeSinceStartup;
		if (type == Types.SLOW_MAX) {
			PlayParticles ();
		}
	}

	public override void Update () {
		if (duration > 0.0f) {
			float now = Time.realtimeSinceStartup;
			// realtimeSinceStartup ignores time scale, so the lifetime runs even when time is
			// scaled or paused.
			if (created + duration < now) {
				Despawn ();
			}
		}
	}

	public override void OnTriggerEnter (Collider triggerCollider) {
	    if (!active) {
			return;
		}
		if (triggerCollider.gameObject.CompareTag ("CoinCollector")) {
	        MainCharacterPowerUpEffects logic = triggerCollider.transform.parent.GetComponent<MainCharacterPowerUpEffects> ();
			switch (type) {
			case Types.FAST:
				PlayParticles ();
				logic.SpeedUp ();
				break;
			case Types.SLOW:
				if (!logic.player.isHittable) {
					return;
				}
				if (owner == logic.player) { //owner can't pick up the slow effect
					return;
				}
				PlayParticles ();
				logic.SpeedDown ();
				break;
			case Types.SLOW_MAX:
				if (!logic.player.isHittable) {
					return;
				}
				if (owner == logic.player) { //owner can't pick up the slow effect
					return;
				}
				logic.SpeedMin ();
				break;
			default:
				Debug.LogWarning (this + " unknown Element triggered by " + logic.player);
				return;
			}
            // Collecting plays the hit sound and particles but leaves the element active, so it
            // keeps reacting to later contacts.
            OnCollect ();
		}
	}
}
