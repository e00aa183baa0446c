using System;
using System.Collections.Generic;

/// <summary>
/// One battle fought against the player's outpost, as the server logs it.
/// </summary>
public class DCInvasionLog
{
	public enum InvaderTypeId
	{
		pve,
		pvp
	}

	public InvaderTypeId InvaderType { get; private set; }
	public int InvaderLevel { get; private set; }
	public string InvaderDisplayName { get; private set; }
	public DateTime TimeStamp { get; private set; }
	/// <summary>
	/// The world-map node that was attacked.
	/// </summary>
	public string NodeId { get; private set; }

	/// <summary>
	/// Reads "invader_type" ("pve" or "pvp"), "invader_level", "invader_name", "timestamp"
	/// (milliseconds since 1970) and "node_id".
	/// </summary>
	public void LoadFromDict(Dictionary<string, object> dict)
	{
		InvaderType = (InvaderTypeId)Enum.Parse(typeof(InvaderTypeId), TFUtils.LoadString(dict, "invader_type"));
		InvaderLevel = TFUtils.LoadInt(dict, "invader_level");
		InvaderDisplayName = TFUtils.LoadString(dict, "invader_name");
		TimeStamp = TFUtils.FromServerTimestamp(TFUtils.LoadLong(dict, "timestamp"));
		NodeId = TFUtils.LoadString(dict, "node_id");
	}
}
