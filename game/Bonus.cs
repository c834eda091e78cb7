using UnityEngine;

/// <summary>
/// Base for the bonuses sold in stock: owned counts what the player holds, up to maxPermitted.
/// GameData.bonuses holds one of each at its Types index.
/// </summary>
public abstract class Bonus : MonoBehaviour, ShopItem
{
	/// <summary>
	/// Index in GameData.bonuses; the code uses two spellings for some of them.
	/// </summary>
	public enum Types {
		ROLLING_START = 0,
		EXTRA_LIFE = 1,
		MANGO_SALAD = 2,
		SLOW_MOTION = 3,
		RollingStart = ROLLING_START,
		ExtraLife = EXTRA_LIFE,
	}

	public string		nameID;
	public string		descriptionID;
	public string		iconNameID;
	public float		basePrice;
	public int			maxPermitted;

	int					_owned;

	/// <summary>
	/// basePrice lowered by a percentage (0 to 100), rounded to whole coins.
	/// </summary>
	protected float DiscountedPrice(float discountPercentage)
	{
		return Mathf.Round(basePrice * (100f - discountPercentage) / 100f);
	}

	//
	// ShopItem
	//
	public virtual float price	{get {return basePrice;}}
	public string itemName		{get {return nameID;}}
	public string description	{get {return descriptionID;}}
	public string iconName		{get {return iconNameID;}}
	public bool canBuy			{get {return _owned < maxPermitted;}}
	public int owned			{get {return _owned;} set {_owned = value;}}
	public int maxOwnable		{get {return maxPermitted;}}
	/// <summary>
	/// Bonuses are bought with game coins, so the store fields are empty.
	/// </summary>
	public string storeLocalId		{get {return string.Empty;}}
	public string storePlatformId	{get {return string.Empty;}}
	public string storePrice		{get {return string.Empty;}}
	public string storeCurrency		{get {return string.Empty;}}
}
