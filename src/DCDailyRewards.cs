using System.Collections.Generic;

/// <summary>
/// One reward of a daily reward day: a resource (or "GACHA_&lt;offer id&gt;", packs of that gacha)
/// and its amount.
/// </summary>
public class DCDailyRewardItemInfo
{
	public string ResourceId;
	public int Amount;
}

/// <summary>
/// The rewards of one day of the daily rewards, from its template: all of them ("AND") or one the
/// player chooses ("OR").
/// </summary>
public class DCDailyRewards
{
	public string RewardId { get; private set; }
	public int DayNumber { get; private set; }
	public string Reward_Condition { get; private set; }
	public List<DCDailyRewardItemInfo> RewardItemsList { get; private set; }

	public DCDailyRewards()
	{
		RewardId = string.Empty;
		Reward_Condition = "AND";
		RewardItemsList = new List<DCDailyRewardItemInfo>();
	}

	public DCDailyRewards(DCDailyRewardsTemplateData template) : this()
	{
		RewardId = template.ID;
		DayNumber = template.DayNumber;
		if (!string.IsNullOrEmpty(template.Reward_Condition))
		{
			Reward_Condition = template.Reward_Condition;
		}
		Add("SOFT_1", template.SOFT_1_Amount);
		Add("SOFT_2", template.SOFT_2_Amount);
		Add("SOFT_3", template.SOFT_3_Amount);
		Add("SOFT_4", template.SOFT_4_Amount);
		Add("HARD_1", template.HARD_1_Amount);
		Add("XP", template.XP_Amount);
		Add("SHOVEL", template.SHOVEL_Amount);
		if (!string.IsNullOrEmpty(template.GACHA_Id))
		{
			Add("GACHA_" + template.GACHA_Id, template.GACHA_Amount);
		}
	}

	private void Add(string resourceId, int amount)
	{
		if (amount > 0)
		{
			RewardItemsList.Add(new DCDailyRewardItemInfo { ResourceId = resourceId, Amount = amount });
		}
	}
}
