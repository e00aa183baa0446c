using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by key ("!!KEY"), read from the language tables in StreamingAssets.
/// </summary>
public static class LORNETIALocalization
{
	public const string TablePath = "Localization/English.json";

	private static Dictionary<string, object> table;
	private static Dictionary<string, object> languageTable;
	private static LanguageCode tableLanguage;

	/// <summary>
	/// The key's text with its {0}, {1}... filled in from args.
	/// </summary>
	public static string GetWithArgs(string key, params object[] args)
	{
		return string.Format(Get(key), args);
	}

	/// <summary>
	/// The key's text in the game's language (Language.CurrentLanguage), else in English. A key
	/// missing from both comes back as itself, so untranslated text stays readable.
	/// </summary>
	public static string Get(string key)
	{
		if (table == null)
		{
			table = (Dictionary<string, object>)MiniJSON.Json.Deserialize(TFUtils.GetSteamingAssetsFileContent(TablePath));
		}
		if (languageTable == null || tableLanguage != Language.CurrentLanguage)
		{
			tableLanguage = Language.CurrentLanguage;
			languageTable = (Dictionary<string, object>)MiniJSON.Json.Deserialize(TFUtils.GetSteamingAssetsFileContent("Localization/" + tableLanguage + ".json"));
		}

		object text;
		if (key != null && (languageTable.TryGetValue(key, out text) || table.TryGetValue(key, out text)))
		{
			return (string)text;
		}
		return key;
	}
}
