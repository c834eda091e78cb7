using UnityEngine;

/// <summary>
/// Options screen reached from the pause screen.
/// </summary>
public class InGameOptionsUIState : UIState {
}
