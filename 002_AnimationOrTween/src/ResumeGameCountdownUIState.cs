using UnityEngine;

/// <summary>
/// Countdown shown when a paused run resumes.
/// </summary>
public class ResumeGameCountdownUIState : UIState {
}
