using UnityEngine;

/// <summary>
/// Help screen for the race mode.
/// </summary>
public class MultiHelpPanel : UIState {
}
