/*
 * Base for timed effects attached to a player. Update counts both timers down every frame: the hit
 * is applied when timer_die runs out, and the object is destroyed when timer_destroy does.
 * SetPlayer binds the player and is reached through SendMessage from PackContent.FireEffect.
 */
using UnityEngine;

public abstract class Effect : MetaItem
{
    public float timer_die;
    public float timer_destroy;

    protected Player player;
    protected bool used;

    void Update()
    {
        timer_die -= Time.deltaTime;
        timer_destroy -= Time.deltaTime;

        if(timer_die <= 0)
        {
            Use();
        }

        if(timer_destroy <= 0)
        {
            OnAnimationEnded();
        }
    }

    protected virtual void SetPlayer(Player player)
    {
        this.player = player;
        transform.parent = player.tform;
        player.mcpe.SpeedMin();
    }

    protected virtual bool HitPlayer()
    {
        if (!player.isHittable)
        {
            return false;
        }
        player.Stump();
        return true;
    }

    private void Use()
    {
        if (used)
        {
            return;
        }
        // Update keeps calling Use once timer_die is past zero, so this flag makes the hit happen
        // only once.
        used = true;
        transform.parent = null;
        HitPlayer();
    }

    private void OnAnimationEnded()
    {
        Destroy(this.gameObject);
    }
}
