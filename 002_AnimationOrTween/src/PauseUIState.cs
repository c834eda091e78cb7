using UnityEngine;

/// <summary>
/// Screen shown while a run is paused.
/// </summary>
public class PauseUIState : UIState {
}
