/*
 * Upgrade giving a float array of distances per level. Each level is wrapped in Dist because Unity
 * does not serialize nested arrays directly.
 */
using System;
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/Fruits Distances Upgrade")]
public class FruitsDistancesUpgrade : Upgrade {
	
	[Serializable]
	public class Dist
	{	
		public float []distance;
	}

	public Dist	[]probabilities;

	public float[] GetDistances() {return probabilities[currentLevel].distance;}

}
