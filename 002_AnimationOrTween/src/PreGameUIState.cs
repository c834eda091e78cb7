using UnityEngine;

/// <summary>
/// Screen shown before a single-player run starts.
/// </summary>
public class PreGameUIState : UIState {
}
