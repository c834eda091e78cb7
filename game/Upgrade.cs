/*
 * Abstract base for leveled upgrades, exposed to the shop through ShopItem. A single integer level
 * drives everything: subclasses index their per-level arrays with it, price reads the matching
 * entry in UpgradePrices, and owned is another name for the same level. Buying is allowed until
 * the level reaches maxLevel. The store fields all return empty strings.
 */
using UnityEngine;

public abstract class Upgrade : MonoBehaviour, ShopItem
{


	public enum Types {
		NewFruits,
		ShieldDuration,
		BananaSplitDuration,
		MagnetDuration,
		BurstDuration,
		SuperRolling,
		PowerUpsProbability,
		ExtraLifeDiscount,
		RollingStartDiscount,
		FruitsDistances,
	}
		



	
	public string		nameID;
	public string		descriptionID;
	public string 		iconNameID;
	public UpgradePrices prices;
	
	/// <summary>
	/// Backs both currentLevel and owned, with no clamping; setting either changes the other.
	/// </summary>
	int					_currentLevel;
	public int 			maxLevel;
	
	//
	// ShopItem
	//
	public float price 			{get {return prices.prices[currentLevel];}}
	public string itemName 		{get {return nameID;}}
	public string description 	{get {return descriptionID;}}
	public string iconName 		{get {return iconNameID;}}
	/// <summary>
	/// At maxLevel or above, the shop cannot buy, e.g. level 3 with maxLevel 3 returns false.
	/// </summary>
	public bool canBuy 			{get {if (currentLevel >= maxLevel) return false; else return true;}}
	public int currentLevel 	{get {return _currentLevel;} set {_currentLevel = value;}}
	public int owned 			{get {return _currentLevel;} set {_currentLevel = value;}}
	public int maxOwnable 		{get {return maxLevel;}}
	public string storeLocalId 	{get {return string.Empty;}}
	public string storePlatformId 	{get {return string.Empty;}}
	public string storePrice {get {return string.Empty;}}
	public string storeCurrency {get {return string.Empty;}}


}
