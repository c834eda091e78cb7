/*
 * Gives items activate and hit clip arrays, each passed to Functions.PlayRandom with the
 * director's audio group.
 */
using UnityEngine;

public abstract class MetaItem : MonoBehaviour
{
    public AudioClip[] soundActivate;
    public AudioClip[] soundHit;

    protected void PlaySoundActivate()
    {
        Functions.PlayRandom(ActiveDirector.director.audioGroup, soundActivate);
    }

    protected void PlaySoundHit()
    {
        Functions.PlayRandom(ActiveDirector.director.audioGroup, soundHit);
    }
}
