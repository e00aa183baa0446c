using UnityEngine;

/// <summary>
/// Helpers over the engine's transforms.
/// </summary>
public static class UnityExtensions
{
	/// <summary>
	/// Destroys every child of the transform (at the end of the frame, as Destroy does), and
	/// detaches them at once so that new children may take their place.
	/// </summary>
	public static void DestroyAllChildren(Transform parent)
	{
		for (int i = parent.childCount - 1; i >= 0; i--)
		{
			Transform child = parent.GetChild(i);
			child.SetParent(null, false);
			Object.Destroy(child.gameObject);
		}
	}
}
