using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the track from the environments' segment prefabs: each new segment is laid from the
/// pool so that its spline starts where the last one's ends, heading the same way, and gets its
/// coins and bonuses (or race elements and packs) from its CoinSpawner. The first one starts at
/// this object's position, along its forward. segmentsAhead segments are kept beyond the last one
/// left by a runner; in single player the ones before it go back to the pool. In the race nothing
/// is taken back, and the track stops after the environment's last segment (the finish).
/// </summary>
[AddComponentMenu("Norreno Studios/World/World Director")]
public class WorldDirector : MonoBehaviour
{
	private static WorldDirector _instance = null;

	public Environment[] environments;
	public int startingEnvironment = 0;
	/// <summary>
	/// Side offset of each lane from the spline, left to right (the middle one is where a new
	/// character starts: 0).
	/// </summary>
	public float[] lanesOffsets = { -2f, 0f, 2f };
	public int segmentsAhead = 3;
	[HideInInspector]
	public Environment currentEnvironment;
	[HideInInspector]
	public Segment startingSegment;
	/// <summary>
	/// Set while the last segment is a fork whose branch is not chosen yet.
	/// </summary>
	[HideInInspector]
	public bool worldGenerationSuspended = false;

	private List<Segment> _segments = new List<Segment>();
	private Segment _lastUsed;
	private int _spawnEnvironment;
	private int _environmentLength;
	private int _environmentSpawned;
	private int _tutorialSpawned;
	private bool _tutorial;

