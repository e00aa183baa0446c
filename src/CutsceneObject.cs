using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An object of a cutscene, driven by the events of the cutscene's clips. Every live one is listed
/// in AllCutsceneObjects from its Awake until it is destroyed, so that what stands in a cutscene
/// can be found together (the entity proxies are set up from the list).
/// </summary>
public class CutsceneObject : MonoBehaviour
{
	public static readonly List<CutsceneObject> AllCutsceneObjects = new List<CutsceneObject>();

	protected virtual void Awake()
	{
		AllCutsceneObjects.Add(this);
	}

	protected virtual void OnDestroy()
	{
		AllCutsceneObjects.Remove(this);
	}

	/// <summary>
	/// Plays the named clip on the animation, on this object or under it, that holds that clip.
	/// </summary>
	public void PlayAnimation(string clipName)
	{
		Animation[] animations = GetComponentsInChildren<Animation>(true);
		for (int i = 0; i < animations.Length; i++)
		{
			if (animations[i][clipName] != null)
			{
				animations[i].Play(clipName);
				return;
			}
		}
		Debug.LogWarning("Cutscene object '" + name + "' has no animation with the clip '" + clipName + "'.");
	}
}
