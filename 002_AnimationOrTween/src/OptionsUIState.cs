using UnityEngine;

/// <summary>
/// Options screen reached from the menu.
/// </summary>
public class OptionsUIState : UIState {
}
