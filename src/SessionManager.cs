using System;
using UnityEngine;

/// <summary>
/// The player's session with the game server, and the data files the game reads through it.
/// </summary>
public class SessionManager : Singleton<SessionManager>
{
	/// <summary>
	/// The session passed with every server request.
	/// </summary>
	public Multiplayer.Session theSession = new Multiplayer.Session();

	/// <summary>
	/// Reads a data file under StreamingAssets (path relative to it) into T through JsonUtility.
	/// JsonUtility reads only an object at the top, so the file holds its rows under key, the
	/// field of T that receives them (e.g. {"d": [...]}). There are no downloaded data files here,
	/// so useLocal changes nothing: the copy in StreamingAssets is the one read. Null when the
	/// file is missing.
	/// </summary>
	public T GetJsonUtilityAsset<T>(string path, string key, bool useLocal)
	{
		string json = TFUtils.GetSteamingAssetsFileContent(path);
		if (json == null)
		{
			return default(T);
		}
		return JsonUtility.FromJson<T>(json);
	}
}
