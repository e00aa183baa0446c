using System;
using UnityEngine;

/// <summary>
/// The player's resources on a HUD; a gather flies an amount from a point of the screen to its
/// resource's row.
/// </summary>
public class DCUIResourcesDisplay : MonoBehaviour
{
	public float gatherTime = 0.5f;

	/// <summary>
	/// Flies amount of the resource from worldStart (UI world space) to the display, then calls
	/// back.
	/// </summary>
	public void DisplayGather(string resourceType, Vector3 worldStart, int amount, Action onDone)
	{
		GameObject gather = new GameObject("Gather " + resourceType + " " + amount);
		gather.transform.SetParent(transform, false);
		gather.transform.position = worldStart;
		TweenPosition tween = TweenPosition.Begin(gather, gatherTime, Vector3.zero, false);
		tween.AddOnFinished(() =>
		{
			Destroy(gather);
			if (onDone != null)
			{
				onDone();
			}
		});
	}
}
