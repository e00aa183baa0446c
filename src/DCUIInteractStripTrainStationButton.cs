/*
 * Interact-strip button that is always visible and pushes the train station panel with no screen
 * info.
 */
using UnityEngine;

public class DCUIInteractStripTrainStationButton : CUIInteractStripButton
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

		DCGameManager.Instance.UIManager.QueuePush("TrainStation", "Panel_TrainStationScreen", null);
	}
}
