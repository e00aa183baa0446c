using System;
using System.Collections.Generic;
using System.Globalization;
using FixedMath;

/// <summary>
/// The data of one entity, view or card kind, loaded from the blueprint tables: values (datums)
/// by key. Adding a datum under a key that exists replaces it.
/// </summary>
public class CBlueprint
{
	private Dictionary<string, object> datums = new Dictionary<string, object>();

	public CBlueprint()
	{
	}

	public void AddDatum(string key, object value)
	{
		datums[key] = value;
	}

	public bool DatumExists(string key)
	{
		return datums.ContainsKey(key);
	}

	/// <summary>
	/// Throws when the key is missing or the value is not a T; numbers held as another number
	/// type (e.g. a long read from JSON) are converted, and a number or its text to a Fix64.
	/// </summary>
	public T GetDatum<T>(string key)
	{
		object datum;
		if (!datums.TryGetValue(key, out datum))
		{
			throw new KeyNotFoundException(string.Format("Blueprint '{0}' has no datum '{1}'.", Name, key));
		}

		T value;
		if (!TryConvert(datum, out value))
		{
			throw new InvalidCastException(string.Format("Blueprint '{0}' datum '{1}' is a {2}, not a {3}.", Name, key, datum.GetType().Name, typeof(T).Name));
		}
		return value;
	}

	/// <summary>
	/// False, with the default value, when the key is missing or the value is not a T; as in
	/// GetDatum, a number held as another number type is converted (and a number or its text to a
	/// Fix64).
	/// </summary>
	public bool TryGetDatum<T>(string key, out T value)
	{
		object datum;
		if (datums.TryGetValue(key, out datum) && TryConvert(datum, out value))
		{
			return true;
		}
		value = default(T);
		return false;
	}

	/// <summary>
	/// A copy of every datum, for dumps and logs.
	/// </summary>
	public Dictionary<string, object> DebugDict
	{
		get { return new Dictionary<string, object>(datums); }
	}

	private string Name
	{
		get
		{
			object name;
			return datums.TryGetValue("Name", out name) ? Convert.ToString(name) : "(unnamed)";
		}
	}

	private static bool IsNumber(Type type)
	{
		TypeCode code = Type.GetTypeCode(type);
		return !type.IsEnum && code >= TypeCode.SByte && code <= TypeCode.Decimal;
	}

	private static bool TryConvert<T>(object datum, out T value)
	{
		if (datum is T)
		{
			value = (T)datum;
			return true;
		}
		if (datum == null && default(T) == null)
		{
			value = default(T);
			return true;
		}
		Fix64TypeConverter toFix64 = new Fix64TypeConverter();
		if (typeof(T) == typeof(Fix64) && datum != null && toFix64.CanConvertFrom(datum.GetType()))
		{
			value = (T)toFix64.ConvertFrom(null, CultureInfo.InvariantCulture, datum);
			return true;
		}
		if (datum != null && IsNumber(datum.GetType()) && IsNumber(typeof(T)))
		{
			try
			{
				value = (T)Convert.ChangeType(datum, typeof(T), CultureInfo.InvariantCulture);
				return true;
			}
			catch (FormatException)
			{
			}
			catch (InvalidCastException)
			{
			}
			catch (OverflowException)
			{
			}
		}
		value = default(T);
		return false;
	}
}
