using System.Collections.Generic;
using CPools;
using UnityEngine;

/// <summary>
/// Pools of instances by prefab: a fetched instance comes from its prefab's pool (a new one when
/// the pool is empty), and a released one goes back to its pool. The instance's IPoolSpawn
/// components are told of both.
/// </summary>
public static class PoolManager
{
	private static Dictionary<GameObject, CGameObjectPool> pools = new Dictionary<GameObject, CGameObjectPool>();
	private static Dictionary<GameObject, GameObject> poolParents = new Dictionary<GameObject, GameObject>();
	private static Dictionary<GameObject, CGameObjectPool> owners = new Dictionary<GameObject, CGameObjectPool>();

	public static GameObject FetchChild(GameObject prefab, Transform parent)
	{
		GameObject obj = Retrieve(prefab, parent);
		obj.transform.SetParent(parent, false);
		Spawned(obj);
		return obj;
	}

	/// <summary>
	/// As above, placed at the world position and rotation.
	/// </summary>
	public static GameObject FetchChild(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
	{
		GameObject obj = Retrieve(prefab, parent);
		obj.transform.SetParent(parent, false);
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		Spawned(obj);
		return obj;
	}

	public static void Release(GameObject obj)
	{
		CGameObjectPool pool;
		if (owners.TryGetValue(obj, out pool))
		{
			owners.Remove(obj);
			foreach (IPoolSpawn spawn in obj.GetComponentsInChildren<IPoolSpawn>(true))
			{
				spawn.OnDespawn();
			}
			pool.Restore(obj);
		}
		else
		{
			Object.Destroy(obj);
		}
	}

	/// <summary>
	/// Forgets every pool and the instances they lent.
	/// </summary>
	public static void Clear()
	{
		pools.Clear();
		owners.Clear();
		poolParents.Clear();
	}

	private static GameObject Retrieve(GameObject prefab, Transform parent)
	{
		CGameObjectPool pool;
		GameObject poolParent;
		// A pool whose parent is gone (the scene it lived in was destroyed) lost its idle objects
		// with it, so a new one is made.
		if (!pools.TryGetValue(prefab, out pool) || !poolParents.TryGetValue(prefab, out poolParent) || poolParent == null)
		{
			pool = new CGameObjectPool(prefab, parent.gameObject, 4, true);
			pools[prefab] = pool;
			poolParents[prefab] = parent.gameObject;
		}
		GameObject obj = pool.Retrieve();
		owners[obj] = pool;
		return obj;
	}

	private static void Spawned(GameObject obj)
	{
		foreach (IPoolSpawn spawn in obj.GetComponentsInChildren<IPoolSpawn>(true))
		{
			spawn.OnSpawn();
		}
	}
}
