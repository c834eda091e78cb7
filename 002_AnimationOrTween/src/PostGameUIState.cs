using UnityEngine;

/// <summary>
/// Screen that ends a single-player run.
/// </summary>
public class PostGameUIState : UIState {
	/// <summary>
	/// Whether the offer to buy has already been shown; GameData saves and loads it.
	/// </summary>
	[HideInInspector]
	public bool buyShown = false;
}
