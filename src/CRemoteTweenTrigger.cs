using System;
using UnityEngine;

/// <summary>
/// Plays named groups of tweens (e.g. "Show", "Hide") from one place.
/// </summary>
public class CRemoteTweenTrigger : MonoBehaviour
{
	[Serializable]
	public class TweenGroup
	{
		public string name;
		public UITweener[] tweens = new UITweener[0];
	}

	public TweenGroup[] groups = new TweenGroup[0];

	private TweenGroup played;

	/// <summary>
	/// Plays the group's tweens from their start, forward or backward.
	/// </summary>
	public void Play(string groupName, bool forward)
	{
		played = Array.Find(groups, group => group.name == groupName);
		if (played == null)
		{
			return;
		}
		foreach (UITweener tween in played.tweens)
		{
			tween.Play(forward);
			tween.ResetToBeginning();
		}
	}

	/// <summary>
	/// How long the group played last takes, delays included.
	/// </summary>
	public float GetLongestDuration()
	{
		float longest = 0f;
		if (played != null)
		{
			foreach (UITweener tween in played.tweens)
			{
				longest = Mathf.Max(longest, tween.delay + tween.duration);
			}
		}
		return longest;
	}
}
