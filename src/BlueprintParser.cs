using System;
using System.Collections.Generic;
using System.Globalization;
using FixedMath;
using UnityEngine;

/// <summary>
/// Turns one row of a blueprint table into the blueprint registered under the parser's id in
/// DCGameManager.Instance.BlueprintManager. A row column that is absent adds no datum, except the
/// decorator lists, which are empty then.
/// </summary>
public abstract class BlueprintParser
{
	public CBlueprint blueprint;

	protected string id;

	protected BlueprintParser(string id)
	{
		this.id = id;
	}

	/// <summary>
	/// Reuses the blueprint already registered under the id (a card row with the same id adds to
	/// it, whichever table loads first), or registers a new one named by the id.
	/// </summary>
	public void Populate(Dictionary<string, object> dict, bool isStationary)
	{
		blueprint = DCGameManager.Instance.BlueprintManager.GetExistingOrNewBlueprint(id);
		blueprint.AddDatum("Is Stationary", isStationary);
		PopulateData(dict);
	}

	/// <summary>
	/// Adds this kind's datums from the row.
	/// </summary>
	protected abstract void PopulateData(Dictionary<string, object> dict);

	#region Helper Functions
	protected void AddString(Dictionary<string, object> dict, string key)
	{
		object value;
		if (dict.TryGetValue(key, out value))
		{
			blueprint.AddDatum(key, value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture));
		}
	}

	protected void AddBool(Dictionary<string, object> dict, string key)
	{
		object value;
		if (dict.TryGetValue(key, out value))
		{
			blueprint.AddDatum(key, Convert.ToBoolean(value, CultureInfo.InvariantCulture));
		}
	}

	protected void AddInt(Dictionary<string, object> dict, string key)
	{
		object value;
		if (dict.TryGetValue(key, out value))
		{
			blueprint.AddDatum(key, Convert.ToInt32(value, CultureInfo.InvariantCulture));
		}
	}

	protected void AddFloat(Dictionary<string, object> dict, string key)
	{
		object value;
		if (dict.TryGetValue(key, out value))
		{
			blueprint.AddDatum(key, Convert.ToSingle(value, CultureInfo.InvariantCulture));
		}
	}

	protected void AddFix64(Dictionary<string, object> dict, string key)
	{
		object value;
		if (dict.TryGetValue(key, out value))
		{
			blueprint.AddDatum(key, ToFix64(value));
		}
	}

	/// <summary>
	/// The column holds [x, y, z].
	/// </summary>
	protected void AddFixVector3(Dictionary<string, object> dict, string key)
	{
		object value;
		if (dict.TryGetValue(key, out value))
		{
			List<object> xyz = (List<object>)value;
			blueprint.AddDatum(key, new FixVector3(ToFix64(xyz[0]), ToFix64(xyz[1]), ToFix64(xyz[2])));
		}
	}

	/// <summary>
	/// The column holds [r, g, b, a], each 0 to 255.
	/// </summary>
	protected void AddColor32(Dictionary<string, object> dict, string key)
	{
		object value;
		if (dict.TryGetValue(key, out value))
		{
			List<object> rgba = (List<object>)value;
			blueprint.AddDatum(key, new Color32(Convert.ToByte(rgba[0]), Convert.ToByte(rgba[1]), Convert.ToByte(rgba[2]), Convert.ToByte(rgba[3])));
		}
	}

	/// <summary>
	/// Adds the row's list column as a List&lt;string&gt; datum named datumKey; a missing column
	/// gives an empty list.
	/// </summary>
	protected void AddStringList(Dictionary<string, object> dict, string column, string datumKey)
	{
		List<string> list = new List<string>();
		object value;
		if (dict.TryGetValue(column, out value) && value != null)
		{
			foreach (object item in (List<object>)value)
			{
				list.Add(Convert.ToString(item, CultureInfo.InvariantCulture));
			}
		}
		blueprint.AddDatum(datumKey, list);
	}

	private static Fix64 ToFix64(object value)
	{
		return (Fix64)Convert.ToDecimal(value, CultureInfo.InvariantCulture);
	}
	#endregion
}
