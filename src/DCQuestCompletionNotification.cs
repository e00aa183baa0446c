/*
 * Signals that a quest reward is ready to claim once server time passes the given reward time.
 * DoAction plays the reward sound, sends "QUEST CLAIM READY" to the current substate and marks
 * itself handled. The handled hook then tells the quest manager the notice has finished showing.
 */
using System;
using System.Timers;
using DarkTonic.MasterAudio;
using UnityEngine;

public class DCQuestCompletionNotification : CViewNotification
{
    private DateTime NextRewardTime = TFUtils.ServerTime;
    private string questId = string.Empty;

    public DCQuestCompletionNotification(DateTime _nextRewardTime, string _questId, int recordID = 0)
        : base(recordID)
    {
        NextRewardTime = _nextRewardTime;
        questId = _questId;
        ActiveInGameModeFlags = GameModeManager.TOWN | GameModeManager.OUTPOST;
        OnlyRunDuringScreens.Add(DCUITownHUD.UI_SCREEN_ID);
        OnlyRunDuringScreens.Add(DCUIOutpostEditHUD.UI_SCREEN_ID);
    }

    public override bool ShouldDoAction()
    {
        // Requires server time to be strictly later than the reward time; a handled notice does
        // not fire again.
        return TFUtils.ServerTime > NextRewardTime && !Handled;
    }

    public override bool DoAction()
    {
        DCUITownHUD screen = DCGameManager.Instance.UIManager.GetScreen<DCUITownHUD>(DCUITownHUD.UI_SCREEN_ID);
        MasterAudio.PlaySound("SFX_RewardNotification");
        DCGameManager.Instance.GameModeManager.CurrentGameMode.CurrentSubstate.OnTriggerEvent("QUEST CLAIM READY");
        Handled = true;
        return true;
    }

    public override void HandledNotification(CViewNotification record)
    {
        DCGameManager.Instance.QuestManager.FinishedShowingQuestCompletionNotification();
    }
}
