using System;
using System.Globalization;

/// <summary>
/// What a gacha pack of an offer gives at a dig site level: its price, how many cards it draws
/// from its table of cards, and how many distinct rares and epics are guaranteed.
/// </summary>
[Serializable]
public class DCGachaTypeData
{
	public int DigSiteLevel;
	public string CostType;
	public int Cost;
	public int TotalCards;
	public int GuaranteedUniqueRares;
	public int GuaranteedUniqueEpics;
	public string[] Cards = new string[0];

	/// <summary>
	/// The pack draws at least one card from a table that has some.
	/// </summary>
	public bool IsPurchasable()
	{
		return TotalCards > 0 && Cards.Length > 0;
	}
}

/// <summary>
/// A gacha ("dig site") offer: its text and art, how long it waits after a purchase (Duration,
/// seconds; 0 for none), the dates it runs between (none: always), its pack type and its packs
/// by dig site level.
/// </summary>
[Serializable]
public class DCGachaEventData : DCLoadableData
{
	public string Name;
	public string Description;
	public string ImageName;
	public string ImageVFXColor;
	public string ImageVFXGrowColor;
	public int Duration;
	public string StartDate;
	public string EndDate;
	public string PackType;
	public DCGachaTypeData[] Types = new DCGachaTypeData[0];

	public override void Init()
	{
		Name = LORNETIALocalization.Get(Name);
		Description = LORNETIALocalization.Get(Description);
	}

	/// <summary>
	/// The pack of the highest dig site level the player has reached (the lowest level's below
	/// every one).
	/// </summary>
	public DCGachaTypeData GetTypeData(int digSiteLevel)
	{
		DCGachaTypeData found = Types[0];
		foreach (DCGachaTypeData type in Types)
		{
			if (type.DigSiteLevel <= digSiteLevel && type.DigSiteLevel >= found.DigSiteLevel)
			{
				found = type;
			}
		}
		return found;
	}

	/// <summary>
	/// The offer runs between its dates now (server time).
	/// </summary>
	public bool DateActive()
	{
		if (string.IsNullOrEmpty(StartDate) || string.IsNullOrEmpty(EndDate))
		{
			return false;
		}
		DateTime now = TFUtils.ServerTime;
		return now >= DateTime.Parse(StartDate, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal) && now < DateTime.Parse(EndDate, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
	}

	public DCCardGachaPackType GetPackType()
	{
		return (DCCardGachaPackType)Enum.Parse(typeof(DCCardGachaPackType), PackType);
	}
}

public class DCGachaEventDataManager : DCDataManager<DCGachaEventData>
{
	public DCGachaEventDataManager(string path)
	{
		FilePath = path;
		// handling asset loading through the Loading Manager
		Singleton<LoadingManager>.Instance.Add(this);
	}
}
