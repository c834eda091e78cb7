/*
 * Sets the NGUI root's manual height each frame from a reference resolution and the screen's
 * width-to-height ratio, and exposes the resulting reference width and height.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Norreno/UIRatioResizerVerticalCut")]
public class UIRatioResizerVerticalCut : MonoBehaviour {
	public UIRoot uiRoot;
	public Vector2 referenceRatio;
	private float _referenceRatio;
	private float _screenRatio;
	private float _invScreenRation;
	private int _refWidth;
	
	void Awake(){
		uiRoot = GetComponent<UIRoot>();
	}
	
	private void Reset( float ratio ){
		_screenRatio = ratio;		
		_invScreenRation = 1.0f/ratio;
		_refWidth = 0;		
	}
	
	void Start(){
		_referenceRatio = referenceRatio.x/referenceRatio.y;
		// The ratio is measured once at Start and capped at 0.75.
		if(Screen.width > 0.75f*Screen.height){
			Reset( 0.75f );
		}else{
			Reset( (float)Screen.width/(float)Screen.height );
		}
	}

	void Update(){
		// For example, with a reference of 480x800 (0.6) and a screen ratio of 0.75, the branch is
		// taken: the height is 480/0.75 = 640 and the width is 640*0.75 = 480.
		if( _screenRatio > _referenceRatio ){
			uiRoot.manualHeight = (int)(referenceRatio.x*_invScreenRation);
			_refWidth = (int)(uiRoot.manualHeight*_screenRatio);
		}else{
			uiRoot.manualHeight = (int)referenceRatio.y;
			_refWidth = (int)(uiRoot.manualHeight*_screenRatio);
		}
	}
	
	public int refWidth{
		get{
			return _refWidth;
		}
	}

	public int refHeight{
		get{
			return uiRoot.manualHeight;
		}
	}
}
