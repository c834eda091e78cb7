/*
 * Shared multiplayer coordinator above every player's MultiUIManager. It counts joined and ready
 * players and tracks which characters are taken. It runs the pre-race countdown, starts the run
 * and the timed charge phase that follows, and broadcasts phase messages to all child UIs. Update
 * picks the charge, select or wait logic from the director's current status. countdownStarted
 * encodes the countdown: 0 means not started, a positive value is its start time, and -1 means it
 * is closed for this round.
 */
using UnityEngine;

public class UIMulti : MonoBehaviour {
	public MultiplayerUIState multi_state;

	// COUNTDOWN {{{
	public float COUNTDOWN;
	private float countdownStarted = 0;
	// }}}

	// character states {{{
	private int _joined;
	private int _ready;
	/// <summary>
	/// Last countdown value broadcast; -1 means hidden, and it is compared to avoid rebroadcasting
	/// the same value.
	/// </summary>
	private int _cd;
	/// <summary>
	/// One flag per director character; charTake sets them and reset clears them.
	/// </summary>
	private bool[] _charTaken;
	// }}}

	void Awake() {
		// Sized from the director's character list; reset and the char* methods index it within
		// that length.
		_charTaken = new bool[GameDirector.instance.characters.Length];
	}

	void Start() {
		reset();
	}

	public void reset() {
		countdownStarted = 0;
		_joined = 0;
		_ready = 0;
		// Starting at -1 means the first hidden countdown value (-1) triggers no broadcast.
		_cd = -1;
		ActiveDirector.director.SendMessage( "SetMultiCheat", false, SendMessageOptions.DontRequireReceiver );
		for( int i=0; i < GameDirector.instance.characters.Length; i++ ) {
			_charTaken[i] = false;
		}
	}

	void Update () {
		if( ActiveDirector.director.statusCharge ) {
			UpdateCharge();
		} else if( ActiveDirector.director.statusSelect ) {
			UpdateSelect();
		} else if( ActiveDirector.director.statusWait ) {
			UpdateWait();
		}
	}

	void UpdateWait() {
		// The run starts as soon as no player's select state is locked in a character swap
		// animation.
		bool fin = true;
		foreach( PlayerContainer pc in ActiveDirector.director.playerContainers ) {
			Player player = pc.player;
			if( player.manager.select_locked ) {
				fin = false;
				break;
			}
		}
		if( fin ) Run();
	}
	void UpdateCharge() {
		// Uses real time because StartCharge changes Time.timeScale. For example, a start at 10
		// with chargeTime 3 at real time 12.5 leaves 0.5, which displays as 1.
		float cd = countdownStarted + ActiveDirector.director.powerupManager.chargeTime - Time.realtimeSinceStartup;
		if( cd < 0 ) {
			EndCharge();
		} else {
			UpdateCountdown( cd );
		}
	}

	void UpdateSelect() {
		bool fin = false;
		bool allReady = false;

		float real = Time.realtimeSinceStartup;
		if( Input.GetKeyDown( KeyCode.None ) ) { // debug: skip countdown
			Debug.Log( "Skip countdown" );
			countdownStarted = real - C.COUNTDOWN;
			if( countdownStarted <= 0 ) countdownStarted = +0.1f;
		}
		float cd = 0;
		// cd stays 0 until the countdown has started.
		if( countdownStarted > 0 ) cd = countdownStarted + C.COUNTDOWN - real;

		// Needs a started countdown and at least two joined players; with one player nothing ever
		// finishes here.
		if( countdownStarted > 0 && _joined > 1 ) {
			if( cd < 0 ) {
					// COUNTDOWN has expired, all players ready or not
				fin = true;
			} else if( _ready >= 4 ) {
					// Everyone is ready, must check if the animation was over
				fin = true;
				allReady = true;
				MultiUIManager[] managers = GetComponentsInChildren<MultiUIManager>();
				foreach( MultiUIManager manager in managers ) {
					if( manager.currentState != manager.readyMultiUIState ) {
						fin = false;
						allReady = false;
						break;
					}
				}
			}
			if( fin ) {
				// -1 closes the countdown so later Ready or InsertCoin messages cannot restart it
				// this round.
				countdownStarted = -1;
				ActiveDirector.director.SendMessage( "SetRunning", _joined );

				if( allReady && !ActiveDirector.director.statusMatchEnd ) {
					Run();
				} else { // force some not ready players to start
					// Players still selecting receive ReadyRun, which claims a free character or
					// moves them on to waiting.
					BroadcastMessage("ReadyRun", SendMessageOptions.DontRequireReceiver );
					ActiveDirector.multi.WaitRun();
				}
			}
		}
		UpdateCountdown( cd );
	}

