using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using FixedMath;
using UnityEngine;

/// <summary>
/// Readers for the dictionaries that JSON data and server replies come in, and time helpers.
/// Load* read a value that must be there (a missing key throws KeyNotFoundException) unless
/// given a default; TryLoad* give the default (null unless given) when the key is missing.
/// Numbers are converted whatever their boxed type (long, double or a numeric string).
/// </summary>
public static class TFUtils
{
	private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	private static object LoadValue(Dictionary<string, object> dict, string key)
	{
		object value;
		if (!dict.TryGetValue(key, out value))
		{
			throw new KeyNotFoundException("Missing key '" + key + "' in " + DebugDictToString(dict));
		}
		return value;
	}

	public static string LoadString(Dictionary<string, object> dict, string key)
	{
		return Convert.ToString(LoadValue(dict, key), CultureInfo.InvariantCulture);
	}

	public static string TryLoadString(Dictionary<string, object> dict, string key, string defaultValue)
	{
		return dict.ContainsKey(key) ? LoadString(dict, key) : defaultValue;
	}

	public static int LoadInt(Dictionary<string, object> dict, string key)
	{
		return Convert.ToInt32(LoadValue(dict, key), CultureInfo.InvariantCulture);
	}

	public static int LoadInt(Dictionary<string, object> dict, string key, int defaultValue)
	{
		return dict.ContainsKey(key) ? LoadInt(dict, key) : defaultValue;
	}

	public static int? TryLoadInt(Dictionary<string, object> dict, string key, int? defaultValue = null)
	{
		return dict.ContainsKey(key) ? LoadInt(dict, key) : defaultValue;
	}

	public static long LoadLong(Dictionary<string, object> dict, string key)
	{
		return Convert.ToInt64(LoadValue(dict, key), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The number is read as a float first, so the value is the float nearest the data's.
	/// </summary>
	public static Fix64 LoadFix64FromFloat(Dictionary<string, object> dict, string key)
	{
		return (Fix64)Convert.ToSingle(LoadValue(dict, key), CultureInfo.InvariantCulture);
	}

	public static bool LoadBool(Dictionary<string, object> dict, string key, bool defaultValue)
	{
		object value;
		if (!dict.TryGetValue(key, out value))
			return defaultValue;
		if (value is bool)
			return (bool)value;
		return LoadBool(Convert.ToString(value, CultureInfo.InvariantCulture), defaultValue);
	}

	/// <summary>
	/// "true"/"false" in any case, or a number (non-zero is true); empty or other text gives the
	/// default.
	/// </summary>
	public static bool LoadBool(string value, bool defaultValue)
	{
		if (string.IsNullOrEmpty(value))
			return defaultValue;

		bool result;
		if (bool.TryParse(value.Trim(), out result))
			return result;

		double number;
		if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			return number != 0;

		return defaultValue;
	}

	public static Dictionary<string, object> LoadDict(Dictionary<string, object> dict, string key)
	{
		return (Dictionary<string, object>)LoadValue(dict, key);
	}

	/// <summary>
	/// Null when the key is missing.
	/// </summary>
	public static Dictionary<string, object> TryLoadDict(Dictionary<string, object> dict, string key)
	{
		return dict.ContainsKey(key) ? LoadDict(dict, key) : null;
	}

	public static List<T> LoadList<T>(Dictionary<string, object> dict, string key)
	{
		List<T> list = new List<T>();
		foreach (object item in (List<object>)LoadValue(dict, key))
		{
			list.Add((T)item);
		}
		return list;
	}

	private static long serverTimestamp = -1;
	private static float serverTimestampLearnedAt;

	/// <summary>
	/// The current time on the game server's clock (UTC): the time the last server reply gave,
	/// plus the game's real time since then (the device's clock until a reply has come).
	/// </summary>
	public static DateTime ServerTime
	{
		get { return serverTimestamp < 0 ? DateTime.UtcNow : FromServerTimestamp(serverTimestamp).AddSeconds(Time.unscaledTime - serverTimestampLearnedAt); }
	}

	/// <summary>
	/// Sets the server's clock from a reply's time (milliseconds since 1970-01-01 UTC).
	/// </summary>
	public static void SetServerTime(long milliseconds)
	{
		serverTimestamp = milliseconds;
		serverTimestampLearnedAt = Time.unscaledTime;
	}

	/// <summary>
	/// The MD5 hash of the text's UTF-8 bytes, in lower-case hex.
	/// </summary>
	public static string ToMD5String(string text)
	{
		using (MD5 md5 = MD5.Create())
		{
			StringBuilder hex = new StringBuilder();
			foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
			{
				hex.Append(b.ToString("x2"));
			}
			return hex.ToString();
		}
	}

	/// <summary>
	/// Whole seconds since 1970-01-01 UTC.
	/// </summary>
	public static int EpochTime(DateTime time)
	{
		return (int)(time.ToUniversalTime() - Epoch).TotalSeconds;
	}

	/// <summary>
	/// The UTC time of whole seconds since 1970-01-01 UTC (the inverse of EpochTime).
	/// </summary>
	public static DateTime EpochToDateTime(int seconds)
	{
		return Epoch.AddSeconds(seconds);
	}

	/// <summary>
	/// The UTC time of a server timestamp given in milliseconds since 1970-01-01 UTC.
	/// </summary>
	public static DateTime FromServerTimestamp(long milliseconds)
	{
		return Epoch.AddMilliseconds(milliseconds);
	}

	/// <summary>
	/// The text of a file under StreamingAssets; null (with an error logged) when it is missing.
	/// </summary>
	public static string GetSteamingAssetsFileContent(string path)
	{
		string fullPath = Path.Combine(Application.streamingAssetsPath, path);
		if (!File.Exists(fullPath))
		{
			Debug.LogError("StreamingAssets file not found: " + path);
			return null;
		}
		return File.ReadAllText(fullPath);
	}

	/// <summary>
	/// A duration in its two largest units, e.g. "1h 5m", "5m 30s" or "30s" (unit letters from
	/// the localization table).
	/// </summary>
	public static string DurationToString(int seconds)
	{
		if (seconds < 0)
			seconds = 0;

		int hours = seconds / 3600;
		int minutes = seconds % 3600 / 60;
		int secs = seconds % 60;
		string h = LORNETIALocalization.Get("!!FORMAT_TIME_SHORT_HOURS");
		string m = LORNETIALocalization.Get("!!FORMAT_TIME_SHORT_MINUTES");
		string s = LORNETIALocalization.Get("!!FORMAT_TIME_SHORT_SECONDS");

		if (hours > 0)
			return hours + h + " " + minutes + m;
		if (minutes > 0)
			return minutes + m + " " + secs + s;
		return secs + s;
	}

	/// <summary>
	/// The dictionary as JSON text, for logs.
	/// </summary>
	public static string DebugDictToString(Dictionary<string, object> dict)
	{
		return MiniJSON.Json.Serialize(dict);
	}
}
