using UnityEngine;

/// <summary>
/// Doubles the mangos for a while; the mango salad duration upgrade adds to the base duration, as
/// the power-up upgrades do.
/// </summary>
public class MangoSaladBonus : Bonus
{
	public float baseDuration;

	public float currentDuration {
		get {
			MangoSaladDurationUpgrade u = GameData.instance.upgrades[(int)Upgrade.Types.BananaSplitDuration] as MangoSaladDurationUpgrade;
			return baseDuration + u.currentDuration;
		}
	}
}
