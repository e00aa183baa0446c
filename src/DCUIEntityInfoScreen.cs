using System;
using UnityEngine;

/// <summary>
/// A building's info ("EntityInfo"): its name and level and, in its upgrade form, what the next
/// level costs and takes, with the button that begins the upgrade.
/// </summary>
public class DCUIEntityInfoScreen : CUIScreen
{
	public UILabel nameLabel;
	public UILabel levelLabel;
	public GameObject upgradeForm;
	public UILabel upgradeCostLabel;
	public UILabel upgradeTimeLabel;
	public UIButton upgradeButton;

	public CGameEntity Entity { get; private set; }

	public override void Setup()
	{
		upgradeButton.onClick.Add(new EventDelegate(() =>
		{
			DCGameManager.Instance.Player.BuildingUpgradeManager.BeginUpgrade(Entity, false);
			DCGameManager.Instance.UIManager.QueuePopTo(Id, true);
		}));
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
			CBuildingUpgradeJob job = DCGameManager.Instance.Player.BuildingUpgradeManager.GetUpgradeJob(Entity.Id);
			upgradeCostLabel.text = job.UpgradeCosts.ToString();
			upgradeTimeLabel.text = TFUtils.DurationToString(job.UpgradeDuration);
		}
		base.PushScreen(info, pushCompleteCallback);
	}

	/// <summary>
	/// The player has the hard currency that rushing the entity's upgrade costs now; when not, a
	/// message says so.
	/// </summary>
	public static bool CanAffordRushUpgradeCost(string entityId, string callerName)
	{
		int price = DCGameManager.Instance.Player.BuildingUpgradeManager.GetUpgradeJob(entityId).RemainingRushCost;
		if (DCGameManager.Instance.Player.ResourceManager.GetResource(AnalyticsManager.HardCurrency).GetAmount() >= price)
		{
			return true;
		}
		Debug.LogWarning(callerName + ": can't afford the rush of " + entityId + " for " + price);
		DCGameManager.Instance.UIManager.GetScreen<CUIGameMessageScreen>("GameMessage").AddMessage(LORNETIALocalization.Get("!!NOT_ENOUGH_HARD_1"));
		return false;
	}
}
