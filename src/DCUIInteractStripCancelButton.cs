/*
 * Interact-strip button that offers to cancel a building's running upgrade. It shows only when the
 * editor-mode strip is off, the owner's entity has an upgrade job in progress and the owner has a
 * town building view decorator. A click opens a confirmation prompt that lists half the upgrade
 * cost, and only accepting it calls CancelUpgrade.
 */
using UnityEngine;

public class DCUIInteractStripCancelButton : CUIInteractStripButton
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
		// The amount shown to the player is the job's upgrade cost divided by two.
		ResourceGob cancellationCost = job.UpgradeCosts / 2;

		string title = LORNETIALocalization.Get("!!BUILDING_UPGRADE_CANCEL_TITLE");
		string description = string.Format(LORNETIALocalization.Get("!!BUILDING_UPGRADE_CANCEL_DESC"), Owner.GameEntity.DisplayName);
		// Every ": " in the cost text becomes ": +", so each amount reads as a gain.
		description += "\n\n" + cancellationCost.ToString().Replace(": ", ": +");

		// The handler is passed as the confirm callback, so the upgrade is cancelled only after
		// the player accepts.
		Singleton<SimplePopupController>.Instance.ShowPrompt(title, description,
		                                                     HandleCancelButtonClickedAndValidated,
		                                                     null);
	}
	
	private void HandleCancelButtonClickedAndValidated()
	{
		DCGameManager.Instance.Player.BuildingUpgradeManager.CancelUpgrade(Owner.GameEntity);
	}
}
