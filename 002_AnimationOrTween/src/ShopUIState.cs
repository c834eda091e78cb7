using UnityEngine;

/// <summary>
/// Shop screen for upgrades and bonuses.
/// </summary>
public class ShopUIState : UIState {
}
