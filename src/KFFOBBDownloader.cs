/*
 * Waits for the Android expansion (OBB) file, then reports through an optional callback and
 * destroys its own GameObject. With the manifest flag off it reports success at once. With no
 * storage path it reports failure. Otherwise it starts a fetch if the main file is missing and
 * polls until that file appears.
 */
using UnityEngine;
using System.Collections;
using System;

public class KFFOBBDownloader : MonoBehaviour {

	public void DownloadOBB (Action<bool, string> doneCallback = null){
		bool support_obb = KFFCSUtils.GetManifestKeyBool("support_obb");
		if (!support_obb) {
			if (doneCallback != null) {
				doneCallback(true, null);	
			}
			DestroySelf();
			return;
		}
		string storagePath = GooglePlayDownloader.GetExpansionFilePath();

		if (storagePath == null) {
			if (doneCallback != null) {
				doneCallback(false, "External storage is not available!");	
			}
			DestroySelf();
			return;
		}

		if (GooglePlayDownloader.GetMainOBBPath(storagePath) == null) {
			GooglePlayDownloader.FetchOBB();
		}
		StartCoroutine(loadLevel(storagePath, doneCallback));

	}

	protected IEnumerator loadLevel(string StoragePath, Action<bool, string> doneCallback) {
		string mainPath;
		do {
			// Polls every half second with no timeout, so the callback fires only once the main
			// file path resolves.
			yield return new WaitForSeconds(0.5f);
			mainPath = GooglePlayDownloader.GetMainOBBPath(StoragePath);
		} while (mainPath == null);
		if (doneCallback != null) {
			doneCallback(true, null);	
		}
		DestroySelf ();
	}
	
	void DestroySelf() {
		Destroy(gameObject);
	}
}
