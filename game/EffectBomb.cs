/*
 * Turns the effect opposite to the player's forward and moves it one unit that way, behind the
 * player. Its hit trips the player instead of stumping them.
 */
using UnityEngine;

public class EffectBomb : Effect {
    protected override bool HitPlayer()
    {
        if (!player.isHittable)
        {
            return false;
        }
        PlaySoundActivate();
        player.Trip();
        return true;
    }

    protected override void SetPlayer(Player player)
    {
        base.SetPlayer(player);
        transform.forward = -player.tform.forward;
        transform.position += transform.forward;
    }
}
