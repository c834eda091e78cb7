/*
 * Character selection for one player. Left and right keys step through the director's character
 * list. Each step plays an out animation, swaps the model and plays an in animation, and the state
 * stays locked until both finish. Fire claims the character in the shared UIMulti and moves to
 * ready, and a forced start takes the next free character instead.
 */
using UnityEngine;

public class SelectMultiUIState : MultiState {
	public override bool joined {
		get {
			return true;
		}
	}
	public Animation internalPanel;
	public FooSimpleImageButton selectChar;
	public UILabel charName;
	int _previousCharacterIndex;
	/// <summary>
	/// Replaced in Awake by the index saved for this player.
	/// </summary>
	int _currentCharacterIndex = 1;
	bool _locked = false;
	public bool is_locked {
		get {
			return _locked;
		}
	}

	public void Awake() {
		// Restores the last character this player used, indexed by player idx.
		_currentCharacterIndex = GameData.instance.multiCharacterIndex[ manager.playerContainer.player.idx ];
	}

	public void OnEnable() {
		internalPanel.gameObject.SetActive(true);
		charName.text = manager.playerContainer.player.name;
	}

	public void OnDisable() {
		// Saves the chosen characters on leaving the state, but only if GameData still exists.
		if( GameData.ThereIsAnActiveInstance() ) GameData.instance.SaveCharacters();
		internalPanel.gameObject.SetActive(false);
	}

	public override void PlayOpenAnimation() {
		base.PlayOpenAnimation();
		// Moves the inner panel far up before playing the OpenFromBottom animation on it.
		internalPanel.transform.Translate( 0, 100000, 0 );
		PlayAnimation (internalPanel, "OpenFromBottom", "InternalOpenAnimationEnded");
	}
	public override void PlayCloseAnimation() {
		base.PlayCloseAnimation();
		PlayAnimation (internalPanel, "CloseToBottom", "InternalCloseAnimationEnded");
	}
	public void SelectChar() {
		// Ignores input while another state is current, for example once ready has already been
		// reached.
		if( manager.currentState != this ) return;
		// charTake fails if another player already holds this index. In that case nothing changes
		// and the player may pick again.
		if( manager.master.charTake( _currentCharacterIndex ) ) {
			manager.currentState = manager.readyMultiUIState;
			// Sent to the shared UIMulti, whose Ready handler counts ready players and may start
			// the countdown.
			manager.master.BroadcastMessage("Ready");
		} else {
			// character taken...
		}
	}
	public void ReadyRun() {
		int old_id = _currentCharacterIndex;
		// charAny claims the current index if it is free, or else the next free one, wrapping
		// around. For example, with 4 characters, current 2 and indices 2 and 3 taken, it claims
		// 0.
		int new_id = manager.master.charAny( _currentCharacterIndex );
		// if the loop got back here and new_id is equal to the old one, it's enough to start
		if( old_id != new_id ) {
			// A different index means the current character was already held, so the model is
			// swapped and the state stays here locked until the animations finish.
			selectCharacter( new_id );
		} else {
			manager.currentState = manager.waitMultiUIState;
		}
	}
	public void Update() {
		if( manager.master.charIsAvailable( _currentCharacterIndex ) ) {
			// The select button reflects, every frame, whether the shown character is still free.
			selectChar.enable();
		} else {
			selectChar.disable();
		}
		if( Input.GetKeyDown( manager.playerContainer.player.KeyFire ) ) {
			SelectChar();
		}
		if( Input.GetKeyDown( manager.playerContainer.player.KeyLeft ) ) {
			PrevButtonPressed( null );
		}
		if( Input.GetKeyDown( manager.playerContainer.player.KeyRight ) ) {
			NextButtonPressed( null );
		}
	}

	private void selectCharacter( int new_id ) {
		// Anim out
		Player player = manager.playerContainer.player;
		// The lock holds from here until OnInAnimEnded. It blocks further stepping, and through
		// select_locked it delays UIMulti's run start.
		_locked = true;
		player.mainCharacterController.GoToSelectionOut( new System.Action( OnOutAnimEnded ) );

		// The previous index is recorded so OnOutAnimEnded can tell whether the model really needs
		// replacing.
		_previousCharacterIndex = _currentCharacterIndex;
		_currentCharacterIndex = new_id;
		// Persisted per player so Awake restores it next time.
		GameData.instance.multiCharacterIndex[ player.idx ] = _currentCharacterIndex;
		CharacterInfos ci = GameDirector.instance.characters[_currentCharacterIndex].GetComponent<CharacterInfos>();
		this.charName.text = Localization.instance.Get(ci.nameID);
	}

	/// <summary>
	/// Moves within the character list bounds and does nothing at either end, while a swap is
	/// animating or once the director has left selection.
	/// </summary>
	private void XButtonPressed(GameObject btn, int amount){
		// Locked while a swap animates; otherwise a second step would start before the model is
		// replaced.
		if( _locked ) return;
		// Stepping past either end is refused. For example, with 3 characters at index 2, a +1
		// step gives 3, which is greater than 2, so nothing happens.
		if(_currentCharacterIndex+amount > GameDirector.instance.characters.Length-1){
			return;
		} else if(_currentCharacterIndex+amount < 0){
			return;
		}

		// Once the director has left the selection phase, late presses are logged and dropped.
		if (!ActiveDirector.director.statusSelect) {
			Debug.Log (this + ": button pressed too late");
			return;
		}

		this.selectCharacter( _currentCharacterIndex + amount );
	}

	public void NextButtonPressed(GameObject btn){
		XButtonPressed(btn,+1);
	}

	public void PrevButtonPressed(GameObject btn){
		XButtonPressed(btn,-1);
	}

	private void OnOutAnimEnded(){
		Player player = manager.playerContainer.player;
		if( _previousCharacterIndex != _currentCharacterIndex ) {
			// Runs after the out animation: the old model is destroyed and replaced before the in
			// animation plays.
			Destroy( player.mainCharacter );
			player.ChangeCharacter( _currentCharacterIndex );
			player.ResetCharacter();
			// The director is told to refresh its character list after the model change.
			ActiveDirector.director.SendMessage ("RefreshCharacters");
		}

		player.mainCharacterController.GoToSelectionIn( new System.Action( OnInAnimEnded ) );
	}
	private void OnInAnimEnded(){
		// Unlocks stepping and clears select_locked, letting UIMulti start the run.
		this._locked = false;
	}
}
