/*
 * Fires its effect when collected instead of being stored, so Use is not expected to run.
 */
using UnityEngine;

public class PackBomb : PackContent {
	public override bool Use (Player player) {
		throw new UnityException("You aren't supposed to collect and use PackBomb");
	}
	
	public override bool OnCollect (Player player) {
		return FireEffect(player);
	}
}
