using UnityEngine;

/// <summary>
/// Single-player menu screen.
/// </summary>
public class SingleMenuUIState : UIState {
}
