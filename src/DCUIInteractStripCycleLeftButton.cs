/*
 * Interact-strip button shown only with the editor-mode strip; a click does nothing beyond the
 * base button behavior.
 */
using UnityEngine;

public class DCUIInteractStripCycleLeftButton : CUIInteractStripButton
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
	}
}
