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
	/// The signed-in player's id (null before login).
	/// </summary>
	public string PlayerID { get; private set; }

	/// <summary>
	/// Logs the player in to the game server; the callback gets the reply ("user_id", and the
	/// player's data under "player").
	/// </summary>
	public void Login(MessageCallback callback)
	{
		Debug.Log("SessionManager: logging in");
		Multiplayer.Multiplayer.Login(theSession, (success, data) =>
		{
			if (success)
			{
				PlayerID = TFUtils.LoadString(data, "user_id");
			}
			callback(success, data);
		});
	}

	/// <summary>
	/// Reads a JSON data file under StreamingAssets (path relative to it) as MiniJSON gives it
	/// (T is Dictionary&lt;string, object&gt; or List&lt;object&gt;); useLocal changes nothing, as in
	/// GetJsonUtilityAsset. Null when the file is missing.
	/// </summary>
	public T GetJsonAsset<T>(string path, bool useLocal) where T : class
	{
		string json = TFUtils.GetSteamingAssetsFileContent(path);
		return json == null ? null : (T)MiniJSON.Json.Deserialize(json);
	}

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
