/// <summary>
/// One way to lay fruits on a segment: a set of lines placed together.
/// </summary>
[System.Serializable]
public class CoinPattern
{
	public CoinLine[] coinLines;
}
