/*
 * Queues the level-up popup for a given level once the town HUD is on top and nothing else is
 * waiting to be shown. DoAction turns the reward dictionary into two parallel lists and works out
 * the per-building point increases in town mode. It pushes the popup with both, then marks this
 * notice and any unhandled duplicate for the same level as handled.
 */
using System.Collections.Generic;
using UnityEngine;

public class DCPlayerLevelPopupNotification : CViewNotification 
{
    protected int NextLevel;
    protected Dictionary<string, object> PotentialRewards;

	/// <summary>
	/// Allowed in town and outpost modes, but only in the town map or outpost edit substates.
	/// </summary>
	public DCPlayerLevelPopupNotification(int nextLevel, Dictionary<string, object> potentialRewards, int recordID = 0)
		:base(recordID)
	{
		ActiveInGameModeFlags = GameModeManager.TOWN | GameModeManager.OUTPOST;
        NextLevel = nextLevel;
        PotentialRewards = potentialRewards;
        OnlyRunDuringSubstate.Add(typeof(DCTownMode.DCTownModeTownMapState));
        OnlyRunDuringSubstate.Add(typeof(DCOutpostMode.DCOutpostModeEdit));
    }

	public override bool ShouldDoAction()
	{
		// Even in outpost edit, the town HUD must be the top screen, so the outpost edit HUD on
		// top defers the popup.
		if (!DCGameManager.Instance.UIManager.IsScreenQueueEmpty() ||
            DCGameManager.Instance.UIManager.TopScreen().Id != DCUITownHUD.UI_SCREEN_ID)
		{
			return false;
		}

		return true;
	}

    public override bool DoAction()
    {
        int newLevel = NextLevel;
        int xpNeeded = DCGameManager.Instance.Player.PlayerLevelDataManager.GetDataForPlayerLevel(newLevel).XP;
        List<string> rewardTypes = new List<string>();
        List<int> rewardAmounts = new List<int>();
        foreach (KeyValuePair<string, object> kvp in PotentialRewards)
        {
            string resourceType = kvp.Key;
            // Each value goes through its string form, so "25" or a boxed 25 gives 25, while "2.5"
            // or an unparsable value records 0. The type is still listed, which keeps both lists
            // the same length and aligned by index.
            string rewardAmountAsStr = kvp.Value.ToString();
            int rewardAmount = 0;
            rewardTypes.Add(resourceType);
            if (int.TryParse(rewardAmountAsStr, out rewardAmount))
                rewardAmounts.Add(rewardAmount);
            else
                rewardAmounts.Add(0);
        }

        // Get the updated building subsytem availability...
        DCPlayerLevelData newLevelData = DCGameManager.Instance.Player.PlayerLevelDataManager.GetDataForPlayerLevel(newLevel);
        DCPlayerLevelData oldLevelData = DCGameManager.Instance.Player.PlayerLevelDataManager.GetDataForPlayerLevel(newLevel - 1);

        Dictionary<string, int> buildingChanges = new Dictionary<string, int>();
        // Each increase is this level's points minus the level below; for example, TowerPoints 6
        // now and 4 before gives Tower 2. Outside town mode the dictionary is sent empty.
        if (DCGameManager.Instance.InTownMode)
        {
            buildingChanges.Add("Nest", newLevelData.NestPoints - oldLevelData.NestPoints);
            buildingChanges.Add("Tower", newLevelData.TowerPoints - oldLevelData.TowerPoints);
            buildingChanges.Add("Trap", newLevelData.TrapPoints - oldLevelData.TrapPoints);
            buildingChanges.Add("Support", newLevelData.SupportPoints - oldLevelData.SupportPoints);      
        }

        CUIScreen.ScreenInfo info = new CUIScreen.ScreenInfo();
        info.Add("newXPLevel", newLevel);
        info.Add("buildingChanges", buildingChanges);
        info.Add("resourceRewardTypes", rewardTypes);
        info.Add("resourceRewardAmounts", rewardAmounts);
        CGameManager.Instance.UIManager.QueuePush(DCUILevelUpPopupScreen.LEVEL_LAYER_USER_FACING_ID, DCUILevelUpPopupScreen.UI_SCREEN_ID, info);

        // Set before the duplicate scan, so the loop's !Handled test skips this notice if the log
        // holds it.
        Handled = true;

        // We'll also mark any duplicate updates as handled so that they don't display.  We get dupes when a actual XP gathered saves the level up update
        // into the pending event manager, but then the diff update from the previous knowledge of XP also saves a level up event.  We don't need those subsquent events
        // never to actual get displayed...
        foreach(DCPlayerLevelPopupNotification record in DCGameManager.Instance.Player.PendingEventLogManager.GetAllEventsOfType<DCPlayerLevelPopupNotification>())
        {
            if (!record.Handled && record.NextLevel == NextLevel)
            {
                record.Handled = true;
                Debug.LogWarning("Skipping a duplicated level up popup as we should have just pushed one of this level: " + record.NextLevel);
            }
        }

        return true;
    }

}
