using UnityEngine;

/// <summary>
/// Countdown shown before a run ends in the post-game screen.
/// </summary>
public class GameOverCountdownUIState : UIState {
}
