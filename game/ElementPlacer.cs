/*
 * Adds an element type to a power-up placement's distance, height and lane.
 */
using UnityEngine;

[System.Serializable]
public class ElementPlacer : PowerUpPlacer {
	public Element.Types type;
}
