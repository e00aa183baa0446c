/*
 * Interact-strip button that offers to rush a building's running upgrade. It shows only when the
 * editor-mode strip is off, an upgrade job is in progress and the owner has a town building view
 * decorator. A click opens the rush prompt with the job, and accepting it rushes the upgrade only
 * if the affordability check passes.
 */
using UnityEngine;

public class DCUIInteractStripRushButton : CUIInteractStripButton
{
	public override void UpdateVisibility()
	{
		bool isVisible = true;

		if (DCGlobals.ShowEditorModeInteractStrip)
		{
			isVisible = false;
		}

		CBuildingUpgradeManager upgradeManager = DCGameManager.Instance.Player.BuildingUpgradeManager;
		CBuildingUpgradeJob job = upgradeManager.GetUpgradeJob(Owner.GameEntity.Id);
		if (job == null || !job.UpgradeInProgress)
		{
			isVisible = false;
		}

		DCTownBuildingViewDecorator decorator;
		bool success = Owner.TryLookupDecorator<DCTownBuildingViewDecorator>(out decorator);
		if (!success)
		{
			isVisible = false;
		}
        IsVisible = isVisible;
	}
	
	public override void ClickEvent()
	{
		base.ClickEvent();
		
		CBuildingUpgradeManager upgradeManager = DCGameManager.Instance.Player.BuildingUpgradeManager;
		CBuildingUpgradeJob job = upgradeManager.GetUpgradeJob(Owner.GameEntity.Id);
		int price = job.RemainingRushCost;

		string title = LORNETIALocalization.Get("!!BUILDING_UPGRADE_RUSH_TITLE");
		string description = string.Format(LORNETIALocalization.Get("!!BUILDING_UPGRADE_RUSH_DESC"), Owner.GameEntity.DisplayName);


                Singleton<SimplePopupController>.Instance.ShowRushBuildingUpgradePrompt(title, description,
                                                                                        HandleRushButtonClickedAndValidated, job, "InteractStripRushButton.ClickEvent()");

		
	}

	/// <summary>
	/// Affordability is checked here, when the player accepts, and not when the prompt opens.
	/// </summary>
	private void HandleRushButtonClickedAndValidated()
	{
		// Validate that we can make the purchase
		if (!DCUIEntityInfoScreen.CanAffordRushUpgradeCost(Owner.GameEntity.Id, this.name))
		{
			return;
		}

		// Reached only when the rush cost check passes; otherwise the earlier return leaves the
		// upgrade running.
		DCGameManager.Instance.Player.BuildingUpgradeManager.RushUpgrade(Owner.GameEntity);
	}
}
