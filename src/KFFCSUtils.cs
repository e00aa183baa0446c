using System.Collections.Generic;

/// <summary>
/// Helpers of the app's build: the keys of its manifest.
/// </summary>
public static class KFFCSUtils
{
	/// <summary>
	/// The app manifest's keys, under StreamingAssets.
	/// </summary>
	public const string ManifestPath = "Settings/Manifest.json";

	/// <summary>
	/// The manifest key's flag; false when the manifest lacks it.
	/// </summary>
	public static bool GetManifestKeyBool(string key)
	{
		Dictionary<string, object> manifest = (Dictionary<string, object>)MiniJSON.Json.Deserialize(TFUtils.GetSteamingAssetsFileContent(ManifestPath));
		return TFUtils.LoadBool(manifest, key, false);
	}
}
