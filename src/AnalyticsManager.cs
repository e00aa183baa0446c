using System.Collections.Generic;

/// <summary>
/// Reports the player's building upgrades (with the currencies held before and after), level-ups,
/// gacha packs, new cards and daily rewards to the analytics service.
/// </summary>
public class AnalyticsManager
{
	/// <summary>
	/// The currency the game sells; the soft currencies come from the resource-type table.
	/// </summary>
	public const string HardCurrency = "HARD_1";

	/// <summary>
	/// An upgrade started: the server's reply to the request (its job and the resources left).
	/// </summary>
	public void LogBuildingUpgradeStart(Dictionary<string, object> returnData)
	{
		Dictionary<string, object> job = TFUtils.LoadDict(returnData, "building_upgrade_job");
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["entity_id"] = TFUtils.LoadString(job, "entity_id");
		parameters["target_level"] = TFUtils.LoadInt(job, "current_upgrade_level") + 1;
		parameters["resources_after"] = TFUtils.TryLoadDict(returnData, "updated_resources");
		Analytics.AnalyticsService.LogEvent("BuildingUpgradeStart", parameters);
	}

	/// <summary>
	/// The player reached a level.
	/// </summary>
	public void LogPlayerLevelUp(int level)
	{
		Analytics.AnalyticsService.LogEvent("PlayerLevelUp", new Dictionary<string, object> { { "level", level } });
	}

	/// <summary>
	/// A gacha pack of the offer was bought.
	/// </summary>
	public void LogGachaDigSite(string offerId)
	{
		Analytics.AnalyticsService.LogEvent("GachaDigSite", new Dictionary<string, object> { { "offer_id", offerId } });
	}

	/// <summary>
	/// A card was found for the first time, in a pack of the offer.
	/// </summary>
	public void LogNewCard(string cardName, string offerId)
	{
		Analytics.AnalyticsService.LogEvent("NewCard", new Dictionary<string, object> { { "card", cardName }, { "offer_id", offerId } });
	}

	/// <summary>
	/// The day's daily reward was claimed.
	/// </summary>
	public void LogDailyRewardClaimed(DCDailyRewards reward)
	{
		Analytics.AnalyticsService.LogEvent("DailyRewardClaimed", new Dictionary<string, object> { { "reward_id", reward.RewardId }, { "day", reward.DayNumber } });
	}

	/// <summary>
	/// A daily reward opened a gacha pack.
	/// </summary>
	public void LogGachaDailyReward(string gachaId)
	{
		Analytics.AnalyticsService.LogEvent("GachaDailyReward", new Dictionary<string, object> { { "gacha_id", gachaId } });
	}

	/// <summary>
	/// The player's currencies now (type to amount), to compare with those after a server reply.
	/// </summary>
	public Dictionary<string, object> PlayerCurrencySnapshotUnserialized()
	{
		List<string> currencies = new List<string>(DCGameManager.Instance.MiscDataManager.GetDataManager<DCResourceTypesDataManager>().SoftResourceTypes);
		currencies.Add(HardCurrency);
		Dictionary<string, object> snapshot = new Dictionary<string, object>();
		foreach (string currency in currencies)
		{
			CResource resource = DCGameManager.Instance.Player.ResourceManager.GetResource(currency);
			snapshot[currency] = resource != null ? resource.GetAmount() : 0;
		}
		return snapshot;
	}

	/// <summary>
	/// An upgrade finished (waited out, rushed or bought instantly), with its rewards and the
	/// currencies before and after.
	/// </summary>
	public void LogBuildingUpgradeComplete(CBuildingUpgradeJob job, ResourceGob rewards, Dictionary<string, object> resourcesBefore, Dictionary<string, object> resourcesAfter, bool rushed, bool instant)
	{
		Dictionary<string, object> rewardAmounts = new Dictionary<string, object>();
		foreach (string resourceType in rewards.GetResourceTypes())
		{
			rewardAmounts[resourceType] = rewards.GetAmount(resourceType);
		}
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["entity_id"] = job.EntityId;
		parameters["level"] = job.CurrentUpgradeLevel;
		parameters["rewards"] = rewardAmounts;
		parameters["resources_before"] = resourcesBefore;
		parameters["resources_after"] = resourcesAfter;
		parameters["rushed"] = rushed;
		parameters["instant"] = instant;
		Analytics.AnalyticsService.LogEvent("BuildingUpgradeComplete", parameters);
	}
}
