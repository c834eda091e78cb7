using UnityEngine;

/// <summary>
/// One scenery of the track and the segment prefabs it is built from: segments[0] opens it, then
/// random segments, then lastSegment closes it (isLastOfEnvironment; in the race it holds the
/// "finishLine" trigger), min..max segments in all. A tutorial run starts with tutorialSegments.
/// </summary>
[AddComponentMenu("Norreno Studios/World/Environment")]
public class Environment : MonoBehaviour
{
	public Segment[] segments;
	public Segment lastSegment;
	public Segment[] tutorialSegments = new Segment[0];
	public int minEnvironmentSegments = 10;
	public int maxEnvironmentSegments = 20;
	/// <summary>
	/// Looping source of the environment's ambience sound.
	/// </summary>
	public AudioSource ambience;

	/// <summary>
	/// Plays clip (or, when null, the source's own clip) as the one ambience of the world.
	/// </summary>
	public void PlayAmbience(AudioClip clip)
	{
		foreach (Environment e in WorldDirector.instance.environments)
		{
			if (e != this && e.ambience != null)
				e.ambience.Stop();
		}
		if (ambience == null)
			return;
		if (clip != null)
			ambience.clip = clip;
		ambience.loop = true;
		if (!ambience.isPlaying)
			ambience.Play();
	}
}
