using UnityEngine;

/// <summary>
/// The game's version, read through MiscManagers.versionNumber and shown on label when one is set.
/// </summary>
public class VersionNumber : MonoBehaviour
{
	public string versionNumberString = "1.0";
	public UILabel label;

	void Start()
	{
		if (label != null)
			label.text = versionNumberString;
	}
}
