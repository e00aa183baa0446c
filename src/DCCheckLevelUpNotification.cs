/*
 * Turns XP gained since the last acknowledged level into queued UI records. Each new level gets an
 * XP animation and a level popup listing that level's rewards. One more XP animation follows if XP
 * is past the current level's threshold.
 */
using System.Collections.Generic;

public class DCCheckLevelUpNotification : CViewNotification
{
	public DCCheckLevelUpNotification(int recordID = 0) : base(recordID)
	{
		this.ActiveInGameModeFlags = DCModeFlagsUtil.ConvertToModeFlagMask(DCModeFlags.Town | DCModeFlags.Outpost);

		OnlyRunDuringScreens.Add(DCUIScreen.TownHUD);
		OnlyRunDuringScreens.Add(DCUIScreen.OutpostEditHUD);
	}

	public override bool DoAction()
	{
		CheckLevelUp();
		return true;
	}

	protected void CheckLevelUp()
	{
		DCPlayer player = DCGameManager.Instance.Player;
		
		// For example, last acknowledged level 3 and XP worth level 5 gives 2, so levels 4 and 5
		// are queued in that order. Zero or a negative value skips the loop.
		int numLevelsUp = player.PlayerLevelDataManager.GetPlayerLevelForXP(player.XP) - player.LastAcknowledgedLevel;
		for(int i = 1; i <= numLevelsUp; i++)
		{
			int level = player.LastAcknowledgedLevel + i;
			DCPlayerLevelData levelData = player.PlayerLevelDataManager.GetDataForPlayerLevel(level);
			
			DCGameManager.Instance.AnalyticsManager.LogPlayerLevelUp(level);			
			
			player.PendingEventLogManager.AddActionRecord(new DCTriggerXPAnimNotification(levelData.XP), true);
			
			ResourceGob resGob = levelData.LevelUpRewardGob;
			Dictionary<string, object> rewardDict = new Dictionary<string, object>();
			List<string> resTypes = resGob.GetResourceTypes();
			foreach(string resType in resTypes)
			{
				rewardDict.Add(resType, resGob.GetAmount(resType));
			}
			
			CViewNotification levelUpNotif = new DCPlayerLevelPopupNotification(levelData.Level, rewardDict);

			player.PendingEventLogManager.AddActionRecord(levelUpNotif, true);
		}
		
		
		// Compared against the threshold for player.Level, not the level computed from XP above.
		int diff = player.XP - player.PlayerLevelDataManager.GetDataForPlayerLevel(player.Level).XP;
		if(diff > 0)
		{
			player.PendingEventLogManager.AddActionRecord(new DCTriggerXPAnimNotification(player.XP), true);
		}
		Handled = true;
		// Also marks every other pending check of this type handled.
		player.PendingEventLogManager.SetHandledEventsOfType<DCCheckLevelUpNotification>();
	}
}
