using System;
using System.Collections.Generic;

/// <summary>
/// The world map's zones ("MapZones"), each open once the player reaches its level (the lowest
/// unlock level of its nodes); the zone a row activates is the one selected.
/// </summary>
public class DCUIMapZonesScreen : CUIScreen
{
	public UIGrid zones;

	public string SelectedZone { get; private set; }

	public override void PushScreen(ScreenInfo info, Action<CUIScreen> pushCompleteCallback)
	{
		UnityExtensions.DestroyAllChildren(zones.transform);
		Dictionary<string, int> unlockLevels = new Dictionary<string, int>();
		foreach (DCMapNodeTemplateData template in DCGameManager.Instance.MiscDataManager.GetDataManager<DCMapNodeTemplateDataManager>().Templates)
		{
			int level;
			unlockLevels[template.Zone] = unlockLevels.TryGetValue(template.Zone, out level) ? Math.Min(level, template.UnlockLevel) : template.UnlockLevel;
		}
		foreach (KeyValuePair<string, int> zone in unlockLevels)
		{
			UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab("MapZone_Item"), zones.gameObject).GetComponent<DCUIMapZoneItemCard>().Setup(zone.Key, DCGameManager.Instance.Player.Level < zone.Value, this);
		}
		base.PushScreen(info, pushCompleteCallback);
	}

	public string CalculateZoneStatus(string zoneId, bool zoneLocked)
	{
		return LORNETIALocalization.Get(zoneLocked ? "!!ZONE_LOCKED" : "!!ZONE_OPEN");
	}

	public void Activate(string zoneId)
	{
		SelectedZone = zoneId;
	}
}
