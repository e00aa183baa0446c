using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The battle's cutscenes: the intro before the attack and the outro after it. Each is a prefab
/// whose animations drive its cutscene objects through their clips' events; its entity proxies
/// show the battle's own heroes, gate and train.
/// </summary>
public static class DCBattleCutscenes
{
	public const string IntroPrefabName = "Cutscene_Intro";
	public const string OutroPrefabName = "Cutscene_Outro";

	public static void PlayIntro(Action onDone)
	{
		Play(IntroPrefabName, onDone);
	}

	public static void PlayOutro(Action onDone)
	{
		Play(OutroPrefabName, onDone);
	}

	/// <summary>
	/// Instantiates the cutscene, sets up its proxies and starts the clip of each of its
	/// animations that has one; when the clip of its root has ended, removes it and calls back.
	/// </summary>
	private static void Play(string prefabName, Action onDone)
	{
		GameObject cutscene = UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab(prefabName), CGlobals.World_Root);
		CutsceneEntityProxy.SetupAllProxies();
		Animation[] animations = cutscene.GetComponentsInChildren<Animation>();
		for (int i = 0; i < animations.Length; i++)
		{
			if (animations[i].clip != null)
			{
				animations[i].Play();
			}
		}
		DCGameManager.Instance.StartCoroutine(WaitForEnd(cutscene, cutscene.GetComponent<Animation>(), onDone));
	}

	private static IEnumerator WaitForEnd(GameObject cutscene, Animation timeline, Action onDone)
	{
		while (timeline != null && timeline.isPlaying)
		{
			yield return null;
		}
		UnityEngine.Object.Destroy(cutscene);
		if (onDone != null)
		{
			onDone();
		}
	}
}
