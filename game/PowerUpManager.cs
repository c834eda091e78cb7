/*
 * Inspector-set tuning values with no methods of their own. The comments group them into
 * single-player durations, speed steps, charge values and pack cooldown, and one multiplayer
 * lane-change modifier. Nothing here checks the values against each other, so pairs such as
 * speedMin and speedMax are kept consistent only by whoever edits them.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/PowerUp Manager")]
public class PowerUpManager : MonoBehaviour {

	public float magniteAttractionMultiplier;
	//
	// single parameters 
	//

	public float shieldBaseDuration;
	public float shieldMultiplayerDuration;
	public float doubleCoinsBaseDuration;
	public float burstBaseDuration;
	public float magnetBaseDuration;
	
	public float speedMin;
	public float speedMax;
	public float speedFinish;

	public float speedUp;
	public float speedUpStepAmount;
	public float speedUpStepDuration;
	public float speedUpStepMin;
	public float speedDown;
	public float speedDownStepAmount;
	public float speedDownStepDuration;
	public float speedDownStepMin;
	
	public float chargeUp;
	public float chargeDownPerSec;
	public float chargeTime;
	public float chargeTimeScale;
	public float chargeCooldown;
	
	public float chargeMin;
	public float chargeMax1from;
	public float chargeMax1to;
	public float chargeMax2from;
	public float chargeMax2to;
	
	public float packCollectCooldown;

	// 
	//  multi param
	//

	public float multiAutoChangeLaneModifier;
}
