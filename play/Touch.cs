using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Feeds the touch device stand-in (libTouchOverlay): a swipe is one finger moved across the
/// middle of the screen over a few frames, then lifted.
/// </summary>
public static class Touch
{
	[DllImport("TouchOverlay")]
	static extern void SetTouchPoints(int count, int[] xyIdTime);

	static int nextId = 1;

	public static bool Swipe(string direction)
	{
		Vector2 move;
		switch (direction.ToLowerInvariant())
		{
			case "up": move = new Vector2(0, -1); break;
			case "down": move = new Vector2(0, 1); break;
			case "left": move = new Vector2(-1, 0); break;
			case "right": move = new Vector2(1, 0); break;
			default: return false;
		}
		return Swipe(new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f), move);
	}

	/// <summary>From a point in pixels (top left origin), 300 pixels along move, over 5 frames.</summary>
	public static bool Swipe(Vector2 from, Vector2 move)
	{
		int id = nextId++;
		for (int i = 0; i <= 5; i++)
		{
			Vector2 p = from + move * (60f * i);
			SetTouchPoints(1, new[] { (int)(p.x * 100), (int)(p.y * 100), id, (int)(Time.realtimeSinceStartup * 1000) });
			EngineHost.Step();
		}
		SetTouchPoints(0, null);
		EngineHost.Step();
		return true;
	}
}
