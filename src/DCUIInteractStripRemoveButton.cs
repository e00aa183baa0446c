/*
 * Interact-strip button that removes the owner entity at once through its remove decorator, which
 * Setup caches, and then plays two sounds.
 */
using UnityEngine;

public class DCUIInteractStripRemoveButton : CUIInteractStripButton
{
	private CRemoveDecorator myDecorator;

	public override void Setup()
	{
		myDecorator = Owner.GameEntity.LookupDecorator<CRemoveDecorator>();
	}

	public override void UpdateVisibility()
	{
		// Check to see if the entities remover has timed out for removal
		bool isVisible = myDecorator.playerCanRemove;

		// Town mode always hides the button and the next check hides it outside town, editor and
		// outpost modes, so it can show only in editor or outpost mode, with no upgrade running.
		if (DCGameManager.Instance.InTownMode)
		{
			isVisible = false;
		}

		if (!(DCGameManager.Instance.InTownMode || DCGameManager.Instance.InEditorMode || DCGameManager.Instance.InOutpostMode))
		{
			isVisible = false;
		}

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
		base.ClickEvent();

		myDecorator.RemoveImmediately();

		DarkTonic.MasterAudio.MasterAudio.PlaySound("SFX_UI_Click2");
		DarkTonic.MasterAudio.MasterAudio.PlaySound("SFX_OutpostDelete");
	}
}
