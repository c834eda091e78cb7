using UnityEngine;

/// <summary>
/// Social screen leading to achievements and stats.
/// </summary>
public class SocialUIState : UIState {
}
