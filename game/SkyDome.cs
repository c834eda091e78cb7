using UnityEngine;

/// <summary>
/// The sky around the world. It stays centred on the first player's character, keeping its own
/// height, so the runner never gets nearer to the horizon.
/// </summary>
[AddComponentMenu("Norreno Studios/World/Sky Dome")]
public class SkyDome : MonoBehaviour
{
	void LateUpdate()
	{
		if (!ActiveDirector.ThereIsAnActiveInstance())
			return;
		Player player = ActiveDirector.director.player;
		if (player == null || player.mainCharacter == null)
			return;
		Vector3 pos = player.mainCharacter.transform.position;
		transform.position = new Vector3(pos.x, transform.position.y, pos.z);
	}
}
