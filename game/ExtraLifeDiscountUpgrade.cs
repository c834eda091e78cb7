/*
 * Upgrade returning the discount stored in discountsPercentage at the current upgrade level; the
 * array needs an entry for each reachable level.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/Extra Life Discount")]
public class ExtraLifeDiscountUpgrade : Upgrade
{
	public float []discountsPercentage;
	
	public float currentDiscount	{get {return discountsPercentage[currentLevel];}}
	
}
