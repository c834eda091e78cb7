/*
 * Upgrade whose distance bonus is looked up per level in distanceBonus, indexed by the current
 * level.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/Super Rolling")]
public class SuperRollingUpgrade : Upgrade
{
	public float		[]distanceBonus;
	
	public float currentBonus {get {return distanceBonus[currentLevel];}}

}
