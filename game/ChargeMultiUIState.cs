/*
 * Runs a charge meter on a multiplayer panel. Each fire-key press adds a fixed amount of charge,
 * but presses within the power-up manager's cooldown are ignored, and the charge drains every
 * frame without going below zero. The sphere's x and y scale grow with the charge, starting from
 * the width read in Start. GetCharge maps the raw charge through two linear bands between a
 * minimum and a final maximum.
 */
using UnityEngine;

using Extensions;

public class ChargeMultiUIState : UIPanel {
	const bool DEBUG = false;
	public MultiUIManager manager;
	public GameObject sphere;
	
	private static bool AWAKEN = false;
	
	private float           _base_size;
	private float           _charge;
	private float lastClick;
	private float clickCooldown {
		get { return ActiveDirector.director.powerupManager.chargeCooldown; }
	}
	private float started;
	private int clicked;

	void Awake() {
	}
	
	void Start() {
		_base_size = sphere.gameObject.transform.localScale.x;
	}
	
	void OnEnable() {
		_charge = 0;
		lastClick = 0;
	}
	
	void Update() {
		_charge -= ActiveDirector.director.powerupManager.chargeDownPerSec * Time.deltaTime / ActiveDirector.director.powerupManager.chargeTimeScale;
		if (_charge < 0) _charge = 0;
		UpdateSize();
		if (Input.GetKeyDown (manager.playerContainer.player.KeyFire)) DoCharge();
	}
	
	void OnDisable() {
	}
	
	void DoCharge() {
		float now = Time.realtimeSinceStartup;
		// Uses real time, so the cooldown is not affected by the time scale; lastClick resets to 0
		// on enable.
		if(lastClick + clickCooldown > now) {
			return;
		}
		lastClick = now;
		_charge += ActiveDirector.director.powerupManager.chargeUp;
		UpdateSize();
	}
	
	public float GetCharge() {
		if (_charge <= ActiveDirector.director.powerupManager.chargeMin) return ActiveDirector.director.powerupManager.chargeMin;
		// The lerp fraction is the raw charge over chargeMax1from; with a minimum of 1, a
		// first-band maximum of 2, a band end of 10 and a charge of 5, the result is 1.5.
		if (_charge <= ActiveDirector.director.powerupManager.chargeMax1from) return Mathf.Lerp(ActiveDirector.director.powerupManager.chargeMin, ActiveDirector.director.powerupManager.chargeMax1to, _charge / ActiveDirector.director.powerupManager.chargeMax1from);
		if (_charge < ActiveDirector.director.powerupManager.chargeMax2from) return Mathf.Lerp(ActiveDirector.director.powerupManager.chargeMax1to, ActiveDirector.director.powerupManager.chargeMax2to, _charge / ActiveDirector.director.powerupManager.chargeMax2from);
		return ActiveDirector.director.powerupManager.chargeMax2to;
	}
	
	private void UpdateSize() {
		// Size is base times (1 + charge / chargeDownPerSec), so a charge equal to one second of
		// drain doubles the sphere.
		float mult = _base_size + (_base_size * _charge / ActiveDirector.director.powerupManager.chargeDownPerSec);
		Vector3 scale = sphere.gameObject.transform.localScale;
		scale.x = mult;
		scale.y = mult;
		sphere.gameObject.transform.localScale = scale;
	}
}
