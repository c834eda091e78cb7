using UnityEngine;

/// <summary>
/// Screen offering a revive after the runner dies.
/// </summary>
public class ReviveUIState : UIState {
}
