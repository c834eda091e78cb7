using UnityEngine;

/// <summary>
/// What the character's steps, landings and slides sound and look like on each kind of ground.
/// The ground is the PhysicMaterial under the character, matched by name (Unity names per-collider
/// copies "X (Instance)"); ground with no entry, or no ground, uses the first entry.
/// </summary>
[AddComponentMenu("Norreno Studios/Audio/Material Impact Manager")]
public class MaterialImpactManager : MonoBehaviour
{
	[System.Serializable]
	public class GroundImpact
	{
		public string physicMaterialName;
		public AudioClip footstepSound;
		public AudioClip landingSound;
		public AudioClip slideSound;
		public Material footstepParticleMaterial;
	}

	public GroundImpact[] grounds;
	public string waterPhysicMaterialName = "Water";

	private static MaterialImpactManager _instance = null;

	public static MaterialImpactManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Object.FindObjectOfType(typeof(MaterialImpactManager)) as MaterialImpactManager;
			}
			if (_instance == null)
			{
				Debug.LogError("Could not locate a MaterialImpactManager object");
			}
			return _instance;
		}
	}
	public static bool ThereIsAnActiveInstance() {if (_instance!=null && _instance.gameObject!=null) return true; else return false;}

	void OnDestroy()
	{
		_instance = null;
	}

	public static AudioClip GetPlayerFootstepSound(PhysicMaterial ground)
	{
		return Find(ground).footstepSound;
	}

	public static AudioClip GetPlayerLandingSound(PhysicMaterial ground)
	{
		return Find(ground).landingSound;
	}

	public static AudioClip GetPlayerSlideSound(PhysicMaterial ground)
	{
		return Find(ground).slideSound;
	}

	public static Material GetPlayerFootstepParticleMaterial(PhysicMaterial ground)
	{
		return Find(ground).footstepParticleMaterial;
	}

	/// <summary>
	/// A hole whose trigger has this material is water: falling in splashes.
	/// </summary>
	public static string GetWaterPhysicMaterialName()
	{
		return instance.waterPhysicMaterialName;
	}

	private static GroundImpact Find(PhysicMaterial ground)
	{
		GroundImpact[] all = instance.grounds;
		if (ground != null)
		{
			string groundName = ground.name.Replace(" (Instance)", string.Empty);
			foreach (GroundImpact g in all)
			{
				if (g.physicMaterialName == groundName)
					return g;
			}
		}
		return all[0];
	}
}
