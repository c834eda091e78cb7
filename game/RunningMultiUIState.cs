/*
 * In-race UI for one player. It starts the player running and reacts to the run's events. Each
 * frame it shows either the collected power, a discarded power, a collect cooldown icon, or
 * nothing. The fire key uses the pack, and a death moves the UI to the died state.
 */
using UnityEngine;

public class RunningMultiUIState : MultiState {
	public override bool joined {
		get {
			return true;
		}
	}
	public PowerPanel powerPanel;
	public ChargeMultiUIState chargePanel;
	/// <summary>
	/// Reset on every enable; Died() switches state only while it is false.
	/// </summary>
	bool _dying_lock = false;
	bool isAlive {
		get {
			return manager.playerContainer.player.mainCharacterController.isAlive;
		}
	}

	void OnEnable() {
		manager.playerContainer.player.StartRunningMulti();
		// Cleared here so a fresh run can always reach the died state.
		_dying_lock = false;
		powerPanel.gameObject.SetActive(false);
	}
	void OnDisable() {
		powerPanel.gameObject.SetActive(false);
	}
	void Update() {
		HUDRunUpdate();

		Player player = manager.playerContainer.player;
		// Once a power is collected, the panel is left exactly as GotPower set it. The branches
		// below only run while the player holds nothing.
		if( !player.collectedPower ) {
			if( player.discardedPower ) {
				// A discarded power shows its own sprite pair with the extra layer on and no
				// label.
				assignImageNames( powerPanel.image, player.discardedPower.image_name+"_up", player.discardedPower.image_name+"_down", true );
				powerPanel.powerLabel.text = string.Empty;
				powerPanel.gameObject.SetActive( true );
			} else {
				bool inCooldown = player.PackCollectCooldown();
				if( inCooldown ) {
					// When nothing is held or discarded, a basket icon appears only during the
					// collect cooldown; otherwise the panel is hidden.
					assignImageNames( powerPanel.image, "button_power_basket_up", "button_power_basket_down", true );
					powerPanel.powerLabel.text = string.Empty;
					powerPanel.gameObject.SetActive( true );
				} else {
					powerPanel.gameObject.SetActive( false );
				}
			}
		}

		if( Input.GetKeyDown( manager.playerContainer.player.KeyFire ) ) {
			PowerButtonPressed();
		}
	}

	public override string ToString() {
		return base.ToString() + "(" + manager.playerContainer.player + ")";
	}

	private void ChargeStart() {
		chargePanel.gameObject.SetActive(true);
	}

	private void ChargeEnd() {
		chargePanel.gameObject.SetActive(false);
	}

	void PowerButtonPressed() {
		// The panel is hidden only when UsePack reports success, so a failed use leaves the button
		// visible.
		if( manager.playerContainer.player.UsePack() ) {
			powerPanel.gameObject.SetActive(false);
		}
	}

	void GotPower( PackContent content ) {
		// The sprite pair is derived from the content's image name, e.g. "x" becomes "x_up" and
		// "x_down", and the extra layer is turned off.
		assignImageNames( powerPanel.image, content.image_name+"_up", content.image_name+"_down" );
		powerPanel.powerLabel.text = content.text;
		powerPanel.gameObject.SetActive( true );
	}

	void Died() {
		if( !_dying_lock ) {
			manager.currentState = manager.diedMultiUIState;
		}
	}

	void assignImageNames( UIImageButton image, string nameUp, string nameDown, bool layerX = false ){
		UISprite target = image.target;
		// The normal and hover sprites both use the up image so hovering causes no visual change.
		// The displayed target sprite is set directly so the change shows at once.
		target.spriteName = image.normalSprite = image.hoverSprite = nameUp;
		image.pressedSprite = nameDown;
		powerPanel.layerX.gameObject.SetActive(layerX);
	}

}
