using System;

/// <summary>
/// The game's reminders while it is in the background: the building upgrade that runs finishing,
/// and the next daily reward. The game manager creates it at the start.
/// </summary>
public class DCLocalNotificationManager : LORNETIALocalNotificationManager<DCLocalNotificationManager>
{
	/// <summary>
	/// Clears what is queued, then queues a reminder for each event still ahead.
	/// </summary>
	public override void ScheduleLocalNotifications()
	{
		base.ScheduleLocalNotifications();
		DCGameManager game = DCGameManager.Instance;
		if (game == null || game.Player == null)
		{
			return;
		}
		int now = TFUtils.EpochTime(TFUtils.ServerTime);
		CBuildingUpgradeJob job = game.Player.BuildingUpgradeManager.ActiveJob;
		if (job != null)
		{
			int secondsLeft = job.UpgradeStartTime + job.UpgradeDuration - now;
			CGameEntity entity = game.GameState.GetEntity(job.EntityId);
			if (secondsLeft > 0 && entity != null)
			{
				ScheduleLocalNotification(secondsLeft, LORNETIALocalization.GetWithArgs("!!NOTIFICATION_UPGRADE_DONE", entity.DisplayName));
			}
		}
		TimeSpan rewardIn = game.Player.DailyRewardManager.RemainingTime;
		if (rewardIn.TotalSeconds > 0)
		{
			ScheduleLocalNotification((int)Math.Ceiling(rewardIn.TotalSeconds), LORNETIALocalization.Get("!!NOTIFICATION_DAILY_REWARD"));
		}
	}
}
