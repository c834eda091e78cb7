using UnityEngine;

/// <summary>
/// Character browsing and unlocking screen.
/// </summary>
public class CharacterSelectionUIState : UIState {
}
