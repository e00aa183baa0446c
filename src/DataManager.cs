using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The base of the data managers whose rows fill themselves from dictionaries. The file
/// (FilePath, under StreamingAssets) holds a JSON array of row objects; each row becomes a new T,
/// is filled by <see cref="ILoadableData.Populate"/> and is found by its ID.
/// </summary>
public abstract class DataManager<T> : IDataManager where T : ILoadableData, new()
{
	protected DataManager() {}

	protected Dictionary<string, T> Database = new Dictionary<string, T>();
	protected T[] DatabaseArray = new T[0];

	public string FilePath { get; set; }

	public bool IsLoaded { get; set; }

	/// <summary>
	/// Reads and parses the file, then runs PostLoad. IsLoaded is set before PostLoad, as in
	/// DCDataManager. A file that is missing or not a JSON array leaves the manager unloaded.
	/// </summary>
	public virtual IEnumerator Load()
	{
		IsLoaded = false;

		List<object> rows = MiniJSON.Json.Deserialize(TFUtils.GetSteamingAssetsFileContent(FilePath)) as List<object>;
		if (rows == null)
		{
			Debug.LogError(GetType().Name + ": " + FilePath + " is not a JSON array of rows");
			yield break;
		}
		ParseRows(rows);

		IsLoaded = true;
		// does nothing unless overridden
		PostLoad();
		yield return null;
	}

	protected virtual void PostLoad() {}

	/// <summary>
	/// Replaces the table with the given rows (each a Dictionary&lt;string, object&gt;). A later row
	/// with the same ID is the one found by that ID; rows with no ID are kept in the array only.
	/// </summary>
	protected void ParseRows(List<object> rows)
	{
		List<T> parsed = new List<T>();
		Database.Clear();

		foreach (object row in rows)
		{
			T data = new T();
			data.Populate((Dictionary<string, object>)row);
			parsed.Add(data);

			if (!string.IsNullOrEmpty(data.ID))
			{
				Database[data.ID] = data;
			}
		}

		DatabaseArray = parsed.ToArray();
	}

	/// <summary>
	/// Returns the entire database array at once.
	/// </summary>
	public T[] GetDatabase()
	{
		return DatabaseArray;
	}

	public virtual void Unload()
	{
		Database.Clear();
		DatabaseArray = new T[0];
		IsLoaded = false;
	}
}
