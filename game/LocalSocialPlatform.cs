using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Offline achievement platform: keeps the descriptions and achievements in the order they were
/// set, and each achievement's progress in PlayerPrefs.
/// </summary>
public class LocalSocialPlatform
{
	LocalAchievementDescription[] _descriptions = new LocalAchievementDescription[0];
	LocalAchievement[] _achievements = new LocalAchievement[0];

	static string Key(string id)
	{
		return "achievement_" + id;
	}

	public void SetAchievementDescriptions(LocalAchievementDescription[] descriptions)
	{
		_descriptions = descriptions;
	}

	public void SetAchievements(LocalAchievement[] achievements)
	{
		_achievements = achievements;
	}

	public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
	{
		if (callback != null)
			callback(_descriptions);
	}

	/// <summary>
	/// Reads the saved progress into the achievements, then hands them to the callback.
	/// </summary>
	public void LoadAchievements(Action<IAchievement[]> callback)
	{
		foreach (LocalAchievement a in _achievements)
		{
			if (PlayerPrefs.HasKey(Key(a.id)))
				a.percentCompleted = PlayerPrefs.GetFloat(Key(a.id));
		}
		if (callback != null)
			callback(_achievements);
	}

	public IAchievement GetLocalAchievement(string id)
	{
		return Array.Find(_achievements, a => a.id == id);
	}

	/// <summary>
	/// Sets and saves the progress (0 to 100); the callback says whether the id was known.
	/// </summary>
	public void ReportProgress(string id, double progress, Action<bool> callback)
	{
		LocalAchievement a = Array.Find(_achievements, x => x.id == id);
		if (a != null)
		{
			a.percentCompleted = progress;
			PlayerPrefs.SetFloat(Key(id), (float)progress);
		}
		if (callback != null)
			callback(a != null);
	}
}
