using UnityEngine;

/// <summary>
/// Small helpers shared by the game's scripts.
/// </summary>
public static class Functions
{
	/// <summary>
	/// Plays one clip picked at random as a one-shot; nothing plays when there are no clips.
	/// </summary>
	public static void PlayRandom(AudioSource source, AudioClip[] clips)
	{
		if (source == null || clips == null || clips.Length == 0)
			return;
		source.PlayOneShot(clips[Random.Range(0, clips.Length)]);
	}

	public static void PlayRandom(AudioGroup group, AudioClip[] clips)
	{
		if (group == null)
			return;
		PlayRandom(group.source, clips);
	}
}
