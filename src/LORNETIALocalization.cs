using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by key ("!!KEY"), read once from the language table in StreamingAssets.
/// </summary>
public static class LORNETIALocalization
{
	public const string TablePath = "Localization/English.json";

	private static Dictionary<string, object> table;

	/// <summary>
	/// A key missing from the table comes back as itself, so untranslated text stays readable.
	/// </summary>
	/// <summary>
	/// The key's text with its {0}, {1}... filled in from args.
	/// </summary>
	public static string GetWithArgs(string key, params object[] args)
	{
		return string.Format(Get(key), args);
	}

	public static string Get(string key)
	{
		if (table == null)
		{
			table = (Dictionary<string, object>)MiniJSON.Json.Deserialize(TFUtils.GetSteamingAssetsFileContent(TablePath));
		}

		object text;
		if (key != null && table.TryGetValue(key, out text))
		{
			return (string)text;
		}
		return key;
	}
}
