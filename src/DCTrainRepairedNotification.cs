/*
 * Marks a train repair notice handled as soon as it runs, in town or outpost mode while either HUD
 * is shown; its action has no other effect.
 */
using UnityEngine;

public class DCTrainRepairedNotification : CViewNotification
{
	public DCTrainRepairedNotification(int recordID = 0)
		:base(recordID)
	{
		ActiveInGameModeFlags = GameModeManager.TOWN | GameModeManager.OUTPOST;
        OnlyRunDuringScreens.Add(DCUITownHUD.UI_SCREEN_ID);
        OnlyRunDuringScreens.Add(DCUIOutpostEditHUD.UI_SCREEN_ID);
    }

    public override bool DoAction()
    {
        Handled = true;
        return true;
    }

}
