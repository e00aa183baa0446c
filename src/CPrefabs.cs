/*
 * Builds a table from prefab name to resource path out of JSON manifests in streaming assets. It
 * loads each prefab by name on its first request and caches it. Names are lower-cased at every
 * entry point, so lookups ignore case. Initialize must run before any lookup. Uninitialize clears
 * both tables and sets them to null, so lookups fail until Initialize runs again.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.Collections.Generic;

// Holds all prefabs for the game. Unloads them when done with them.
public static class CPrefabs {

	/// <summary>
	/// Cache of loaded prefabs keyed by lower-cased name, filled on demand by GetPrefab.
	/// </summary>
	private static Dictionary<string, UnityEngine.Object> Prefabs;
	private static bool initialized;

	// Loads all prefab paths from the given prefab data paths that are streaming assets.
	public static void Initialize(List<string> prefabJsonPaths)
	{		
		// A second call is ignored, so a changed manifest list takes effect only after
		// Uninitialize.
		if (initialized)
		{
			Debug.LogWarning("Tried initalizing CPrefabs when it was already initialized. Make sure you uninitalize first if you actually want to do this.");
			return;
		}
		
		Paths = new Dictionary<string, string>();
		Prefabs = new Dictionary<string, UnityEngine.Object>();
		
		foreach (var prefabJsonPath in prefabJsonPaths)
		{
			string jsonPath = prefabJsonPath;
			string jsonContent = TFUtils.GetSteamingAssetsFileContent(jsonPath);
			// Deserialize into dict
			Dictionary<string, object> dict = (Dictionary<string, object>)MiniJSON.Json.Deserialize(jsonContent);
			
			foreach(KeyValuePair<string, object> pair in dict)
			{
				string key = pair.Key.ToLower();
				string value = pair.Value.ToString();
				// Later manifests override earlier ones: when two files list the same key, the
				// path from the last file wins.
				if(Paths.ContainsKey(key))
					Paths.Remove(key);
				
				Paths.Add(key, value);	
			}
		}
		
		initialized = true;
	}
	
	// Unloads all prefabs and stops using them.
	public static void Uninitialize()
	{
		initialized = false;
		
		// Runs before the tables are set to null, because it iterates over Paths.
		RemoveAllPrefabs();
		
		if (Paths != null) {
			Paths.Clear();
			Paths = null;
		}
		if (Prefabs != null) {
			Prefabs.Clear();
			Prefabs = null;
		}
	}
		
	// Returns true if the prefab exists.
	public static bool Exists(string name) {
		name = name.ToLower();
		return Paths.ContainsKey(name);
	}
	
	// Returns the prefab from the list, loads if required.
	public static GameObject GetPrefab(string name) {
		name = name.ToLower();
		if (Prefabs.ContainsKey(name)) {
			return (GameObject)Prefabs[name];
		}
		
		if (!Paths.ContainsKey(name)) {
			Debug.LogError(string.Format("{0} does not contain a path for prefab {1}. Do you need to rebuild the prefab manifest?\nAll currently registered prefabs: {2}", typeof(CPrefabs).Name, name, UnityUtils.DictionaryToString(Paths)));
		}
		
		string path = Paths[name];
		// The prefab is loaded through the singleton resource manager, and the cast expects the
		// loaded resource to be a GameObject.
		GameObject prefab = (GameObject)LORNETIASingleton<LORNETIAResourceManager>.Instance.LoadResource(path);
		Prefabs.Add(name, prefab);
		return prefab;
	}
	
	public static T GetPrefab<T>(string name) where T : MonoBehaviour {
		GameObject go = GetPrefab(name);
		// GetComponent returns null when the prefab lacks the component, so this method can return
		// null.
		T comp = go.GetComponent<T>();
		return comp;
	}
	
	public static void RemovePrefab(string name) {
		name = name.ToLower();
		UnityEngine.Object tmp = null;
		// Only the cache entry is dropped. The asset itself is freed later by
		// Resources.UnloadUnusedAssets if nothing else refers to it.
		if (Prefabs.TryGetValue(name, out tmp)) {
			Prefabs.Remove(name);
			tmp = null;
		}
	}
	
	public static void RemoveAllPrefabs() {
		if (Paths != null) {
			List<string> keys = new List<string>( Paths.Keys );
			foreach (string key in keys) {
				RemovePrefab(key);
			}
			// Unloads assets that are no longer referenced now that their cache entries are gone.
			Resources.UnloadUnusedAssets();
		}
	}
	
	/// <summary>
	/// Manifest table from lower-cased prefab name to resource path; null until Initialize runs.
	/// </summary>
	private static Dictionary<string, string> Paths = null;
}
