using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses instances of prefabs (segments, fruits, power-ups, race items). Spawned objects live
/// under the pool's object; a despawned one is deactivated and handed out again by the next Spawn
/// of its prefab, so its OnEnable runs on each reuse. The pool object is made on first use.
/// </summary>
public class GameObjectPool : MonoBehaviour
{
	private static GameObjectPool _instance = null;

	private Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();
	private Dictionary<GameObject, Stack<GameObject>> _free = new Dictionary<GameObject, Stack<GameObject>>();
	private HashSet<GameObject> _despawned = new HashSet<GameObject>();

	private static GameObjectPool instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("GameObjectPool").AddComponent<GameObjectPool>();
			}
			return _instance;
		}
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		GameObjectPool pool = instance;
		Stack<GameObject> free;
		if (pool._free.TryGetValue(prefab, out free))
		{
			while (free.Count > 0)
			{
				GameObject reused = free.Pop();
				pool._despawned.Remove(reused);
				// A pooled object destroyed meanwhile is dropped.
				if (reused == null)
					continue;
				reused.transform.parent = pool.transform;
				reused.transform.position = position;
				reused.transform.rotation = rotation;
				reused.SetActive(true);
				return reused;
			}
		}
		GameObject go = (GameObject)Instantiate(prefab, position, rotation);
		go.name = prefab.name;
		go.transform.parent = pool.transform;
		pool._prefabOf[go] = prefab;
		return go;
	}

	/// <summary>
	/// Gives an object back. Twice is harmless; an object the pool did not make is destroyed.
	/// </summary>
	public static void Despawn(GameObject go)
	{
		if (go == null || _instance == null)
			return;
		GameObject prefab;
		if (!_instance._prefabOf.TryGetValue(go, out prefab))
		{
			Destroy(go);
			return;
		}
		if (_instance._despawned.Contains(go))
			return;
		go.SetActive(false);
		Stack<GameObject> free;
		if (!_instance._free.TryGetValue(prefab, out free))
		{
			free = new Stack<GameObject>();
			_instance._free[prefab] = free;
		}
		free.Push(go);
		_instance._despawned.Add(go);
	}

	/// <summary>
	/// Gives back everything spawned and still active, e.g. the whole track before a new game.
	/// </summary>
	public static void DespawnAllActiveChildren()
	{
		if (_instance == null)
			return;
		Transform root = _instance.transform;
		List<GameObject> active = new List<GameObject>();
		for (int i = 0; i < root.childCount; i++)
		{
			if (root.GetChild(i).gameObject.activeSelf)
				active.Add(root.GetChild(i).gameObject);
		}
		foreach (GameObject go in active)
			Despawn(go);
	}
}
