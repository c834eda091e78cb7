using UnityEngine;

/// <summary>
/// Tutorial overlay of the first run.
/// </summary>
public class TutorialUI : MonoBehaviour {
}
