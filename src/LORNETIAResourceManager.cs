using System;
using UnityEngine;

/// <summary>
/// Loads the game's assets by resource path (from the Resources folder; there are no asset
/// bundles here).
/// </summary>
public class LORNETIAResourceManager : LORNETIASingleton<LORNETIAResourceManager>
{
	/// <summary>
	/// The loads in flight; unused assets are unloaded only when none is (see
	/// LORNETIAMemoryManager).
	/// </summary>
	public int currentlyLoadingCount;

	/// <summary>
	/// False: assets come from the Resources folder.
	/// </summary>
	public bool IsUsingAssetBundles()
	{
		return false;
	}

	/// <summary>
	/// Null when nothing is at the path, as Resources.Load.
	/// </summary>
	public UnityEngine.Object LoadResource(string path)
	{
		currentlyLoadingCount++;
		UnityEngine.Object resource = Resources.Load(path);
		currentlyLoadingCount--;
		if (resource == null)
		{
			Debug.LogWarning("LORNETIAResourceManager: no resource at " + path);
		}
		return resource;
	}

	/// <summary>
	/// Every fresh instance of a loaded prefab goes through here before use. Objects loaded from
	/// the Resources folder come out whole, so there is nothing to mend.
	/// </summary>
	public static void FixInstantiatedObject(GameObject go)
	{
	}
}
