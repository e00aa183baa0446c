/*
 * Shows the dig info popup and marks itself handled straight away. Closing the popup sends the
 * shovel-explained flag to the server behind a wait indicator. The player's local ShovelExplained
 * is set only if the server reports success.
 */
using System.Collections.Generic;
using UnityEngine;

public class DCExplainShovelsNotification : CViewNotification
{
	public DCExplainShovelsNotification(int recordID = 0) : base(recordID)
	{
		this.ActiveInGameModeFlags = DCModeFlagsUtil.ConvertToModeFlagMask(DCModeFlags.Town | DCModeFlags.Outpost);

		OnlyRunDuringScreens.Add(DCUIScreen.TownHUD);
		OnlyRunDuringScreens.Add(DCUIScreen.OutpostEditHUD);
	}

	public override bool DoAction()
	{
		Singleton<SimplePopupController>.Instance.ShowMessage("!!DIGS_INFO_TITLE", "!!DIGS_INFO_BODY", SetShovelExplainedCallback);
		Handled = true;
		return true;
	}
	
	protected void SetShovelExplainedCallback()
	{
		Multiplayer.Multiplayer.ShovelExplainedChange(SessionManager.Instance.theSession, true, ShovelExplainedCallback);
		DCWaitIndicator.ShowIndicator();
	}
	
	protected void ShovelExplainedCallback(bool success, Dictionary<string, object> results)
	{
		// The indicator is hidden before the result is checked, so it clears on both success and
		// failure.
		DCWaitIndicator.HideIndicator();
		if (success)
		{
			Debug.Log("ShovelExplained has been set successfully.");
			DCGameManager.Instance.Player.ShovelExplained = true;
		}
		else
		{
			Debug.LogError("ShovelExplained failed to be set!");
		}
	}
}
