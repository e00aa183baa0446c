/*
 * Interact-strip button that is always visible and pushes the store panel with no screen info.
 */
using UnityEngine;

public class DCUIInteractStripStoreButton : CUIInteractStripButton
{
	public override void Setup()
	{
	}

	public override void UpdateVisibility()
	{
		IsVisible = true;
	}

	public override void ClickEvent()
	{
		base.ClickEvent();

		DCGameManager.Instance.UIManager.QueuePush("Store", "Panel_Store", null);
	}
}
