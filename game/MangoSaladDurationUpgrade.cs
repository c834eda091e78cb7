/*
 * Upgrade whose duration comes from durations at the current level; the array needs one entry per
 * reachable level.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/Mango Salad Duration")]
public class MangoSaladDurationUpgrade : Upgrade
{

	public float		[]durations;

	public float currentDuration {get {return durations[currentLevel];}}
}
