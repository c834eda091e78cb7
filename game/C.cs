/// <summary>
/// Game-wide constants.
/// </summary>
public static class C
{
	/// <summary>
	/// The coin store's cheat button (1000 coins) is part of this build, so cheats are on.
	/// </summary>
	public const bool cheatsEnabled = true;

	/// <summary>
	/// Seconds the race join screens count down, once two players have joined, before the race
	/// starts whether everyone is ready or not.
	/// </summary>
	public const float COUNTDOWN = 10f;

	/// <summary>
	/// Race points by place, from the last racer up: with four racers the last gets 1 and the
	/// first 4; with two, the last 1 and the first 2.
	/// </summary>
	public static readonly int[] points_distance = { 1, 2, 3, 4 };
}
