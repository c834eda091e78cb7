using UnityEngine;

/// <summary>
/// Fruit counter widget of the menus.
/// </summary>
public class FruitWidget : MonoBehaviour {
}
