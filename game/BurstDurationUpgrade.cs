/*
 * Upgrade whose burst duration is looked up per level in durations, indexed by the current level.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/Burst Duration")]
public class BurstDurationUpgrade : Upgrade
{
	public float		[]durations;
	
	public float currentDuration {get {return durations[currentLevel];}}
	
}
