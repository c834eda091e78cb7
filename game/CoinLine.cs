/// <summary>
/// A line of fruits in one lane, from start to end (distances along the segment's spline, either
/// order). A jump line rises in the arc of the character's jump from its start.
/// </summary>
[System.Serializable]
public class CoinLine
{
	public float start;
	public float end;
	public int lane;
	public bool jumpLine;
}
