/*
 * Holds one achievement's id, visibility and points, along with its three texts. The constructor
 * sets the texts through SetLocalizedStrings, so later calls replace only the texts and leave the
 * rest as built.
 */
using UnityEngine.SocialPlatforms;

/// <summary>
/// One achievement's texts on the LocalSocialPlatform; SetLocalizedStrings renews them when the
/// language changes.
/// </summary>
public class LocalAchievementDescription : IAchievementDescription
{
	public string id { get; set; }
	public string title { get; private set; }
	public string achievedDescription { get; private set; }
	public string unachievedDescription { get; private set; }
	public bool hidden { get; private set; }
	public int points { get; private set; }

	public LocalAchievementDescription(string id, string title, string achievedDescription, string unachievedDescription, bool hidden, int points)
	{
		this.id = id;
		this.hidden = hidden;
		this.points = points;
		// SetLocalizedStrings takes the unachieved text before the achieved one, the reverse of
		// this constructor's parameter order.
		SetLocalizedStrings(title, unachievedDescription, achievedDescription);
	}

	public void SetLocalizedStrings(string title, string unachievedDescription, string achievedDescription)
	{
		this.title = title;
		this.unachievedDescription = unachievedDescription;
		this.achievedDescription = achievedDescription;
	}
}
