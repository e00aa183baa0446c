// Stand-in for the Google Play OBB Downloader plug-in (no device or store here): the device's external storage is a folder of this machine, and a fetch puts the main expansion file there at once.
using System;
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	/// <summary>Stand-in only: the app's version code, part of the expansion files' names.</summary>
	const int VersionCode = 1;

	/// <summary>Stand-in only: the folder of the device's external storage; null when none is mounted.</summary>
	public static string ExternalStorage = Path.Combine(AppContext.BaseDirectory, "ExternalStorage");

	/// <summary>The folder of the app's expansion files, or null without external storage.</summary>
	public static string GetExpansionFilePath()
	{
		return ExternalStorage == null ? null : Path.Combine(ExternalStorage, "Android", "obb", Application.identifier);
	}

	/// <summary>The main expansion file in that folder, or null when it is not there.</summary>
	public static string GetMainOBBPath(string expansionFilePath)
	{
		string path = Path.Combine(expansionFilePath, "main." + VersionCode + "." + Application.identifier + ".obb");
		return File.Exists(path) ? path : null;
	}

	/// <summary>Downloads the main expansion file from the store into its folder.</summary>
	public static void FetchOBB()
	{
		string folder = GetExpansionFilePath();
		Directory.CreateDirectory(folder);
		File.WriteAllBytes(Path.Combine(folder, "main." + VersionCode + "." + Application.identifier + ".obb"), new byte[0]);
		Debug.Log("GooglePlayDownloader: main expansion file fetched");
	}
}
