/*
 * Using it triggers the player's burst and always succeeds.
 */
using UnityEngine;

public class PackBoost : PackContent {
	public override bool Use (Player player) {
		player.mcpe.ActivateBurst (true);
		return true;
	}
}
