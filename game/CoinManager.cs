using UnityEngine;

/// <summary>
/// Decides what each new segment gets (a coin pattern, a power-up, race elements and packs) and
/// places those objects from the pool. Segments place them through the one MegaShapeFollow on this
/// object.
/// </summary>
[AddComponentMenu("Norreno Studios/Coins And Bonuses/Coin Manager")]
[RequireComponent(typeof(MegaShapeFollow))]
public class CoinManager : MonoBehaviour
{
	private static CoinManager _instance = null;

	/// <summary>
	/// One fruit prefab per entry of the New Fruits upgrade's probabilities, in the same order.
	/// </summary>
	public Coin[] coinPrefabs;
	public PowerUp[] bonusPrefabs;
	/// <summary>
	/// One race element prefab per Element.Types value used by the segments.
	/// </summary>
	public Element[] elementPrefabs;
	public Pack[] packPrefabs;

	public float coinHeight = 1f;
	/// <summary>
	/// Spacing of the fruits along a line; must be above 0.
	/// </summary>
	public float coinDistance = 2f;
	/// <summary>
	/// Chance that a segment with coin patterns gets one.
	/// </summary>
	public float coinPatternProbability = 1f;
	public bool forceMaxBonusHeight = false;
	public float maxBonusHeight = 3f;
	public bool multiplayerDrawInEditor = false;

	/// <summary>
	/// Set while a power-up or bonus runs, so no new power-up is placed meanwhile.
	/// </summary>
	[HideInInspector]
	public bool denyBonusSpawining = false;
	[HideInInspector]
	public MegaShapeFollow shapeFollow;

	private float[] _fruitProbabilities;
	private float[] _fruitDistances;
	private float _powerUpProbability;
	private float _distanceAtReset;

	public static CoinManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Object.FindObjectOfType(typeof(CoinManager)) as CoinManager;
			}
			if (_instance == null)
			{
				Debug.LogError("Could not locate a CoinManager object");
			}
			return _instance;
		}
	}
	public static bool ThereIsAnActiveInstance() {if (_instance!=null && _instance.gameObject!=null) return true; else return false;}

	void Awake()
	{
		_instance = this;
		shapeFollow = GetComponent<MegaShapeFollow>();
	}

	void OnDestroy()
	{
		_instance = null;
	}

	/// <summary>
	/// Takes the upgrades' values for a new game:
	/// - fruitProbabilities[i] is the weight of coinPrefabs[i] when a fruit is placed (weights are
	///   shared out over the fruits allowed, so they need not add up to 1);
	/// - fruitDistances[i] is the run distance from which coinPrefabs[i] may appear (a fruit with
	///   no entry may appear from the start; the first fruit stands in when none is allowed);
	/// - powerUpProbability is the chance that a segment with power-up places gets one.
	/// </summary>
	public void Reset(float[] fruitProbabilities, float[] fruitDistances, float powerUpProbability)
	{
		_fruitProbabilities = fruitProbabilities;
		_fruitDistances = fruitDistances;
		_powerUpProbability = powerUpProbability;
		denyBonusSpawining = false;
		// The character is reset after this manager in a new game, so its distance still shows the
		// last run until then.
		MainCharacterController mcc = GameDirector.instance.mainCharacterController;
		_distanceAtReset = (mcc != null) ? mcc.distance : 0f;
	}

	public bool ShouldSpawnCoin()
	{
		return Random.value < coinPatternProbability;
	}

	public bool ShouldSpawnBonus()
	{
		return !denyBonusSpawining && Random.value < _powerUpProbability;
	}

	/// <summary>
	/// Race elements and packs go on the track until the director stops spawning.
	/// </summary>
	public bool ShouldSpawnElements()
	{
		return !ActiveDirector.director.stopSpawning;
	}

	public GameObject InstantiateCoin(Vector3 position, Quaternion rotation)
	{
		return Spawn(PickFruit().gameObject, position, rotation);
	}

	/// <summary>
	/// A random power-up, with its look shown again (a collected one hides it); null when there
	/// are none to place.
	/// </summary>
	public GameObject InstantiateBonus(Vector3 position, Quaternion rotation)
	{
		if (bonusPrefabs.Length == 0)
		{
			return null;
		}
		GameObject bonus = Spawn(bonusPrefabs[Random.Range(0, bonusPrefabs.Length)].gameObject, position, rotation);
		foreach (MeshRenderer mesh in bonus.GetComponentsInChildren<MeshRenderer>(true))
		{
			mesh.gameObject.SetActive(true);
		}
		return bonus;
	}

	public GameObject InstantiateElement(Element.Types type, Vector3 position, Quaternion rotation)
	{
		foreach (Element element in elementPrefabs)
		{
			if (element.type == type)
			{
				return Spawn(element.gameObject, position, rotation);
			}
		}
		Debug.LogWarning("No element prefab of type " + type);
		return null;
	}

	public GameObject InstantiateRandomPack(Vector3 position, Quaternion rotation)
	{
		if (packPrefabs.Length == 0)
		{
			return null;
		}
		return Spawn(packPrefabs[Random.Range(0, packPrefabs.Length)].gameObject, position, rotation);
	}

	private GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		return GameObjectPool.Spawn(prefab, position, rotation);
	}

	private Coin PickFruit()
	{
		float distance = runDistance;
		float total = 0f;
		for (int i = 0; i < coinPrefabs.Length; i++)
		{
			total += FruitWeight(i, distance);
		}
		float pick = Random.value * total;
		for (int i = 0; i < coinPrefabs.Length; i++)
		{
			float weight = FruitWeight(i, distance);
			if (weight > 0f && pick < weight)
			{
				return coinPrefabs[i];
			}
			pick -= weight;
		}
		return coinPrefabs[0];
	}

	private float FruitWeight(int i, float distance)
	{
		if (_fruitProbabilities == null || i >= _fruitProbabilities.Length)
		{
			return 0f;
		}
		if (_fruitDistances != null && i < _fruitDistances.Length && distance < _fruitDistances[i])
		{
			return 0f;
		}
		return _fruitProbabilities[i];
	}

	/// <summary>
	/// The distance of the current run: 0 until the character has been reset for it.
	/// </summary>
	private float runDistance
	{
		get
		{
			MainCharacterController mcc = GameDirector.instance.mainCharacterController;
			if (mcc == null)
			{
				return 0f;
			}
			if (mcc.distance < _distanceAtReset)
			{
				_distanceAtReset = 0f;
			}
			return mcc.distance - _distanceAtReset;
		}
	}
}
