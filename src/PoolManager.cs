using System.Collections.Generic;
using CPools;
using UnityEngine;

/// <summary>
/// Pools of instances by prefab: a fetched instance comes from its prefab's pool (a new one when
/// the pool is empty), and a released one goes back to its pool.
/// </summary>
public static class PoolManager
{
	private static Dictionary<GameObject, CGameObjectPool> pools = new Dictionary<GameObject, CGameObjectPool>();
	private static Dictionary<GameObject, CGameObjectPool> owners = new Dictionary<GameObject, CGameObjectPool>();

	public static GameObject FetchChild(GameObject prefab, Transform parent)
	{
		CGameObjectPool pool;
		if (!pools.TryGetValue(prefab, out pool))
		{
			pool = new CGameObjectPool(prefab, parent.gameObject, 4, true);
			pools[prefab] = pool;
		}
		GameObject obj = pool.Retrieve();
		obj.transform.SetParent(parent, false);
		owners[obj] = pool;
		return obj;
	}

	public static void Release(GameObject obj)
	{
		CGameObjectPool pool;
		if (owners.TryGetValue(obj, out pool))
		{
			owners.Remove(obj);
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
	}
}
