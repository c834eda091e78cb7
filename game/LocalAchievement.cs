using UnityEngine.SocialPlatforms;

/// <summary>
/// One achievement's progress on the LocalSocialPlatform; complete at 100 percent.
/// </summary>
public class LocalAchievement : IAchievement
{
	public string id { get; set; }
	public double percentCompleted { get; set; }
	public bool hidden { get; private set; }
	public bool completed { get { return percentCompleted >= 100; } }

	public LocalAchievement(string id, double percentCompleted, bool hidden)
	{
		this.id = id;
		this.percentCompleted = percentCompleted;
		this.hidden = hidden;
	}
}
