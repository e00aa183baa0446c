using System;
using UnityEngine;

/// <summary>
/// The effects a hit spawns on a unit or building (DCDamageEffects): the entries of a normal hit,
/// of a critical hit and of an evaded one. Each entry spawns its prefab at the hit point at most
/// once per spacingTime.
/// </summary>
public class DCDamageEffectsData : ScriptableObject
{
	[Serializable]
	public class Entry
	{
		public GameObject prefab;
		[Tooltip("Seconds before this entry may spawn again.")]
		public float spacingTime;
		[Tooltip("Added to the hit point.")]
		public Vector3 offset;

		/// <summary>
		/// The prefab at pos (plus offset) under the world root, fetched from its pool or
		/// instantiated; null when the entry has no prefab.
		/// </summary>
		public GameObject Spawn(Vector3 pos, bool usePool)
		{
			if (prefab == null)
			{
				return null;
			}
			Transform parent = CGlobals.World_Root != null ? CGlobals.World_Root.transform : null;
			if (usePool && parent != null)
			{
				return PoolManager.FetchChild(prefab, parent, pos + offset, prefab.transform.localRotation);
			}
			GameObject obj = UnityUtils.InstantiateAsChild(prefab, parent != null ? parent.gameObject : null);
			obj.transform.position = pos + offset;
			return obj;
		}
	}

	public Entry[] entries;
	public Entry[] criticalEntries;
	public Entry[] evasionEntries;
	public bool usePool = true;

	/// <summary>
	/// The longest of the three lists: DCDamageEffects keeps one spacing clock per entry index.
	/// </summary>
	public int GetMaxEntriesCount()
	{
		return Math.Max(Length(entries), Math.Max(Length(criticalEntries), Length(evasionEntries)));
	}

	private static int Length(Entry[] list)
	{
		return list != null ? list.Length : 0;
	}
}
