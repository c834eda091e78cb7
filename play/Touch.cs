using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Feeds the touch device stand-in (libTouchOverlay): a swipe is one finger moved 150 pixels
/// across the screen over 5 frames, then lifted. It starts in the middle of the first player's
/// view (its camera): the middle of the screen in a run, player 1's quarter in a race, so only
/// that player's SwipeDetector sees it. Directions are on the screen; a turned view remaps them.
/// </summary>
public static class Touch
{
	[DllImport("TouchOverlay")]
	static extern void SetTouchPoints(int count, int[] xyIdTime);

	static int nextId = 1;

	public static bool Swipe(string arg)
	{
		Vector2 move;
		switch (arg.ToLowerInvariant())
		{
			case "up": move = new Vector2(0, -150); break;
			case "down": move = new Vector2(0, 150); break;
			case "left": move = new Vector2(-150, 0); break;
			case "right": move = new Vector2(150, 0); break;
			default: return false;
		}
		Rect r = ActiveDirector.director.playerContainers[0].playerCamera.camera.rect;
		// Camera rects count y from the bottom, the device from the top.
		Swipe(new Vector2((r.x + r.width / 2) * UnityEngine.Screen.width, (1 - r.y - r.height / 2) * UnityEngine.Screen.height), move);
		return true;
	}

	/// <summary>One finger from a point in pixels (top left origin) along move, over 5 frames.</summary>
	public static void Swipe(Vector2 from, Vector2 move)
	{
		int id = nextId++;
		for (int i = 0; i <= 5; i++)
		{
			Vector2 p = from + move * (i / 5f);
			SetTouchPoints(1, new[] { (int)(p.x * 100), (int)(p.y * 100), id, (int)(Time.realtimeSinceStartup * 1000) });
			EngineHost.Step();
		}
		SetTouchPoints(0, null);
		EngineHost.Step();
	}
}
