using UnityEngine;

/// <summary>
/// Revives the runner once in a run; its price is lowered by the extra life discount upgrade.
/// </summary>
public class ExtraLifeBonus : Bonus
{
	public override float price {
		get {
			ExtraLifeDiscountUpgrade u = GameData.instance.upgrades[(int)Upgrade.Types.ExtraLifeDiscount] as ExtraLifeDiscountUpgrade;
			return DiscountedPrice(u.currentDiscount);
		}
	}
}
