/*
 * Debug display that accumulates each swipe the detector reports into an on-screen history,
 * cleared by the Return key.
 */
using UnityEngine;

public class SwipeTester : MonoBehaviour {
    public SwipeDetector swipeDetector;
    private string _swipeHistory;

    // Use this for initialization
    private void Start() {
        // Return later resets the history to a header without the space before the newline.
        this._swipeHistory = "SWIPE HISTORY: \n";
    }

    // Update is called once per frame
    private void Update() {
		// Each check reads the direction the detector set during its own Update, so a swipe is
		// logged only if that value is still current here.
		if (this.swipeDetector.Swiped("Left")) {
		    this._swipeHistory = _swipeHistory + "Left\n";
		}
		if (this.swipeDetector.Swiped("Right")) {
		    this._swipeHistory = _swipeHistory + "Right\n";
		}
		if (this.swipeDetector.Swiped("Up")) {
		    this._swipeHistory = _swipeHistory + "Up\n";
		}
		if (this.swipeDetector.Swiped("Down")) {
		    this._swipeHistory = _swipeHistory + "Down\n";
		}
	if( Input.GetKeyDown( KeyCode.Return ) ) {
		this._swipeHistory =  "SWIPE HISTORY:\n";
	}
    }

    private void OnGUI() {
        // Fixed pixel rectangles: the first shows the detector's debug string, the second the
        // history.
        GUI.Label(new Rect(800f, 20f, 300f, 20f), this.swipeDetector._myDebugStr);
        GUI.Label(new Rect(800f, 50f, 150f, 1000f), this._swipeHistory);
    }
}
