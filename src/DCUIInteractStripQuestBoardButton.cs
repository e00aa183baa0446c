/*
 * Interact-strip button that is hidden while the editor-mode strip shows and pushes the quest
 * board panel with no screen info.
 */
using UnityEngine;

public class DCUIInteractStripQuestBoardButton : CUIInteractStripButton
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
		DCGameManager.Instance.UIManager.QueuePush("QuestBoard", "Panel_QuestBoardScreen", null);
	}
}
