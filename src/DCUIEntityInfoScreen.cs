using System;
using UnityEngine;

/// <summary>
/// A building's info ("EntityInfo"): its name and level and, in its upgrade form, what the next
/// level costs and takes, with the button that begins the upgrade (the gems paying for what the
/// player lacks, at the skip cost shown), and the gems that upgrade it at once, with their button.
/// </summary>
public class DCUIEntityInfoScreen : CUIScreen
{
	public UILabel nameLabel;
	public UILabel levelLabel;
	public GameObject upgradeForm;
	public UILabel upgradeCostLabel;
	public UILabel upgradeTimeLabel;
	public UIButton upgradeButton;
	public UILabel skipCostLabel;
	public UILabel instantCostLabel;
	public UIButton instantButton;

	public CGameEntity Entity { get; private set; }

	public override void Setup()
	{
		upgradeButton.onClick.Add(new EventDelegate(() =>
		{
			int skipCost = Job.GetResourceSkipCost(PlayerResources());
			if (skipCost == 0 || CanAffordHardCurrency(skipCost, Entity.Id, "DCUIEntityInfoScreen"))
			{
				DCGameManager.Instance.Player.BuildingUpgradeManager.BeginUpgrade(Entity, skipCost > 0);
				DCGameManager.Instance.UIManager.QueuePopTo(Id, true);
			}
		}));
		instantButton.onClick.Add(new EventDelegate(() =>
		{
			if (CanAffordHardCurrency(Job.InstantCost, Entity.Id, "DCUIEntityInfoScreen"))
			{
				DCGameManager.Instance.Player.BuildingUpgradeManager.InstantUpgrade(Entity);
				DCGameManager.Instance.UIManager.QueuePopTo(Id, true);
			}
		}));
	}

	private CBuildingUpgradeJob Job
	{
		get { return DCGameManager.Instance.Player.BuildingUpgradeManager.GetUpgradeJob(Entity.Id); }
	}

	/// <summary>
	/// The currencies the player holds.
	/// </summary>
	private static ResourceGob PlayerResources()
	{
		ResourceGob have = new ResourceGob();
		have.LoadFromDict(DCGameManager.Instance.AnalyticsManager.PlayerCurrencySnapshotUnserialized());
		return have;
	}

	/// <summary>
	/// info: "ent", the entity; "upgrade", whether to show the upgrade form.
	/// </summary>
	public override void PushScreen(ScreenInfo info, Action<CUIScreen> pushCompleteCallback)
	{
		Entity = info.Get<CGameEntity>("ent");
		nameLabel.text = Entity.DisplayName;
		levelLabel.text = Entity.CurrentUpgradeLevel.ToString();
		bool upgrade = info.Get<bool>("upgrade");
		upgradeForm.SetActive(upgrade);
		if (upgrade)
		{
			CBuildingUpgradeJob job = Job;
			upgradeCostLabel.text = job.UpgradeCosts.ToString();
			upgradeTimeLabel.text = TFUtils.DurationToString(job.UpgradeDuration);
			int skipCost = job.GetResourceSkipCost(PlayerResources());
			skipCostLabel.text = skipCost > 0 ? AnalyticsManager.HardCurrency + ": " + skipCost : string.Empty;
			instantCostLabel.text = AnalyticsManager.HardCurrency + ": " + job.InstantCost;
		}
		base.PushScreen(info, pushCompleteCallback);
	}

	/// <summary>
	/// The player has the hard currency that rushing the entity's upgrade costs now; when not, a
	/// message says so.
	/// </summary>
	public static bool CanAffordRushUpgradeCost(string entityId, string callerName)
	{
		return CanAffordHardCurrency(DCGameManager.Instance.Player.BuildingUpgradeManager.GetUpgradeJob(entityId).RemainingRushCost, entityId, callerName);
	}

	/// <summary>
	/// The player has the hard currency of the price for the entity; when not, a message says so.
	/// </summary>
	public static bool CanAffordHardCurrency(int price, string entityId, string callerName)
	{
		if (DCGameManager.Instance.Player.ResourceManager.GetResource(AnalyticsManager.HardCurrency).GetAmount() >= price)
		{
			return true;
		}
		Debug.LogWarning(callerName + ": can't afford " + price + " " + AnalyticsManager.HardCurrency + " for " + entityId);
		DCGameManager.Instance.UIManager.GetScreen<CUIGameMessageScreen>("GameMessage").AddMessage(LORNETIALocalization.Get("!!NOT_ENOUGH_HARD_1"));
		return false;
	}
}
