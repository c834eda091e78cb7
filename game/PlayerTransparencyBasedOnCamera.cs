using UnityEngine;

/// <summary>
/// Sits on a racer's camera. While that camera renders, the other racers that stand nearer to it
/// than its own racer (between the camera and the racer it follows) are hidden, so they never
/// block the view; they show again once the camera has rendered.
/// </summary>
[AddComponentMenu("Norreno Studios/Actors/Player Transparency Based On Camera")]
public class PlayerTransparencyBasedOnCamera : MonoBehaviour
{
	[HideInInspector]
	public PlayerContainer pc;
	[HideInInspector]
	public SkinnedMeshRenderer myRenderer;
	[HideInInspector]
	public SkinnedMeshRenderer[] otherRenderers = new SkinnedMeshRenderer[3];

	private bool[] _hidden = new bool[3];

	void OnPreRender()
	{
		if (myRenderer == null)
			return;
		float own = Vector3.Distance(transform.position, myRenderer.transform.position);
		for (int i = 0; i < otherRenderers.Length; i++)
		{
			SkinnedMeshRenderer other = otherRenderers[i];
			_hidden[i] = other != null && other.enabled && Vector3.Distance(transform.position, other.transform.position) < own;
			if (_hidden[i])
				other.enabled = false;
		}
	}

	void OnPostRender()
	{
		for (int i = 0; i < otherRenderers.Length; i++)
		{
			if (_hidden[i] && otherRenderers[i] != null)
				otherRenderers[i].enabled = true;
			_hidden[i] = false;
		}
	}
}
