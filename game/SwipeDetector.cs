/*
 * Turns native touches into one swipe direction per frame. Each frame it reads the active touches
 * from TouchInputFromDLL and ignores touches outside the configured rectangle or over UI
 * colliders. It tracks each finger's start in a per-finger record and flags a swipe when a touch
 * travels far enough from its start, or when the movement within one frame is large enough.
 * Swiped() compares against the direction set in the most recent Update.
 */
using System.Collections.Generic;
using UnityEngine;


[ AddComponentMenu("Norreno Studios/Actors/Swipe Detector")]
public class SwipeDetector : MonoBehaviour {
    public LayerMask _uiLayers;
    public Camera uiCamera;
    /// <summary>
    /// Threshold in inches; it is multiplied by the screen dpi to get pixels. For example, 0.5 at
    /// 82 dpi gives 41 pixels.
    /// </summary>
    public float swipeLength;
    public float minX;
    public float maxX;
    public float minY;
    public float maxY;
    /// <summary>
    /// Keyed by finger id. An entry lives from a finger's first in-area, off-UI sample until its
    /// Ended sample, and swipeComplete stops one finger from reporting twice.
    /// </summary>
    private Dictionary<int, TouchInfo> touchInfoArray;
    /// <summary>
    /// Set to "none", "Left", "Right", "Up" or "Down"; it is cleared at the start of each Update.
    /// </summary>
    private string _swiped = "none";
    private float _absSwipeDeltaX;
    private float _absSwipeDeltaY;
    private bool _rayCastHitUI = false;
    private int counter = 0;
    private TouchInputFromDLL _alternativeInput;
    public string _myDebugStr;
    private float _dpi;

    public bool Swiped( string swipeName ) {
        // Exact, case-sensitive string match against the direction set this frame.
        return swipeName == this._swiped;
    }

    private void Start() {
    		this._alternativeInput = TouchInputFromDLL.instance;
        this.touchInfoArray = new Dictionary<int, TouchInfo>();
        this._swiped = "none";
        // Some platforms report dpi as 0, so a fixed value of 82 is used in that case and the
        // pixel threshold never collapses to zero.
        if( Screen.dpi > 0 ) this._dpi = Screen.dpi;
        else this._dpi = 82;
    }

