/*
 * Holds one player's UI state machine and wires that player and their HUDs back to it. Exactly one
 * state is current at a time, and switching it plays the old state's close animation and the new
 * one's open animation. It also exposes derived flags for the shared UIMulti coordinator: whether
 * the player has joined, and whether a character swap is still animating. It also routes log text
 * to an on-screen label.
 */
using UnityEngine;

public class MultiUIManager : MonoBehaviour {
	public UIMulti master;
	public PlayerContainer playerContainer;
	public MultiHUD[] HUDs;

	// multiUIStates {{{
	public MenuMultiUIState   menuMultiUIState;
	public InsertcoinMultiUIState  insertcoinMultiUIState;
	public SelectMultiUIState selectMultiUIState;
	public ReadyMultiUIState  readyMultiUIState;
	public RunningMultiUIState  runningMultiUIState;
	public WaitMultiUIState  waitMultiUIState;
	public RankingsMultiUIState  rankingsMultiUIState;
	public NothingMultiUIState nothingMultiUIState;
	public DiedMultiUIState diedMultiUIState;
	public EndRunMultiUIState endRunMultiUIState;
	// }}}

	public UIState startingState;
	public UILabel debugLabel;
	/// <summary>
	/// Backing field for currentState; null only before the first assignment, which reset() makes
	/// from Start.
	/// </summary>
	UIState _currentState;

	public bool showDebug = false;

	public UIState currentState {
		get {
			return _currentState;
		}
		// The old state is closed before the new one is activated and opened. The setter
		// dereferences value, so assigning null throws.
		set {
			if( _currentState != null ) _currentState.PlayCloseAnimation();
			_currentState = value;
			_currentState.gameObject.SetActive( true );
			_currentState.PlayOpenAnimation();
		}
	}
	public bool joinedGame {
		get {
			// Only the menu, insert-coin and nothing states count as not joined; every other
			// state, including died and end-run, counts as joined.
			return _currentState != menuMultiUIState && _currentState != insertcoinMultiUIState && _currentState != nothingMultiUIState;
		}
	}

	void Awake() {
		// Gives the player and every HUD a back-reference so their messages and queries reach this
		// manager; this runs in Awake, before any Start calls reset().
		playerContainer.player.manager = this;
		foreach(MultiHUD hud in HUDs) {
			hud.gameObject.SetActive( true );
			hud.manager = this;
		}
	}
	void Start() {
		reset();
	}
	void Update() {
		// Backspace wipes the accumulated debug text built up by Log, Warn and Err.
		if(Input.GetKeyDown(KeyCode.Backspace)) {
			debugLabel.text = string.Empty;
		}
	}

	public void reset() {
		// Returns to the configured starting state and also resets the shared UIMulti, clearing
		// its join, ready and character-taken counters.
		currentState = startingState;
		master.reset();
	}

	public void UpdateGUIRotations() {
		// Does nothing until the player has a character controller, since the director computes
		// the angle from that container.
		if( playerContainer == null || playerContainer.player == null || playerContainer.player.mainCharacterController == null ) return;
		int angle = ActiveDirector.instance.getRotation( playerContainer );
		BroadcastMessage( "UpdateRotation", angle );
	}

	public void Log( string message ) {
		Debug.Log( this + ": " + message );
		// Text goes to the on-screen label only when showDebug is set; the console always receives
		// it.
		if( showDebug ) debugLabel.text += message + "\n";
	}
	public void Warn( string message ) {
		Debug.LogWarning( this + ": " + message );
		// Wrapped in an NGUI colour tag and closing [-] so warnings stand out in the label.
		if( showDebug ) debugLabel.text += "[FFA500]"+message+"[-]\n";
	}
	public void Err( string message ) {
		Debug.LogError( this + ": " + message );
		if( showDebug ) debugLabel.text += "[FF2222]"+message+"[-]\n";
	}

	public bool select_locked {
		get {
			// UIMulti.UpdateWait polls this, and a run cannot start while any player's select
			// state is locked mid-swap.
			if( _currentState != selectMultiUIState ) return false;
			return ((SelectMultiUIState)_currentState).is_locked;
		}
	}
}
