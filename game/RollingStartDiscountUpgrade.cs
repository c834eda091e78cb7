/*
 * Upgrade returning the discount in discountsPercentage for the current level; one entry is needed
 * per reachable level.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/Rolling Start Discount")]
public class RollingStartDiscountUpgrade : Upgrade
{
	public float []discountsPercentage;
	
	public float currentDiscountPercentage	{get {return discountsPercentage[currentLevel];}}
}
