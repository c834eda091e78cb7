using UnityEngine;

/// <summary>
/// Confirmation pop-up shown over the current screen.
/// </summary>
public class ConfirmUI : MonoBehaviour {
}
