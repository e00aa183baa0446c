using System.Collections.Generic;

/// <summary>
/// One chat message: who sent it (PlayerId "n/a" for the system), their name and level, the text
/// and when (seconds since 1970).
/// </summary>
public class CChatEntry
{
	public string PlayerId;
	public string Name;
	public string PlayerLevel;
	public string Message;
	public long UnixTimestamp;

	public Dictionary<string, object> ToDict()
	{
		return new Dictionary<string, object> { { "player_id", PlayerId }, { "name", Name }, { "level", PlayerLevel }, { "message", Message }, { "timestamp", UnixTimestamp } };
	}

	public static CChatEntry FromDict(Dictionary<string, object> dict)
	{
		return new CChatEntry
		{
			PlayerId = TFUtils.LoadString(dict, "player_id"),
			Name = TFUtils.LoadString(dict, "name"),
			PlayerLevel = TFUtils.TryLoadString(dict, "level", null),
			Message = TFUtils.LoadString(dict, "message"),
			UnixTimestamp = TFUtils.LoadLong(dict, "timestamp"),
		};
	}
}
