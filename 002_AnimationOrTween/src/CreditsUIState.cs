using UnityEngine;

/// <summary>
/// Credits screen.
/// </summary>
public class CreditsUIState : UIState {
}
