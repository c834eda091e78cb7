using UnityEngine;

/// <summary>
/// On the "lianaIn" trigger of a segment: the lane in which the liana ahead hangs.
/// </summary>
[AddComponentMenu("Norreno Studios/World/Liana In Trigger")]
public class LianaInTrigger : MonoBehaviour
{
	public int lianaLane = 1;
}