	public static WorldDirector instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Object.FindObjectOfType(typeof(WorldDirector)) as WorldDirector;
			}
			if (_instance == null)
			{
				Debug.LogError("Could not locate a WorldDirector object");
			}
			return _instance;
		}
	}
	public static bool ThereIsAnActiveInstance() {if (_instance!=null && _instance.gameObject!=null) return true; else return false;}

	void Awake()
	{
		_instance = this;
		currentEnvironment = environments[startingEnvironment];
	}

	void OnDestroy()
	{
		_instance = null;
	}

	void Update()
	{
		// Lays the rest of the track once the pending fork has been chosen.
		if (worldGenerationSuspended)
			FillAhead();
	}

	/// <summary>
	/// A new track from startingEnvironment (its tutorial segments first on a tutorial run).
	/// </summary>
	public void Reset(bool tutorial)
	{
		foreach (Segment segment in _segments)
			GameObjectPool.Despawn(segment.gameObject);
		_segments.Clear();
		_lastUsed = null;
		_tutorial = tutorial;
		_tutorialSpawned = 0;
		BeginEnvironment(startingEnvironment);
		currentEnvironment = environments[startingEnvironment];
		currentEnvironment.PlayAmbience(null);
		worldGenerationSuspended = false;
		if (ActiveDirector.is_multi)
			ActiveDirector.director.stopSpawning = false;
		FillAhead();
		startingSegment = _segments[0];
	}

	/// <summary>
	/// Lays one more segment at the end of the track, unless the track waits for a fork's choice
	/// or the race track is complete.
	/// </summary>
	public void SpawnSegment()
	{
		Segment last = (_segments.Count > 0) ? _segments[_segments.Count - 1] : null;
		worldGenerationSuspended = last != null && last.IsAFork() && !((Fork)last).chosen;
		if (worldGenerationSuspended || ActiveDirector.director.stopSpawning)
			return;

		bool isLast;
		Segment prefab = NextPrefab(out isLast);

		Vector3 end = transform.position;
		Vector3 heading = transform.forward;
		if (last != null)
		{
			float length = last.spline.length;
			end = last.spline.GetPoint(length);
			heading = last.spline.GetTangent(length);
		}
		// The prefab's spline start, in the prefab's own space, is turned (about the vertical) and
		// moved onto the end of the track.
		Vector3 start = prefab.transform.InverseTransformPoint(prefab.spline.GetPoint(0f));
		Vector3 startHeading = prefab.transform.InverseTransformDirection(prefab.spline.GetTangent(0f));
		Quaternion rotation = Quaternion.LookRotation(Flat(heading)) * Quaternion.Inverse(Quaternion.LookRotation(Flat(startHeading)));
		Vector3 position = end - rotation * start;

		Segment segment = GameObjectPool.Spawn(prefab.gameObject, position, rotation).GetComponent<Segment>();
		segment.isLastOfEnvironment = isLast;
		Transform finish = segment.transform.FindChild("finishLine");
		if (finish != null)
			finish.gameObject.SetActive(ActiveDirector.is_multi);
		if (last != null)
			last.nextSegment = segment;
		_segments.Add(segment);

		CoinSpawner spawner = segment.GetComponent<CoinSpawner>();
		if (spawner != null)
			spawner.SpawnCoinsAndBonuses();

		if (isLast && ActiveDirector.is_multi)
			ActiveDirector.director.stopSpawning = true;
	}

	/// <summary>
	/// Called by a segment the first time a runner leaves it.
	/// </summary>
	public void OnSegmentUsed(Segment segment)
	{
		if (!_segments.Contains(segment))
			return;
		// Runners leave segments in track order, so this is the farthest one left.
		_lastUsed = segment;
		if (!ActiveDirector.is_multi)
		{
			// The segment just left stays behind the runner; the older ones go.
			while (_segments[0] != segment)
			{
				GameObjectPool.Despawn(_segments[0].gameObject);
				_segments.RemoveAt(0);
			}
			if (segment.isLastOfEnvironment)
			{
				currentEnvironment = environments[(System.Array.IndexOf(environments, currentEnvironment) + 1) % environments.Length];
				currentEnvironment.PlayAmbience(null);
			}
		}
		FillAhead();
	}

	/// <summary>
	/// An item of a race pack (a mimic pack, sand) put down where the player is; the player owns
	/// it.
	/// </summary>
	public GameItem InstantiateGameItem(MetaItem item, Player player)
	{
		GameItem gameItem = GameObjectPool.Spawn(item.gameObject, player.tform.position, player.tform.rotation).GetComponent<GameItem>();
		gameItem.owner = player;
		return gameItem;
	}

	/// <summary>
	/// A coconut fired by player at target.
	/// </summary>
	public void InstantiateBullet(Bullet bullet, Player player, Player target)
	{
		Bullet shot = (Bullet)InstantiateGameItem(bullet, player);
		shot.target = target;
	}

	public void DespawnGameItem(GameItem item)
	{
		GameObjectPool.Despawn(item.gameObject);
	}

	private void FillAhead()
	{
		int lastUsed = _segments.IndexOf(_lastUsed);
		while (_segments.Count - 1 - lastUsed < segmentsAhead)
		{
			int count = _segments.Count;
			SpawnSegment();
			if (_segments.Count == count)
				break;
		}
	}

	private void BeginEnvironment(int index)
	{
		_spawnEnvironment = index;
		Environment environment = environments[index];
		_environmentLength = Random.Range(environment.minEnvironmentSegments, environment.maxEnvironmentSegments + 1);
		_environmentSpawned = 0;
	}

	/// <summary>
	/// The tutorial segments, then per environment: segments[0], random ones, lastSegment.
	/// </summary>
	private Segment NextPrefab(out bool isLast)
	{
		isLast = false;
		Environment environment = environments[_spawnEnvironment];
		if (_tutorial && _tutorialSpawned < environment.tutorialSegments.Length)
			return environment.tutorialSegments[_tutorialSpawned++];

		if (_environmentSpawned >= _environmentLength)
		{
			BeginEnvironment((_spawnEnvironment + 1) % environments.Length);
			environment = environments[_spawnEnvironment];
		}
		int k = _environmentSpawned++;
		if (k == _environmentLength - 1)
		{
			isLast = true;
			if (environment.lastSegment != null)
				return environment.lastSegment;
		}
		if (k == 0 || environment.segments.Length == 1)
			return environment.segments[0];
		return environment.segments[Random.Range(1, environment.segments.Length)];
	}

	private static Vector3 Flat(Vector3 direction)
	{
		direction.y = 0f;
		return (direction.sqrMagnitude > 0f) ? direction.normalized : Vector3.forward;
	}
}
