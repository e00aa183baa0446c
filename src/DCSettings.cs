using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The game's settings (debug switches, town-mode and deployment overrides), read from the
/// settings file by <see cref="DCGlobals.Load"/>. A key missing from the file leaves its default.
/// </summary>
public class DCSettings
{
	public bool Debug_EnableFTUE;
	public bool Debug_ShowDailyReward;
	public bool Debug_ShowLevelIcons;
	public bool Debug_ShowHealthMeterText;
	public bool Debug_PlaytestOverride;
	public bool Debug_ShowLeaderboardRewards;
	public bool Debug_AllowLeaderboardAttacks;

	/// <summary>
	/// A gate card id that replaces the saved gate when the player owns it; empty for none.
	/// </summary>
	public string Active_Gate_Override;
	public string Headquarters_Name;
	public float Fly_Height;

	/// <summary>
	/// Entity name to the level it is shown at instead of its saved one; null when the file has none.
	/// </summary>
	public Dictionary<string, object> TownMode_BuildingLevelOverrides;

	/// <summary>
	/// Entity name to the highest level it may be upgraded to.
	/// </summary>
	public Dictionary<string, object> TownMode_BuildingMaxLevelOverrides;

	/// <summary>
	/// Seconds that a resource collection's drops may take.
	/// </summary>
	public float TownMode_MaxCollectionTime;

	/// <summary>
	/// Card name to its energy cost (boxed int), in place of the card table's.
	/// </summary>
	public Dictionary<string, object> Deployment_EnergyCostOverrides;

	public DCSettings(Dictionary<string, object> dict)
	{
		Debug_EnableFTUE = TFUtils.LoadBool(dict, "Debug_EnableFTUE", false);
		Debug_ShowDailyReward = TFUtils.LoadBool(dict, "Debug_ShowDailyReward", false);
		Debug_ShowLevelIcons = TFUtils.LoadBool(dict, "Debug_ShowLevelIcons", false);
		Debug_ShowHealthMeterText = TFUtils.LoadBool(dict, "Debug_ShowHealthMeterText", false);
		Debug_PlaytestOverride = TFUtils.LoadBool(dict, "Debug_PlaytestOverride", false);
		Debug_ShowLeaderboardRewards = TFUtils.LoadBool(dict, "Debug_ShowLeaderboardRewards", false);
		Debug_AllowLeaderboardAttacks = TFUtils.LoadBool(dict, "Debug_AllowLeaderboardAttacks", false);

		Active_Gate_Override = TFUtils.TryLoadString(dict, "Active_Gate_Override", string.Empty);
		Headquarters_Name = TFUtils.TryLoadString(dict, "Headquarters_Name", string.Empty);
		Fly_Height = dict.ContainsKey("Fly_Height") ? Convert.ToSingle(dict["Fly_Height"], CultureInfo.InvariantCulture) : 0f;

		TownMode_BuildingLevelOverrides = TFUtils.TryLoadDict(dict, "TownMode_BuildingLevelOverrides");
		TownMode_BuildingMaxLevelOverrides = TFUtils.TryLoadDict(dict, "TownMode_BuildingMaxLevelOverrides") ?? new Dictionary<string, object>();
		TownMode_MaxCollectionTime = dict.ContainsKey("TownMode_MaxCollectionTime") ? Convert.ToSingle(dict["TownMode_MaxCollectionTime"], CultureInfo.InvariantCulture) : 0f;

		// The card loader casts these values straight to int, so they are stored as ints.
		Deployment_EnergyCostOverrides = new Dictionary<string, object>();
		Dictionary<string, object> costs = TFUtils.TryLoadDict(dict, "Deployment_EnergyCostOverrides");
		if (costs != null)
		{
			foreach (string name in costs.Keys)
			{
				Deployment_EnergyCostOverrides[name] = TFUtils.LoadInt(costs, name);
			}
		}
	}
}
