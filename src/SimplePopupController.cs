using System;

/// <summary>
/// Shows the game's simple popups, a message or a prompt, on the "SimplePopup" screen.
/// </summary>
public class SimplePopupController : Singleton<SimplePopupController>
{
	/// <summary>
	/// Shows a message from its title and body keys; OK closes it and calls back.
	/// </summary>
	public void ShowMessage(string titleKey, string bodyKey, Action onOk)
	{
		Show(LORNETIALocalization.Get(titleKey), LORNETIALocalization.Get(bodyKey), onOk, null, false);
	}

	/// <summary>
	/// Asks the player; OK calls onConfirm, Cancel onCancel (when given). Both close it.
	/// </summary>
	public void ShowPrompt(string title, string description, Action onConfirm, Action onCancel = null)
	{
		Show(title, description, onConfirm, onCancel, true);
	}

	/// <summary>
	/// Asks whether to rush the job's upgrade, showing what it costs now; OK calls onConfirm.
	/// </summary>
	public void ShowRushBuildingUpgradePrompt(string title, string description, Action onConfirm, CBuildingUpgradeJob job, string callerTag)
	{
		ShowPrompt(title, description + "\n\n" + AnalyticsManager.HardCurrency + ": " + job.RemainingRushCost, onConfirm);
	}

	/// <summary>
	/// Tells the player what is missing for a purchase (the cost, of which amount is the price);
	/// OK closes it.
	/// </summary>
	public void ShowResourcesMissingPurchasePrompt(string title, string description, ResourceGob cost, int amount)
	{
		Show(title, description + "\n\n" + cost, null, null, false);
	}

	private void Show(string title, string body, Action onOk, Action onCancel, bool canCancel)
	{
		CUIScreen.ScreenInfo info = new CUIScreen.ScreenInfo();
		info.Add("title", title);
		info.Add("body", body);
		info.Add("onOk", onOk);
		info.Add("onCancel", onCancel);
		info.Add("canCancel", canCancel);
		DCGameManager.Instance.UIManager.QueuePush(SimplePopupScreen.UI_SCREEN_ID, SimplePopupScreen.UI_SCREEN_ID, info);
	}
}
