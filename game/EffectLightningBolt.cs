/*
 * Strikes the effect's player, stumping them unless shielded, and drops every other hittable
 * player within radius of them to minimum speed. Nothing happens unless that player is alive and
 * running.
 */
using UnityEngine;

public class EffectLightningBolt : Effect
{
    public float radius;

	protected override bool HitPlayer()
    {
        if (!player.isAliveAndRunning)
        {
            return false;
        }
        PlaySoundActivate();
        if(!player.mainCharacterController.shielded)
        {
            player.Stump();
        }
        foreach(PlayerContainer pc in ActiveDirector.director.playerContainers)
        {
            Player p = pc.player;
            if(p == player)
            {
                continue;
            }
		    if(!p.isHittable)
            {
			    continue;
            }
            // Distance is measured between character controller positions, and a player exactly at
            // radius is still hit.
            float distance = Vector3.Distance(player.mainCharacterController.transform.position, p.mainCharacterController.transform.position);
            if(distance <= radius)
            {
                p.mcpe.SpeedMin();
            }
		}
        return true;
    }
}
