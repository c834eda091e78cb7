/*
 * Base for HUD widgets; the manager reference is hidden from the inspector.
 */
using UnityEngine;

public class MultiHUD : MonoBehaviour {
	[HideInInspector]
	public MultiUIManager manager;
}
