/*
 * Turns numbers into display strings (whole quantities, K/M/B/T abbreviations with a digit cap,
 * percentages, durations, currency) and parses currency text back to decimal. FormatQuantity
 * floors and then hands off to the abbreviation routine when a digit cap is given.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

public static class DCFormat
{
	public static string FormatQuantity(double qty, int digitMax = 0)
	{
		qty = Math.Floor(qty);

		if(digitMax < 1)
		{
			return qty.ToString("n0");
		}

		return FormatAmountSignificantDigitsToString(qty, digitMax);
	}

	public static string FormatAmountSignificantDigitsToString(double amount, int digitMax = 4, bool showComma = false)
	{
		// len is the digit count of the integer part: 1234567 gives 7.
		int len = (int)Math.Floor(Math.Log10(amount) + 1);
		if (len > digitMax)
		{
			string down = showComma ? "n" : "f";
			string suffix;
			int thousand;
			if (len < 7)
			{
				suffix = "K";
				thousand = len - 3;
			}
			else if (len < 10)
			{
				suffix = "M";
				thousand = len - 6;
			}
			else if (len < 13)
			{
				suffix = "B";
				thousand = len - 9;
			}
			else
			{
				suffix = "T";
				thousand = len - 12;
			}

			// Example: 1234567 with digitMax 4 gives len 7, suffix M, thousand 1, digitDecimal 3
			// and digitBase 3. Then floor(1234567/10^3) is 1234, divided by 10^3 is 1.234, printed
			// as 1.234M. The floor truncates rather than rounds.
			int digitDecimal = digitMax - thousand;

			if (digitDecimal < 1) digitDecimal = 1;

			int digitBase = (len < 15) ? (len - thousand - digitDecimal) : (14 - digitMax);

			amount = Math.Floor(amount / Math.Pow(10, digitBase));
			amount = amount / Math.Pow(10, digitDecimal);
			return amount.ToString(down + digitDecimal) + suffix;
		}
		return amount.ToString(showComma ? "n0":"f0");
	}

	public static string FormatPercentage(float val, int places = 0)
	{
		string s = string.Empty;

		if(places > -1)
		{
			s = places.ToString();
		}

		val *= 100.0f;
		return val.ToString("N" + s) + "%";
	}

	public static string FormatDuration(long seconds, bool isMiniTime=false)
	{
		if (isMiniTime) {
			return GetMiniTime (seconds);
		} else {
			return GetFormattedTimeToTwoPlaces (seconds);
		}
	}

	public static string GetFormattedTimeToTwoPlaces(long seconds)
	{
		return TFUtils.DurationToString((int) seconds);
	}

	public static string GetMiniTime(long seconds)
	{
		// Only the largest nonzero unit is shown: 3725 seconds shows just the hours, and 125 shows
		// just 2 minutes.
		long hours 		= seconds / 3600;
		long minutes	= seconds % 3600 / 60;
		long secs		= seconds % 3600 % 60;
		StringBuilder sb = new StringBuilder(string.Empty);

		if(hours > 0) // For time durations >= hour
		{
			sb.Append(hours + LORNETIALocalization.Get("!!FORMAT_TIME_SHORT_HOURS"));
		}
		else if(minutes > 0) // For time durations >= minute
		{
			sb.AppendFormat("{0}{1}", minutes, LORNETIALocalization.Get("!!FORMAT_TIME_SHORT_MINUTES"));
		}
	    else // Whole numbers less than minute
		{
			sb.AppendFormat("{0}{1}" , secs, LORNETIALocalization.Get("!!FORMAT_TIME_SHORT_SECONDS"));
		}
		return sb.ToString();
	}

	public static string FormatCurrency(float amount)
	{
		if (amount <= 0) return LORNETIALocalization.Get("!!FREE");

		return string.Format("{0:N2}", amount);
	}

	public static decimal ToDecimalFromCurrency(string s)
	{
		try
		{
			return System.Decimal.Parse(s);
		}
		catch
		{
			// If direct parsing throws, every character except digits, dots and minus signs is
			// removed and parsing is tried again. A second failure is not caught.
			string clean = Regex.Replace(s, "[^\\d.-]", string.Empty);
			return System.Decimal.Parse(clean);
		}
	}
}
