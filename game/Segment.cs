using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A piece of track, spawned from the pool by the WorldDirector. Its child "spline" (a MegaShape)
/// is the runner's path across it; the terrain triggers (obstacleTrigger, holeTrigger, lianaIn ...)
/// are its direct children. Coins and power-ups placed on it are listed here and go back to the
/// pool with it.
/// </summary>
[AddComponentMenu("Norreno Studios/World/Segment")]
public class Segment : MonoBehaviour
{
	public MegaShape spline;
	/// <summary>
	/// Where the camera goes when a cutscene trigger of the segment before hands over to this one.
	/// </summary>
	public Transform cameraDummy;
	[HideInInspector]
	public Segment nextSegment;
	[HideInInspector]
	public bool isLastOfEnvironment;

	private bool _used;
	private List<GameObject> _despawnObjects = new List<GameObject>();

	/// <summary>
	/// A segment taken from the pool starts afresh.
	/// </summary>
	protected virtual void OnEnable()
	{
		nextSegment = null;
		isLastOfEnvironment = false;
		_used = false;
	}

	void OnDisable()
	{
		foreach (GameObject go in _despawnObjects)
			GameObjectPool.Despawn(go);
		_despawnObjects.Clear();
	}

	public bool IsAFork()
	{
		return this is Fork;
	}

	/// <summary>
	/// A runner has left this segment (the first one to do so counts): the world moves on.
	/// </summary>
	public void SetAsUsed()
	{
		if (_used)
			return;
		_used = true;
		WorldDirector.instance.OnSegmentUsed(this);
	}

	public void AddObjectToDespawnObjectList(GameObject go)
	{
		_despawnObjects.Add(go);
	}
}
