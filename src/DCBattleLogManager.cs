using System.Collections.Generic;

/// <summary>
/// The player's battle logs: the recent battles fought against the player ("defense_logs" of the
/// player's data).
/// </summary>
public class DCBattleLogManager
{
	public DCBattleLogManager()
	{
		RecentDefenseLogs = new List<DCInvasionLog>();
	}

	public List<DCInvasionLog> RecentDefenseLogs { get; private set; }

	public void LoadFromDict(Dictionary<string, object> playerDict)
	{
		RecentDefenseLogs.Clear();
		foreach (Dictionary<string, object> logDict in TFUtils.LoadList<Dictionary<string, object>>(playerDict, "defense_logs"))
		{
			DCInvasionLog log = new DCInvasionLog();
			log.LoadFromDict(logDict);
			RecentDefenseLogs.Add(log);
		}
	}
}