    private void Update() {
        this._myDebugStr = string.Empty;
        this._swiped = "none";
        this._rayCastHitUI = false;
        this.counter++;

        float my_y;
        foreach( MyTouch touch in _alternativeInput.activeTouches ) {
        	// The vertical bounds are tested on the flipped y value (screen height minus y); the
        	// horizontal bounds use x as given.
        	my_y = Screen.height - touch.position.y;
            if( touch.position.x >= this.minX && touch.position.x <= this.maxX && my_y >= this.minY && my_y <= this.maxY ) {
                if (!this.touchInfoArray.ContainsKey(touch.fingerId))
                {
                    // Only a touch that begins here, off the UI, may swipe: Began clears this.
                    this.touchInfoArray[touch.fingerId] = new TouchInfo { swipeComplete = true };
                }
                // Without a UI camera, no touch is treated as hitting UI.
                if (this.uiCamera != null)
                {
                    Ray ray = this.uiCamera.ScreenPointToRay(touch.position);
                    RaycastHit raycastHit;
                    // Touches over any collider in the UI layers are skipped entirely, so they
                    // neither start nor finish a swipe.
                    this._rayCastHitUI = Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, this._uiLayers.value);
                    Debug.DrawRay(ray.origin, ray.direction, Color.cyan, 1f);
                }
                else
                {
                    this._rayCastHitUI = false;
                }
                if (!this._rayCastHitUI)
                {
                    // The begin/move handler runs before the end handler, so an Ended sample is
                    // still checked once before its entry is removed.
                    this.ManageBeginOrMovedTouchPhase(touch);
                    this.ManageEndTouchPhase(touch);
                }
            }
        }
    }

    /// <summary>
    /// Checks only the movement since the last sample, not the distance from the start. Whichever
    /// axis moved more decides the direction. A positive y delta is reported as "Down" and a
    /// negative one as "Up".
    /// </summary>
    private void CheckDeltaPosition(MyTouch touch) {
        if (!this.touchInfoArray[touch.fingerId].swipeComplete)
        {
            this._absSwipeDeltaX = Mathf.Abs(touch.deltaPosition.x);
            this._absSwipeDeltaY = Mathf.Abs(touch.deltaPosition.y);
            if (this._absSwipeDeltaX > swipeLength*this._dpi || this._absSwipeDeltaY > swipeLength*this._dpi)
            {
                if (this._absSwipeDeltaX > this._absSwipeDeltaY)
                {
                    if (touch.deltaPosition.x > 0f)
                    {
                        this._swiped = "Right";
                        this.touchInfoArray[touch.fingerId].swipeComplete = true;
                    }
                    else
                    {
                        this._swiped = "Left";
                        this.touchInfoArray[touch.fingerId].swipeComplete = true;
                    }
                }
                else if (touch.deltaPosition.y > 0f)
                {
                    this._swiped = "Down";
                    this.touchInfoArray[touch.fingerId].swipeComplete = true;
                }
                else
                {
                    this._swiped = "Up";
                    this.touchInfoArray[touch.fingerId].swipeComplete = true;
                }
            }
        }
    }

    private void ManageBeginOrMovedTouchPhase(MyTouch touch) {
        // A new touch resets its record and clears swipeComplete. This is the only place
        // swipeComplete becomes false, so a swipe can only come from a touch whose Began sample
        // was seen here.
        if (touch.phase == TouchPhase.Began)
        {
            this.touchInfoArray[touch.fingerId].swipeDirection = SwipeDirection.none;
            this.touchInfoArray[touch.fingerId].startPosition = touch.position;
            this.touchInfoArray[touch.fingerId].touchPosition = touch.position;
            this.touchInfoArray[touch.fingerId].timeSwipeStarted = Time.time;
            this.touchInfoArray[touch.fingerId].swipeComplete = false;
            // A touch that begins with zero delta cannot pass this check, since TouchInputFromDLL
            // gives new touches a zero delta.
            this.CheckDeltaPosition(touch);
        }
        else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
        {
            if (!this.touchInfoArray[touch.fingerId].swipeComplete)
            {
                // Compares the total offset from the start position on each axis. The larger axis
                // is tested against the threshold in its own direction. As in CheckDeltaPosition,
                // a positive y offset means "Down".
                if (Mathf.Abs(touch.position.x - this.touchInfoArray[touch.fingerId].startPosition.x) > Mathf.Abs(touch.position.y - this.touchInfoArray[touch.fingerId].startPosition.y))
                {
                    if (touch.position.x - this.touchInfoArray[touch.fingerId].startPosition.x > this.swipeLength*this._dpi)
                    {
                        this._swiped = "Right";
                        this.touchInfoArray[touch.fingerId].swipeComplete = true;
                    }
                    else if (touch.position.x - this.touchInfoArray[touch.fingerId].startPosition.x < -this.swipeLength*this._dpi)
                    {
                        this._swiped = "Left";
                        this.touchInfoArray[touch.fingerId].swipeComplete = true;
                    }
                }
                else if (touch.position.y - this.touchInfoArray[touch.fingerId].startPosition.y > this.swipeLength*this._dpi)
                {
                    this._swiped = "Down";
                    this.touchInfoArray[touch.fingerId].swipeComplete = true;
                }
                else if (touch.position.y - this.touchInfoArray[touch.fingerId].startPosition.y < -this.swipeLength*this._dpi)
                {
                    this._swiped = "Up";
                    this.touchInfoArray[touch.fingerId].swipeComplete = true;
                }
            }
        }
    }

    private void ManageEndTouchPhase(MyTouch touch) {
        if (touch.phase == TouchPhase.Ended)
        {
            this.CheckDeltaPosition(touch);
            // The entry is dropped at Ended, so the same finger id starts fresh next time.
            this.touchInfoArray.Remove(touch.fingerId);
        }
    }

}
