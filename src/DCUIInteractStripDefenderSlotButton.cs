/*
 * Interact-strip button that cycles the hero on the owner's defender slot and is hidden while that
 * entity has an upgrade in progress.
 */
using UnityEngine;

public class DCUIInteractStripDefenderSlotButton : CUIInteractStripButton
{
	private CUIScreen.ScreenInfo screenInfo;

	public override void Setup()
	{
	}

	public override void UpdateVisibility()
	{
		bool isVisible = true;

		CBuildingUpgradeManager upgradeManager = DCGameManager.Instance.Player.BuildingUpgradeManager;
		CBuildingUpgradeJob job = upgradeManager.GetUpgradeJob(Owner.GameEntity.Id);
		if (job != null && job.UpgradeInProgress)
		{
			isVisible = false;
		}

		IsVisible = isVisible;
	}

	public override void ClickEvent()
	{
		// In editor mode the current game mode is marked dirty before cycling; this click does not
		// call base.ClickEvent.
		if (DCGameManager.Instance.InEditorMode)
		{
			DCEditorMode editorMode = (DCEditorMode)Singleton<CGameManager>.Instance.GameModeManager.CurrentGameMode;
			editorMode.SetDirty();
		}

		DCDefenderSlotCycleViewDecorator decorator = Owner.LookupDecorator<DCDefenderSlotCycleViewDecorator>();
		decorator.CycleHero();
	}
}
