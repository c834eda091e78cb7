using UnityEngine;

/// <summary>
/// The "tutorialTrigger" of a tutorial segment: the character sends it LaunchTutorial on the way
/// through, and it shows its lesson on the TutorialUI.
/// </summary>
[AddComponentMenu("Norreno Studios/World/Tutorial Trigger")]
public class TutorialTrigger : MonoBehaviour
{
	/// <summary>
	/// Localization key of the lesson.
	/// </summary>
	public string textID;

	public void LaunchTutorial()
	{
		UIManager.instance.tutorialUI.Show(textID);
	}
}
