/*
 * Interact-strip button shown only with the editor-mode strip; a click pushes the store panel with
 * no screen info.
 */
using UnityEngine;

public class DCUIInteractStripSwapBuildingButton : CUIInteractStripButton
{
	public override void Setup()
	{
	}

	public override void UpdateVisibility()
	{
		bool isVisible = true;
		
		if (!DCGlobals.ShowEditorModeInteractStrip)
		{
			isVisible = false;
		}
		
		IsVisible = isVisible;
	}
	
	public override void ClickEvent()
	{
		base.ClickEvent();

		Singleton<CGameManager>.Instance.UIManager.QueuePush("Store", "Panel_Store", null);
	}
}
