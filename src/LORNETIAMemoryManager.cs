/*
 * Singleton that frees unused assets, either on a memory warning message or when a caller runs its
 * coroutine. The busy flag keeps runs from overlapping. Each run waits until the resource manager
 * has no loads in progress, unloads queued asset bundles when bundles are in use, then unloads
 * unused resources and forces a garbage collection.
 */
using System.Collections;
using UnityEngine;
using System;

public class LORNETIAMemoryManager : LORNETIASingleton<LORNETIAMemoryManager> {
	public bool busy { get; private set; }
	
	void Start () {
		name = "LORNETIAMemoryManager";
	}
	
	void applicationDidReceiveMemoryWarning(string msg) {
		Debug.Log("applicationDidReceiveMemoryWarning " + msg);
		if (!busy) {
			StartCoroutine(UnloadUnusedAssetsCoroutine());
		}
	}
	
	public IEnumerator UnloadUnusedAssetsCoroutine(string log = "") {
		// An empty argument gives the default log text; otherwise the caller's text is appended
		// after "from".
		if (log == string.Empty) {
			log = "Resources.Unload triggered from LORNETIAMemoryManager";
		} else {
			log = "Resources.Unload triggered from " + log;
		}
		Debug.Log(log);
		if (!busy) {
			busy = true;
			// Yields one frame per check so in-flight loads can finish before the assets they need
			// are unloaded.
			while (LORNETIASingleton<LORNETIAResourceManager>.HasInstance && LORNETIASingleton<LORNETIAResourceManager>.Instance.currentlyLoadingCount > 0) {
				Debug.LogWarning("UnloadUnusedAssetsCoroutine waiting on load: " + LORNETIASingleton<LORNETIAResourceManager>.Instance.currentlyLoadingCount);
				yield return null;
			}
			if (LORNETIASingleton<LORNETIAResourceManager>.Instance.IsUsingAssetBundles()) {
				LORNETIASingleton<LORNETIAAssetBundleManager>.Instance.UnloadQueuedAssetBundles();
			}
			AsyncOperation ao = Resources.UnloadUnusedAssets();
			if (ao != null) {
				yield return ao;
			}
			GC.Collect();
			busy = false;
		}
	}
}
