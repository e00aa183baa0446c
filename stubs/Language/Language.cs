// Stand-in for the M2H Localization package's Language class (the package is absent here): texts by key from the game's key table, StreamingAssets/Localization/<language>.json.
using System.Collections.Generic;
using System.IO;

/// <summary>The languages the game has a key table for.</summary>
public enum LanguageCode
{
    English,
    Spanish
}

public static class Language
{
    static Dictionary<string, object> table;

    /// <summary>The language the texts are in.</summary>
    public static LanguageCode CurrentLanguage { get; private set; }

    /// <summary>The game's texts are in the language from now on.</summary>
    public static void SwitchLanguage(LanguageCode language)
    {
        CurrentLanguage = language;
        table = null;
    }

    /// <summary>The key's text; a key missing from the table comes back as itself.</summary>
    public static string Get(string key)
    {
        if (table == null)
            table = (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(UnityEngine.Application.streamingAssetsPath, "Localization", CurrentLanguage + ".json")));
        object text;
        return key != null && table.TryGetValue(key, out text) ? (string)text : key;
    }
}
