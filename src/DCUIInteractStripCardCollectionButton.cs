/*
 * Interact-strip button that is hidden while the editor-mode strip shows and pushes the card
 * collection panel, passing the owner entity's name under the key EntityName.
 */
using UnityEngine;

public class DCUIInteractStripCardCollectionButton : CUIInteractStripButton
{
	public override void Setup()
	{
	}
	
	public override void UpdateVisibility()
	{
		bool isVisible = true;

		if (DCGlobals.ShowEditorModeInteractStrip)
		{
			isVisible = false;
		}

		IsVisible = isVisible;
	}

	public override void ClickEvent()
	{
		base.ClickEvent();

		CUIScreen.ScreenInfo info = new CUIScreen.ScreenInfo();
		info.Add("EntityName", Owner.GameEntity.EntityName);
		
		// Launch our collection panel
		DCGameManager.Instance.UIManager.QueuePush("CardCollection", "Panel_CardCollection", info);
	}
}
