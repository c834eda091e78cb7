using UnityEngine;

/// <summary>
/// The scene's camera sets: the single player's camera, the race's four cameras and the menus'
/// GUI (which holds the child "GUICamera"). ActiveDirector switches the sets (ToggleSingle and
/// ToggleMulti, sent as messages) and the wide layout.
/// </summary>
[AddComponentMenu("Norreno Studios/Actors/Camera Director")]
public class CameraDirector : MonoBehaviour
{
	public GameObject single;
	public GameObject multi;
	public GameObject general_gui;
	/// <summary>
	/// Covers the screen at the sides of the centred band that the non-wide layouts use.
	/// </summary>
	public GameObject sideBars;

	public void ToggleSingle()
	{
		multi.SetActive(false);
		single.SetActive(true);
	}

	public void ToggleMulti()
	{
		single.SetActive(false);
		multi.SetActive(true);
	}

	/// <summary>
	/// Landscape: the views take the whole screen width.
	/// </summary>
	public void WideOn()
	{
		if (sideBars != null)
			sideBars.SetActive(false);
	}

	public void WideOff()
	{
		if (sideBars != null)
			sideBars.SetActive(true);
	}
}
