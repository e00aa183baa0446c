/*
 * Announces with a toast on the town HUD that the daily reward is ready, in town or outpost modes.
 * ShouldDoAction first checks a debug setting, then checks that the next reward time has passed
 * and the FTUE is complete. When both hold, it sets the reward-ready flag and refreshes the HUD
 * badge, even if it then returns false because the HUD or its daily reward buttons are not active.
 */
using System;
using UnityEngine;

public class DCDailyRewardsNotification : CViewNotification
{
	DateTime NextRewardTime = TFUtils.ServerTime;

	public DCDailyRewardsNotification(DateTime _nextRewardTime, int recordID = 0) : base(recordID)
	{
		NextRewardTime = _nextRewardTime;
		this.ActiveInGameModeFlags = DCModeFlagsUtil.ConvertToModeFlagMask(DCModeFlags.Town | DCModeFlags.Outpost);

		OnlyRunDuringScreens.Add(DCUIScreen.TownHUD);
		OnlyRunDuringScreens.Add(DCUIScreen.OutpostEditHUD);
	}

	public override bool ShouldDoAction ()
	{
		// With this setting off, ShouldDoAction returns false before any time check.
		bool DailyReady = DCGlobals.Settings.Debug_ShowDailyReward;
		if (!DailyReady)
		{
			return false;
		}
	
		DailyReady = TFUtils.ServerTime > NextRewardTime && DCGameManager.Instance.MiscDataManager.GetDataManager<DCFTUEStageDataVersion3_0>().FTUEComplete;
		if(DailyReady)
		{
			DCGameManager.Instance.Player.DailyRewardManager.isDailyRewardReady = true;
			DCUITownHUD townHUD;
			DCGameManager.Instance.UIManager.TryGetScreen<DCUITownHUD>( DCUIScreen.TownHUD, out townHUD );
			if(townHUD != null)
				townHUD.UpdateDailyRewardBadge();
			if(townHUD != null && townHUD.dailyRewardButtons.isActive)
				return DailyReady;
			else
				return false;
		}
		return DailyReady;
	}

	public override bool DoAction()
	{
		DCUITownHUD townHUD = DCGameManager.Instance.UIManager.GetScreen<DCUITownHUD>( DCUIScreen.TownHUD );
		GameObject toastObj = UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab("Toast_Multipurpose"), townHUD.gameObject);
		toastObj.transform.localPosition = Vector3.zero;
		toastObj.transform.localScale = Vector3.one;

		DCUIMultipurposeToast toast = toastObj.GetComponent<DCUIMultipurposeToast>();
		// Moves the toast 200 units below the HUD-centered position set above.
		toast.transform.localPosition = new Vector3(toast.transform.localPosition.x,toast.transform.localPosition.y-200, toast.transform.localPosition.z);
		toast.ShowBuildingUpgradeToast("Daily Reward Is Ready!", "Go To Claim Your Daily Gift Now!",-1);

		Handled = true;
		return Handled;
	}
}
