/*
 * Holds a per-level price array that Upgrade.price indexes by upgrade level.
 */
using UnityEngine;

public class UpgradePrices : MonoBehaviour
{
	public float[] prices;
}
