/*
 * Interact-strip button that is hidden while the editor-mode strip shows and pushes the card gacha
 * panel.
 */
using UnityEngine;

public class DCUIInteractStripCardGachaButton : CUIInteractStripButton
{
	private CUIScreen.ScreenInfo screenInfo;

	public override void Setup()
	{
		// Setup fills the screen info once with the owner's name and level, and every click pushes
		// that same object.
		screenInfo = new CUIScreen.ScreenInfo ();
		screenInfo.Add ("Entity Name", Owner.GameEntity.EntityName);
		screenInfo.Add ("Entity Level", Owner.GameEntity.CurrentUpgradeLevel);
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

        Singleton<CGameManager>.Instance.UIManager.QueuePush("CardGacha", "Panel_CardGachaScreen", screenInfo);
	}

	private void HandleUpgrade()
	{
		Singleton<CGameManager>.Instance.UIManager.QueuePopTo ("CardGacha", true);
	}
}
