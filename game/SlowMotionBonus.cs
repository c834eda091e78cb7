using UnityEngine;

/// <summary>
/// Slows the game for duration seconds of real time.
/// </summary>
public class SlowMotionBonus : Bonus
{
	public float duration;
}
