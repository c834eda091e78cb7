/*
 * Singleton that drives the UI screen flow: assigning currentState plays the current screen's
 * close animation, and the requested screen opens when that ends. The animations report back
 * through OnCloseAnimationEnded and OnOpenAnimationEnded. _direction records the phase, so a
 * request made during an opening is held in _nextStateAfterOpening and replayed when the opening
 * ends. A back state can be stored and resumed later, and the static log helpers also write to an
 * on-screen label when showDebug is set.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {
	
	
	/*	INSTANCE	*/
	static UIManager _instance = null;
	
	public static UIManager instance{
		// Searches the scene when Awake has not yet stored the instance. If none exists it logs an
		// error and still returns null.
		get{
			if( _instance == null ){
				_instance = FindObjectOfType( typeof(UIManager) ) as UIManager;
			}
			if( _instance == null ){
				Debug.LogError( "Could not locate an UIManager object" );
			}
			return _instance;
		}
	}
	public static bool ThereIsAnActiveInstance(){
		// Checks only the cached field, so this is false until Awake runs or the instance getter
		// finds one.
		return ( _instance != null && _instance.gameObject != null );
	}		
	
	/* STATE DIRECTION */
	enum StateDirection{
		Opening,
		Closing,
		None
	}
	
	/* UI STATES */
	public SwipeDetector guiSwipeDetector;
	public AchievementsUIState achievementsUIState;
	public CashUIState cashUIState;
	public CharacterSelectionUIState characterSelectionUIState;
	public InGameOptionsUIState inGameOptionsUIState;
	public InGameUIState inGameUIState;
	public MainMenuUIState mainMenuUIState;
	public SingleMenuUIState singleMenuUIState;
	public OptionsUIState optionsUIState;
	public PauseUIState pauseUIState;
	public PostGameUIState postGameUIState;
	public PreGameUIState preGameUIState;
	public CreditsUIState creditsUIState;
	public MultiplayerUIState multiplayerUIState;
	public ResumeGameCountdownUIState resumeGameCountdownUIState;
	public ReviveUIState reviveUIState;
	public ShopUIState shopUIState;
	public SocialUIState socialUIState;
	public StatsUIState statsUIState;
	public MultiHelpPanel multiHelpUIState;
	public ConfirmUI confirmUI;
	public MessageUI messageUI;
	public FruitWidget fruitWidget;
	public TutorialUI tutorialUI;
	public UIPanel multiplayerRopes;
	
	public GameOverCountdownUIState gameOverCountdownUIState;	
	
	public UIState startingState;
	
	public UILabel debugText;
	
	private UIState _currentState;
	private UIState _nextState;
	private UIState _nextStateAfterOpening;
	private UIState _backState;
	private StateDirection _direction;

	public bool showDebug = false;
	
	/* FUNCTIONS */
	public UIState currentState{
		get{
			return _currentState;
		}
		set{
			// While idle or closing, a new request replaces _nextState. During an opening, only
			// the latest request is kept.
			switch( _direction ){
			case StateDirection.Closing:
			case StateDirection.None:
			    // Ignores a repeat request for the screen already pending and, with none pending, a
			    // request for the current one.
			    if( _nextState != value && ( _nextState != null || value != _currentState ) ){
					value.uiManager = gameObject;
					_nextState = value;
					if( _currentState ){
						_currentState.PlayCloseAnimation();
					}else{
						// With no current screen there is nothing to close, so the next screen
						// opens at once.
						ActivateNextGameState();
					}
				}
				break;
			case StateDirection.Opening:
				_nextStateAfterOpening = value;
				break;
			}
			
		}
	}
	
	
	/*
	 *DEBUG STUFF
	 * 
	 */

	public static void Log(string text){
		Debug.Log(text);
		if(instance.showDebug){
			instance.debugText.text += text+"\n";
		}
	}
	
	public static void Warn(string text){
		Debug.LogWarning(text);
		if(instance.showDebug){
			// The NGUI colour markup tints the line, and "[-]" ends the tint.
			instance.debugText.text += "[FFA500]" + text + "[-]\n";
		}
	}
	
	public static void Err(string text){
		Debug.LogError(text);
		if(instance.showDebug){
			instance.debugText.text += "[FF2222]" + text + "[-]\n";
		}
	}
	
	public static void SetLog( string text ){
		instance.debugText.text = text + "\n";
	}
	
	
	public void discardBackState(){
		_backState = null;
	}
	
	/*
	 * Tries to resume the back state
	 */
	public void resumeBackState(){
		//Invalid case
		if( _backState == null ){
			return;
		}
		
		// Goes through the setter, so the back screen is animated in like any other request, or
		// held back if an opening is running.
		currentState = _backState;
		_backState = null;
	}
	
	/*
	 * Sets a state to be the back state
	 * Returns the previous back state.
	 */
	public UIState setBackState( UIState state ){
		// A null or unchanged argument keeps the stored back state and returns it.
		if(state == null)
			return _backState;
		
		if(state == _backState)
			return _backState;
		
		UIState prevBackState = _backState;
		_backState = state;
		return prevBackState;
	}

	public void OnOpenAnimationEnded(){
		// Both fields are cleared first so that the held request passes the setter's checks. For
		// example, if B and then C are requested while A opens, only C is replayed afterwards.
		_nextState = null;
		_direction = StateDirection.None;
		if( _nextStateAfterOpening!=null ){
			if(currentState != _nextStateAfterOpening){			
				currentState = _nextStateAfterOpening;
			}
			_nextStateAfterOpening = null;
		}		
	}
	
	public void OnCloseAnimationEnded(){
		// The old screen is deactivated before the next one opens. If no next state is set, the
		// direction returns to None.
		_currentState.gameObject.SetActive( false );
		ActivateNextGameState();
	}
	
	private void ActivateNextGameState(){
		if( _nextState != null ){
			_direction = StateDirection.Opening;
			_currentState = _nextState;
			_currentState.gameObject.SetActive( true );
			_currentState.PlayOpenAnimation();
		}else{
			_direction = StateDirection.None;
		}
	}
	
	void Awake(){
		_instance = this;
		guiSwipeDetector.minX = 0;
		guiSwipeDetector.maxX = Screen.width;
		guiSwipeDetector.minY = 0;
		guiSwipeDetector.maxY = Screen.height;
	}
	
	// Use this for initialization
	void Start () {
		_direction = StateDirection.None;
		// startingState must be assigned, and it opens without any close animation.
		_nextState = startingState;
		_nextState.uiManager = gameObject;
		ActivateNextGameState();
	}
	
	// Update is called once per frame
	void Update () {
		if( Input.GetKeyDown( KeyCode.Backspace ) ){
			debugText.text = string.Empty;
		}
	}
}
