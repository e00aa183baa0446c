/*
 * Tears down a running game and restarts it. Start calls Execute, which stops coroutines on other
 * behaviours, destroys scene objects except this one and a few kept by name, then releases
 * singletons and static caches and frees unused assets. It then schedules LoadScene to load
 * loadSceneName. The executed flag turns later Execute calls into no-ops, so the teardown and the
 * reload happen at most once per instance.
 */
using System;
using UnityEngine;

public class DCAppUnload : MonoBehaviour
{
	/// <summary>
	/// Seconds to wait after the teardown before LoadScene runs; Execute clamps negative values to
	/// zero.
	/// </summary>
	public float reloadDelaySecs;

	private bool executed;
	public int loadSceneIndex = 1;
	public string loadSceneName = "DinoCityGame";

	private void Awake()
	{
		// Makes the runtime console visible so the teardown's Debug.Log lines can be read;
		// DestroyAllSceneGameObjects keeps the object named RuntimeConsoleLog.
		if (RuntimeConsoleLog.Instance != null)
		{
			RuntimeConsoleLog.Instance.show = true;
		}
	}

	private void Start()
	{
		Execute();
	}

	public void Execute()
	{
		if (!executed)
		{
			Debug.Log("Start App Unload.");

			// Coroutines are stopped before their objects are destroyed and before the singletons
			// and caches they might use are released.
			KillAllCoroutines();
			Debug.Log("Kill All Coroutines.");

			DestroyAllSceneGameObjects();
			Debug.Log("Destroy All Scene Game Objects.");

			UnloadSingletons();
			Debug.Log("Unload Singletons.");

			SQUtils.FlushCache();
			Debug.Log("Flush Cache.");

			CPrefabs.Uninitialize();
			Debug.Log("CPrefabs Uninitialized.");

			CDecoratorFactory.UnloadDecorators();
			Debug.Log("Unload Decorators.");

			CBlobShadowManager.Uninit();
			Debug.Log("CBlobShadowManager Uninit.");

			CSplatterMeshManager.Uninit();
			Debug.Log("CSplatterMeshManager Uninit.");

			CGlobals.Unload();
			Debug.Log("CGlobals Unload.");

			DCGlobals.Unload();
			Debug.Log("DCGlobals Unload.");

			// Runs after every destroy and release above, so assets that only those objects
			// referenced are no longer held.
			Resources.UnloadUnusedAssets();
			Debug.Log("Unload Unused Assets.");

			executed = true;
			Debug.Log("Finished App Unload.");

			// Invoke by method name needs this component to survive, which is why
			// DestroyAllSceneGameObjects skips its own GameObject. For example, a reloadDelaySecs
			// of -1 becomes a 0 second delay.
			Invoke("LoadScene", Mathf.Max(reloadDelaySecs, 0f));
		}
	}

	private void KillAllCoroutines()
	{
		// FindObjectsOfTypeAll also returns inactive behaviours, so their coroutines are stopped
		// too. This component is skipped, and destroyed entries compare equal to null and are
		// skipped.
		MonoBehaviour[] resources = Resources.FindObjectsOfTypeAll<MonoBehaviour>() as MonoBehaviour[];
		foreach (MonoBehaviour res in resources)
		{
			if (res == this)
			{
				continue;
			}
			if (res == null)
			{
				continue;
			}
			res.StopAllCoroutines();
		}
	}

	private void DestroyAllSceneGameObjects()
	{
		// Inactive objects are included. Survivors are kept either by reference (this object) or
		// by exact name, and Destroy only takes effect at the end of the frame.
		UnityEngine.Object[] resources = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as UnityEngine.Object[];
		int count = resources.Length;

		for (int i = 0; i < count; i++)
		{
			GameObject itemGO = resources[i] as GameObject;
			if (itemGO == null)
			{
				continue;
			}
			// Don't unload this script.
			if (itemGO == gameObject)
			{
				continue;
			}
			// Don't unload Facebook UU
			if (itemGO.name == "UnityFacebookSDKPlugin")
			{
				continue;
			}
			// Don't unload console
			if (itemGO.name == "RuntimeConsoleLog")
			{
				continue;
			}
			Destroy(itemGO);
		}
	}

	private void UnloadSingletons()
	{
		// Each singleton is released only if its instance exists; LoadingManager first unloads
		// everything it holds before releasing itself.
		if (DCGameManager.Instance != null)
		{
			DCGameManager.Instance.UnloadSingleton();
		}
		if (LoadingManager.Instance != null)
		{
			LoadingManager.Instance.UnloadAll(true);
			LoadingManager.Instance.UnloadSingleton();
		}
		if (SessionManager.Instance != null)
		{
			SessionManager.Instance.UnloadSingleton();
		}
		if (DCMultiplayer.Instance != null)
		{
			DCMultiplayer.Instance.UnloadSingleton();
		}
		if (CChatManager.Instance != null)
		{
			CChatManager.Instance.UnloadSingleton();
		}
		if (PubNubManager.Instance != null)
		{
			PubNubManager.Instance.UnloadSingleton();
		}
		if (PlayerInfoScript.Instance != null)
		{
			PlayerInfoScript.Instance.UnloadSingleton();
		}
		if (DCUIAttributeInfoManager.Instance != null)
		{
			DCUIAttributeInfoManager.Instance.UnloadSingleton();
		}
		if (DCUIEditorHelper.Instance != null)
		{
			DCUIEditorHelper.Instance.UnloadSingleton();
		}
		if (SimplePopupController.Instance != null)
		{
			SimplePopupController.Instance.UnloadSingleton();
		}
		if (DCUIEditorHelper.Instance != null)
		{
			DCUIEditorHelper.Instance.UnloadSingleton();
		}
		DetachedSingleton<BehaviorTreeLib.BehaviorTreeManager>.UnloadSingleton();
	}

	private void LoadScene()
	{
		LORNETIASingleton<LORNETIASceneManager>.Instance.LoadLevel(loadSceneName);
	}
}