	void UpdateCountdown( float cd ) {
		int cdi;
		// Hidden (-1) when the countdown is closed or fewer than two players have joined or nobody
		// is ready.
		if( countdownStarted < 0 || !_CheckCountdown ) {
			cdi = -1;
		} else {
			// Rounded up and floored at zero, so 2.3 shows 3 and -0.4 shows 0.
			cdi = (int)Mathf.Ceil( cd );
			cdi = Mathf.Max( 0, cdi );
			// for GUI.Ready
			if( cdi == 1 && _cd == 0 ) cdi = 0;
		}
		// Broadcast only on change, so children receive each number once.
		if( cdi != _cd ) {
			_cd = cdi;
			BroadcastMessage( "Countdown", _cd );
		}
	}
	private void DisableCountdown() {
		countdownStarted = 0;
		BroadcastMessage( "CountdownStr", string.Empty );
	}

	// MESSAGES
	private void Ready() {
		// Broadcast by a player's select state after a successful charTake.
		_ready++;
		CheckCountdown();
	}
	private void InsertCoin( MultiState mul ) {
		_joined++;
		CheckCountdown();
	}

	private bool _CheckCountdown {
		get {
			return _ready > 0 && _joined > 1;
		}
	}
	private void CheckCountdown() {
		if( _CheckCountdown ) {
			// CountdownStart ignores this once a start time is set or the countdown is closed.
			CountdownStart( Time.realtimeSinceStartup );
		}
	}
	private void End() {
		_ready = 0;
		ActiveDirector.director.SendMessage( "SetMultiCheat", false );
		BroadcastMessage( "MatchEnded" );
	}
	private void StartCharge() {
		countdownStarted = Time.realtimeSinceStartup;
		Time.timeScale = ActiveDirector.director.powerupManager.chargeTimeScale;
		BroadcastMessage( "ChargeStart" );
	}

	// EXTERNAL INTERFACE:
	public bool EnterWait() {
		// Only counts while the director is in its end status; otherwise the call is refused with
		// false.
		if( ! ActiveDirector.director.statusEnd ) return false;
		// Counts one more ready player. For example, with 3 joined, the third call reaches 3 and
		// returns true.
		if( (_ready += 1) >= _joined ) {
			if( ActiveDirector.director.statusMatchEnd ) {
				ActiveDirector.multi.MatchBack();
			} else { // back to running
				Run();
			}
			return true;
		} else {
			return false;
		}
	}

	public bool charIsAvailable( int idx ) {
		return !_charTaken[idx];
	}
	/// <summary>
	/// Succeeds only for a free index and marks it taken, so a second claim on the same index
	/// returns false.
	/// </summary>
	public bool charTake( int idx ) {
		if( _charTaken[idx] ) {
			return false;
		} else {
			_charTaken[idx] = true;
		}
		return true;
	}

	// Called by SelectMultiUIState, search for the next free character idx
	public int charAny( int idx ) {
		// Claims idx or the first free index after it, wrapping to 0 past the end. If every index
		// is taken, it throws.
		int m = idx;
		do {
			if( charTake( m ) ) return m;
			if( ++m >= GameDirector.instance.characters.Length ) m = 0;
		} while( m != idx );
		throw new System.IndexOutOfRangeException("No characters available (shouldn't happen)");
	}

	private void CountdownStart( float time ) { // called when a request of countdown is done
		// A closed countdown is never restarted, and an already-running one keeps its first start
		// time.
		if( countdownStarted < 0 ) return;
		if( countdownStarted == 0 ) countdownStarted = time;
	}

	private void EndCharge() {
		DisableCountdown();
		// Restores normal speed after the charge phase's scaled time.
		Time.timeScale = 1f;
		ActiveDirector.multi.EndCharge();
		BroadcastMessage( "ChargeEnd" );
	}

	private void Run() {
		// DisableCountdown resets countdownStarted to 0, and StartCharge then reuses it as the
		// charge start time. Swapping these calls would wipe the charge timer.
		DisableCountdown();
		ActiveDirector.director.stopSpawning = false;
		ActiveDirector.multi.StartRunning();
		BroadcastMessage( "FinallyRun" );
		StartCharge();
	}

}
