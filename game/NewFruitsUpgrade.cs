/*
 * Upgrade giving a float array of probabilities per level. Each level is wrapped in Prob because
 * Unity does not serialize nested arrays directly.
 */
using System;
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/New Fruits")]
public class NewFruitsUpgrade : Upgrade
{

	[Serializable]
	public class Prob
	{	
		public float []probability;
	}

	public Prob	[]probabilities;
	
	public float[] GetProbability() {return probabilities[currentLevel].probability;}

}
