/*
 * Upgrade whose power-up probability is read from probabilities at the current upgrade level.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/PowerUps Probability")]
public class PowerUpsProbabilityUpgrade : Upgrade
{

	public float[] probabilities;

	public float currentProbability {get {return probabilities[currentLevel];}}

}
