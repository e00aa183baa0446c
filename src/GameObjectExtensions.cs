using UnityEngine;

/// <summary>
/// Helpers called on a GameObject as their receiver.
/// </summary>
public static class GameObjectExtensions
{
	/// <summary>
	/// Instantiates the prefab as a child of this object (the parent is the receiver, unlike
	/// UnityUtils.InstantiateAsChild, which takes the prefab first).
	/// </summary>
	public static GameObject InstantiateAsChild(this GameObject parent, GameObject prefab)
	{
		return UnityUtils.InstantiateAsChild(prefab, parent);
	}
}
