using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Makes the attributes a card's info rows show: its level (with the next level when its XP
/// allows an upgrade), its XP towards the next level, and the numbers of its blueprint that it has
/// (energy cost, card slots, speed).
/// </summary>
public class DCUIAttributeInfoManager : Singleton<DCUIAttributeInfoManager>
{
	private static readonly string[] BlueprintAttributes = { "Energy Cost", "Card Slots", "Speed" };

	public List<DCUIAttributeInfo> GetAttributeInfos(DCCardIdentity card)
	{
		int max = card.GetMaxXP();
		bool upgradable = max > 0 && card.XP >= max;
		List<DCUIAttributeInfo> infos = new List<DCUIAttributeInfo>
		{
			new DCUIAttributeInfo { displayName = "!!ATTRIBUTE_LEVEL", iconRef = "icon_level", valueString = card.Level.ToString(CultureInfo.InvariantCulture), valueUpgradeDeltaString = "+1", isUpgradeAvailable = upgradable },
			new DCUIAttributeInfo { displayName = "!!ATTRIBUTE_XP", iconRef = "icon_xp", valueString = card.XP + "/" + max, progressValue = max > 0 ? (float)card.XP / max : 1f },
		};
		CBlueprint blueprint = DCGameManager.Instance.BlueprintManager.GetBlueprint(card.ID);
		foreach (string attribute in BlueprintAttributes)
		{
			double value;
			if (blueprint.TryGetDatum<double>(attribute, out value))
			{
				infos.Add(new DCUIAttributeInfo { displayName = attribute, valueString = value.ToString(CultureInfo.InvariantCulture) });
			}
		}
		return infos;
	}
}
