/*
 * Data shapes for native touch input: a raw record filled by the native library, and the managed
 * touch built from it each frame.
 */
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Sequential layout with packing 1 keeps the four 32-bit fields in declaration order with no
/// padding, matching the record the native call fills.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack=1)] 
public class tTouchData {
	public int  m_x;
	public int  m_y;
	public int  m_ID;
	public int  m_Time;
} 

public class MyTouch {
	/// <summary>
	/// Copied from the native record's time value on every update of this touch.
	/// </summary>
	public int last_evaluated_time;
	public Vector2 deltaPosition;
	public float deltaTime;
	public int fingerId;
	public TouchPhase phase;
	public Vector2 position;
	public Vector2 rawPosition;
	public int tapCount;
}
