using System;
using System.Collections.Generic;

/// <summary>
/// The player's daily rewards: the days (from the daily reward table), the day to collect next
/// and when it may be collected ("daily_reward" of the server's data).
/// </summary>
public class DCDailyRewardManager
{
	public DCDailyRewardManager()
	{
		Rewards = new List<DCDailyRewards>();
	}

	public List<DCDailyRewards> Rewards { get; private set; }

	/// <summary>
	/// The index in Rewards of the day to collect next (today).
	/// </summary>
	public int NextCollectionIndex { get; private set; }

	public DateTime NextRewardTime { get; private set; }

	/// <summary>
	/// The time until today's reward may be collected, in whole seconds rounded up (negative once
	/// it may).
	/// </summary>
	public TimeSpan RemainingTime
	{
		get { return TimeSpan.FromSeconds(Math.Ceiling((NextRewardTime - TFUtils.ServerTime).TotalSeconds)); }
	}

	public bool isDailyRewardReady;

	/// <summary>
	/// Reads "daily_reward" ("next_collection_index", "next_reward_time" in milliseconds since
	/// 1970); keeps what it has when the key is absent.
	/// </summary>
	public void LoadFromDict(Dictionary<string, object> dict)
	{
		Dictionary<string, object> daily = TFUtils.TryLoadDict(dict, "daily_reward");
		if (daily == null)
		{
			return;
		}
		Rewards.Clear();
		foreach (DCDailyRewardsTemplateData day in DCGameManager.Instance.MiscDataManager.GetDataManager<DCDailyRewardsTemplateManager>().Days)
		{
			Rewards.Add(new DCDailyRewards(day));
		}
		NextCollectionIndex = TFUtils.LoadInt(daily, "next_collection_index");
		NextRewardTime = TFUtils.FromServerTimestamp(TFUtils.LoadLong(daily, "next_reward_time"));
	}

	public DCDailyRewards GetReward(string rewardId)
	{
		return Rewards.Find(reward => reward.RewardId == rewardId);
	}

	public string GetRewardType(string rewardId)
	{
		return GetReward(rewardId).Reward_Condition;
	}

	/// <summary>
	/// The day's rewards, resource (or "GACHA_&lt;offer id&gt;") to amount.
	/// </summary>
	public Dictionary<string, int> GetMultipleRewardsList(string rewardId)
	{
		Dictionary<string, int> items = new Dictionary<string, int>();
		foreach (DCDailyRewardItemInfo item in GetReward(rewardId).RewardItemsList)
		{
			items[item.ResourceId] = item.Amount;
		}
		return items;
	}

	/// <summary>
	/// Today's reward was claimed: it is no longer ready, and the next day is the one to collect.
	/// </summary>
	public void ClaimReward()
	{
		isDailyRewardReady = false;
		NextCollectionIndex = (NextCollectionIndex + 1) % Rewards.Count;
	}
}
