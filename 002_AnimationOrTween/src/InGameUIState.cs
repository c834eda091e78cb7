using UnityEngine;

/// <summary>
/// Running screen of a single-player run (the HUD).
/// </summary>
public class InGameUIState : UIState {
}
