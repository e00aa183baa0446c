using System.Globalization;
using UnityEngine;

/// <summary>
/// Helpers the game's screens share.
/// </summary>
public static class LORNETIAUtils
{
	/// <summary>
	/// The colour of a hex string "RRGGBB" or "RRGGBBAA" ("#" before it allowed); white when it is
	/// not one.
	/// </summary>
	public static Color HexStringColorParse(string hex)
	{
		hex = (hex ?? string.Empty).TrimStart('#');
		uint value;
		if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
		{
			return Color.white;
		}
		if (hex.Length == 6)
		{
			value = (value << 8) | 0xFF;
		}
		return new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
	}
}
