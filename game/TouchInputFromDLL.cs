/*
 * Reads touch points from a native library each frame and maintains a list of touches in the shape
 * of Unity's touches, with phases. Update first drops touches that ended in the previous frame and
 * then re-evaluates. Every known touch is marked Ended before the native points are read, so any
 * touch no longer reported stays Ended for one frame and is removed on the next Update. A single
 * scene instance is reached through a static accessor that searches the scene on first use.
 */
#region usings

using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;

#endregion


public class TouchInputFromDLL : MonoBehaviour
{
	private static TouchInputFromDLL _instance = null;
	
	
	
	public static TouchInputFromDLL instance 
	{
		get 
		{
			if(_instance == null) 
			{
				// Searched once; the result is cached until it becomes null again.
				_instance = FindObjectOfType(typeof(TouchInputFromDLL)) as TouchInputFromDLL;
			}
						
			if(_instance == null) 
			{
				// Logs an error and still returns null when the scene has no instance.
				Debug.LogError("Could not locate an TouchInputFromDLL object");
			}

			return _instance;
		}
	}	
	
	
	public static bool ThereIsAnActiveInstance()
	{
		// Unlike instance, this never searches the scene, so it is false until instance has been
		// read once.
		return	_instance != null 
			&&	_instance.gameObject != null;
	}
	

	/// <summary>
	/// Initialise is retried each frame until it returns a non-negative result.
	/// </summary>
	public bool m_Initialised;

    // Customizations for multi touch input
    public List<MyTouch> activeTouches;
    private int _evaluatedFrame;

    /// <summary>
    /// The application name is passed as a Unicode string using the stdcall calling convention.
    /// </summary>
    [DllImport("TouchOverlay", EntryPoint = "Initialise", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    public static extern int Initialise(string Str);

    [DllImport("TouchOverlay", EntryPoint = "GetTouchPointCount")]
    public static extern int GetTouchPointCount();

    [DllImport("TouchOverlay", EntryPoint = "GetTouchPoint")]
	public static extern void GetTouchPoint( int i, tTouchData n );

    #region Test Variables for Editor
    public string appName = "TouchTest";
    #endregion

    #region Unity Calls

    void Awake ()
	{
 	
	}
	
	// Use this for initialization
	void Start ()
	{
		this.m_Initialised = false;
        // Created in Start; other components must not read activeTouches before this runs.
        this.activeTouches = new List<MyTouch>();
	}
	
    private void EvaluateTouches()
    {
        int result = 0;
        int touchPointCount = 0;
        if (this.m_Initialised == false)
        {
            result = TouchInputFromDLL.Initialise(this.appName);
            if (result < 0)
            {
                // On failure, evaluation stops for this frame and the list gets no new touches.
                return;
            }
            this.m_Initialised = true;
        }

        foreach (MyTouch mt in this.activeTouches)
        {
            // Every touch is presumed lifted. The ones still reported below are moved back to
            // Began, Moved or Stationary.
            mt.phase = TouchPhase.Ended;
        }
        touchPointCount = TouchInputFromDLL.GetTouchPointCount();
        for (int index = 0; index < touchPointCount; index++)
        {
            tTouchData td = new tTouchData();
            TouchInputFromDLL.GetTouchPoint(index, td);
            // Matched by native id; an id not in the list becomes a new touch.
            MyTouch mt = this.activeTouches.Find(delegate(MyTouch m){return m.fingerId == td.m_ID; });
            if (mt == null)
            {
                mt = new MyTouch();
                mt.last_evaluated_time = td.m_Time;
                mt.phase = TouchPhase.Began;
                mt.fingerId = td.m_ID;
                // The raw coordinates are divided by 100 in integer arithmetic before conversion,
                // so 12345 becomes 123.
                mt.rawPosition = new Vector2((float)(td.m_x / 100), (float)(td.m_y / 100));
                mt.position = mt.rawPosition;
                // New touches start with zero delta and the Began phase.
                mt.deltaPosition = Vector2.zero;
                this.activeTouches.Add(mt);
            }
            else
            {
                mt.last_evaluated_time = td.m_Time;
                mt.fingerId = td.m_ID;
                mt.rawPosition = new Vector2((float)(td.m_x / 100), (float)(td.m_y / 100));
                // The delta is taken against the previous position before that position is
                // overwritten. A zero delta yields Stationary.
                mt.deltaPosition = mt.rawPosition - mt.position;
                mt.position = mt.rawPosition;
                if (mt.deltaPosition != Vector2.zero)
                {
                    mt.phase = TouchPhase.Moved;
                }
                else
                {
                    mt.phase = TouchPhase.Stationary;
                }
            }
        }
    }

	// Update is called once per frame
	void Update ()
	{
        // Removes touches left Ended or Canceled by the last evaluation before the next one marks
        // everything Ended again.
        this.activeTouches.RemoveAll(delegate(MyTouch mt)
        {
            return mt.phase == TouchPhase.Ended || mt.phase == TouchPhase.Canceled;
        });
        this.EvaluateTouches();
	}
	#endregion
}
