// Part of the stand-in for the Unity 4 engine: the UnityEngine.SocialPlatforms interfaces, with the members the game reads.
namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		bool hidden { get; }
	}

	public interface IAchievementDescription
	{
		string id { get; set; }
		string title { get; }
		string achievedDescription { get; }
		string unachievedDescription { get; }
		bool hidden { get; }
		int points { get; }
	}

	public interface IScore
	{
		string formattedValue { get; }
		int rank { get; }
	}
}
