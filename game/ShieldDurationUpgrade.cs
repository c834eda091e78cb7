/*
 * Upgrade whose shield duration is looked up per level in durations, indexed by the current level.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/Shield Duration")]
public class ShieldDurationUpgrade : Upgrade
{
	public float		[]durations;
	
	public float currentDuration {get {return durations[currentLevel];}}
	
}
