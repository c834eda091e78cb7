using UnityEngine;

/// <summary>
/// Sprint at the start of a run; the super rolling upgrade lengthens it and the rolling start
/// discount upgrade lowers its price.
/// </summary>
public class RollingStartBonus : Bonus
{
	public float distance;
	public float speedMultiplier = 1f;

	public float currentDistance {
		get {
			SuperRollingUpgrade u = GameData.instance.upgrades[(int)Upgrade.Types.SuperRolling] as SuperRollingUpgrade;
			return distance + u.currentBonus;
		}
	}

	public override float price {
		get {
			RollingStartDiscountUpgrade u = GameData.instance.upgrades[(int)Upgrade.Types.RollingStartDiscount] as RollingStartDiscountUpgrade;
			return DiscountedPrice(u.currentDiscountPercentage);
		}
	}
}
