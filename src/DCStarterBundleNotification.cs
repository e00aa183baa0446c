/*
 * Queues the starter bundle offer popup once the town HUD is on top and the screen queue is empty.
 */
using UnityEngine;

public class DCStarterBundleNotification : CViewNotification
{
    public DCStarterBundleNotification(int recordID = 0)
        : base(recordID)
    {
        ActiveInGameModeFlags = GameModeManager.TOWN | GameModeManager.OUTPOST;
        OnlyRunDuringScreens.Add(DCUITownHUD.UI_SCREEN_ID);
        OnlyRunDuringScreens.Add(DCUIOutpostEditHUD.UI_SCREEN_ID);
    }

    public override bool ShouldDoAction()
    {
        if (!DCGameManager.Instance.UIManager.IsScreenQueueEmpty() ||
            DCGameManager.Instance.UIManager.TopScreen().Id != DCUITownHUD.UI_SCREEN_ID)
        {
            return false;
        }

        return true;
    }

    public override bool DoAction()
    {
        DCGameManager.Instance.UIManager.QueuePush(DCUIBundleOfferPopupScreen.GLOBAL_ID,
                                                   DCUIBundleOfferPopupScreen.UI_SCREEN_ID, null);
        // Marks every pending notice of this type handled, not just this one, so the offer is
        // queued only once even when several such notices were logged.
        DCGameManager.Instance.Player.PendingEventLogManager.SetHandledEventsOfType<DCStarterBundleNotification>();
        return true;
    }
}
