using System;
using UnityEngine;

/// <summary>
/// Inspector data for one achievement in SocialManager.achievementInfos: its counter and target.
/// </summary>
[Serializable]
public class AchievementInfos
{
	public string localID;
	public AchievementData.Types type;
	/// <summary>
	/// The target the counter must reach, also put in the texts for "%amount%".
	/// </summary>
	public string numericValue;
	public bool hidden;
}
