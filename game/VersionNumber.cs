using UnityEngine;

/// <summary>
/// The game's version, read through MiscManagers.versionNumber.
/// </summary>
public class VersionNumber : MonoBehaviour
{
	public string versionNumberString = "1.0";
}
