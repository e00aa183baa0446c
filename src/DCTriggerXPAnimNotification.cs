/*
 * Passes a new XP amount to the town HUD so it can play its XP update, once the screen queue is
 * empty and the town HUD is in the stack.
 */
using UnityEngine;

public class DCTriggerXPAnimNotification : CViewNotification 
{
    protected int NewXPAmount;

	public DCTriggerXPAnimNotification(int newXPAmount, int recordID = 0)
		:base(recordID)
	{
		ActiveInGameModeFlags = GameModeManager.TOWN | GameModeManager.OUTPOST;
        NewXPAmount = newXPAmount;
        OnlyRunDuringScreens.Add(DCUITownHUD.UI_SCREEN_ID);
        OnlyRunDuringScreens.Add(DCUIOutpostEditHUD.UI_SCREEN_ID);
    }

    public override bool ShouldDoAction()
    {
        if (!DCGameManager.Instance.UIManager.IsScreenQueueEmpty() || !DCGameManager.Instance.UIManager.ScreenInStack(DCUITownHUD.UI_SCREEN_ID))
        {
            return false;
        }

        return true;
    }

    public override bool DoAction()
    {
        DCUITownHUD hud = DCGameManager.Instance.UIManager.GetScreen<DCUITownHUD>(DCUITownHUD.UI_SCREEN_ID);
        // DoAction reports success at once, but the notice becomes Handled only when the HUD calls
        // ActionHandled back.
        hud.HandleXPUpdated(NewXPAmount, ActionHandled);
        return true;
    }

    public void ActionHandled()
    {
        Handled = true;
    }

}
