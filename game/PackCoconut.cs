/*
 * Fires spawns as a bullet at the previous player. If there is none, the pack is discarded.
 */
using UnityEngine;

public class PackCoconut : PackContent {
	public override bool Use (Player player) {
		if (player.playerPrev == null) {
			player.DiscardPack ();
			return true;
		}
		ActiveDirector.director.world.InstantiateBullet ((Bullet)this.spawns, player, player.playerPrev);
		return true;
	}
}
