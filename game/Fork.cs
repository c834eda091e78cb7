using UnityEngine;

/// <summary>
/// A segment where the track splits. spline is the trunk, running straight on to the wall where
/// the "forkIn" trigger lies; splines[lane] is the path of a lane that goes on (null where
/// directions[lane] is Nothing), starting where the trunk starts. The first branch chosen is the
/// one the track continues from, so the world waits for that choice.
/// </summary>
[AddComponentMenu("Norreno Studios/World/Fork")]
public class Fork : Segment
{
	public enum Directions
	{
		Nothing,
		Left,
		Right
	}

	public MegaShape[] splines;
	public Directions[] directions;

	private MegaShape _trunk;

	public bool chosen { get; private set; }

	protected override void OnEnable()
	{
		base.OnEnable();
		if (_trunk == null)
			_trunk = spline;
		spline = _trunk;
		chosen = false;
	}

	/// <summary>
	/// The track goes on from the end of this lane's branch; later choices are ignored (the next
	/// segments are already laid).
	/// </summary>
	public void ChooseDirection(int lane)
	{
		if (chosen || splines[lane] == null)
			return;
		spline = splines[lane];
		chosen = true;
	}
}
