/*
 * Brings the player's four outpost point resources (tower, nest, support, trap) up to the targets
 * in the current player XP data while outpost edit mode is running. DoAction starts a chain of
 * four server add-resource requests, each sent from the previous one's callback, so they run
 * strictly one after another. The last callback hides the wait indicator and shows a "Limits
 * Increased!" toast only if all four adds succeeded. It then merges each successful server
 * response into the local resource manager. The toast marks every pending event of this type
 * handled, and until it appears the notification stays pending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Multiplayer;

public class DCOutpostPointsChangeNotification : CViewNotification
{
    private Dictionary<string, int> GainedOutpostPoints = new Dictionary<string, int>();

    /// <summary>
    /// Limits the notice to outpost mode and, within it, to the edit substate; gainedOutpostPoints
    /// replaces the field's initial dictionary by reference.
    /// </summary>
    public DCOutpostPointsChangeNotification(Dictionary<string, int> gainedOutpostPoints, int recordID = 0)
        : base(recordID)
    {
        ActiveInGameModeFlags = GameModeManager.OUTPOST;
        GainedOutpostPoints = gainedOutpostPoints;
        OnlyRunDuringSubstate.Add(typeof(DCOutpostMode.DCOutpostModeEdit));
    }

    /// <summary>
    /// Three gates must all pass: no screens waiting in the UI queue, the outpost edit HUD
    /// somewhere in the stack, and either the town HUD or the edit HUD on top. Any other top
    /// screen, such as a popup over the edit HUD, defers the notice to a later check.
    /// </summary>
    public override bool ShouldDoAction()
    {
        if (!DCGameManager.Instance.UIManager.IsScreenQueueEmpty())
        {
            return false;
        }
        if (!DCGameManager.Instance.UIManager.ScreenInStack(DCUIOutpostEditHUD.UI_SCREEN_ID))
        {
            return false;
        }

        CUIScreen top = DCGameManager.Instance.UIManager.TopScreen();
        if(!(top.Id == DCUITownHUD.UI_SCREEN_ID || top.Id == DCUIOutpostEditHUD.UI_SCREEN_ID))
        {
            return false;
        }

        return true;
    }

    public override bool DoAction()
    {
        UpdateOutpostPointResources();

        // Not done yet: the toast marks the notice handled once every add has succeeded, so after
        // a failed add it runs again.
        return false;
    }

    /// <summary>
    /// Builds the per-type gains for the toast and marks all pending notices of this type handled.
    /// It is called only from the last callback of UpdateOutpostPointResources, before the server
    /// results are merged, so each gain is the XP data target minus the local count before that
    /// merge.
    /// </summary>
    private void ShowResourceUpdate()
    {
        DCGameManager.Instance.Player.PendingEventLogManager.SetHandledEventsOfType<DCOutpostPointsChangeNotification>();
        Dictionary<string, int> ResourcesToDisplay = new Dictionary<string, int>();

        String[] resources = { "OutpostPoints_Tower", "OutpostPoints_Nest", "OutpostPoints_Support", "OutpostPoints_Trap" };
        foreach(String resource in resources)
        {
            // Takes the text after the underscore and lowercases it, so "OutpostPoints_Tower"
            // becomes "tower"; this key both picks the case below and labels the toast entry.
            String key = resource.Split('_')[1].ToLower();
            int amountToDisplay = 0;

            // Example: TowerPoints 12 in the XP data against a local amount of 9 gives a displayed
            // gain of 3; a target below the local amount shows a negative number.
            int originalResourceAmount = DCGameManager.Instance.Player.ResourceManager.GetResource(resource).GetAmount();

            switch ( key )
            {
                case "tower":
                    amountToDisplay = (int)(DCGameManager.Instance.Player.PlayerLevelDataManager.CurrentPlayerXPData.TowerPoints - originalResourceAmount);
                    Debug.Log("-:   " + key + "   " + DCGameManager.Instance.Player.PlayerLevelDataManager.CurrentPlayerXPData.TowerPoints + " minus " + originalResourceAmount + " = " + amountToDisplay);
                    break;
                case "nest":
                    amountToDisplay = (int)(DCGameManager.Instance.Player.PlayerLevelDataManager.CurrentPlayerXPData.NestPoints - originalResourceAmount);
                    Debug.Log("-:   " + key + "   " + DCGameManager.Instance.Player.PlayerLevelDataManager.CurrentPlayerXPData.NestPoints + " minus " + originalResourceAmount + " = " + amountToDisplay);
                    break;
                case "support":
                    amountToDisplay = (int)(DCGameManager.Instance.Player.PlayerLevelDataManager.CurrentPlayerXPData.SupportPoints - originalResourceAmount);
                    Debug.Log("-:   " + key + "   " + DCGameManager.Instance.Player.PlayerLevelDataManager.CurrentPlayerXPData.SupportPoints + " minus " + originalResourceAmount + " = " + amountToDisplay);
                    break;
                case "trap":
                    amountToDisplay = (int)(DCGameManager.Instance.Player.PlayerLevelDataManager.CurrentPlayerXPData.TrapPoints - originalResourceAmount);
                    Debug.Log("-:   " + key + "   " + DCGameManager.Instance.Player.PlayerLevelDataManager.CurrentPlayerXPData.TrapPoints + " minus " + originalResourceAmount + " = " + amountToDisplay);
                    break;
                case "gate":
                    amountToDisplay = (int)(DCGameManager.Instance.Player.PlayerLevelDataManager.CurrentPlayerXPData.GateLevel - originalResourceAmount);
                    Debug.Log("-:   " + key + "   " + DCGameManager.Instance.Player.PlayerLevelDataManager.CurrentPlayerXPData.GateLevel + " minus " + originalResourceAmount + " = " + amountToDisplay);
                    break; 
            }

            // Add throws on a duplicate key, so each name in the resources array must yield a
            // distinct key.
            ResourcesToDisplay.Add(key, amountToDisplay);
        }

        // The toast is parented to the edit HUD, which ShouldDoAction required to be in the stack,
        // and is reset to the parent's origin with unit scale.
        DCUIOutpostEditHUD screen = DCGameManager.Instance.UIManager.GetScreen<DCUIOutpostEditHUD>(DCUIOutpostEditHUD.UI_SCREEN_ID);
        GameObject toast = UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab("Toast_Multipurpose"), screen.gameObject);
        toast.transform.localPosition = Vector3.zero;
        toast.transform.localScale = Vector3.one;
        DCUIMultipurposeToast showToast = toast.GetComponent<DCUIMultipurposeToast>();



        showToast.ShowOutpostPointsSequence("Limits Increased!", ResourcesToDisplay, null, -1);

    }

    /// <summary>
    /// The wait indicator stays up for the whole chain and is hidden only in the innermost
    /// callback, after all four requests have answered. Each step reads the local amount and the XP
    /// target just before its own request and sends the difference; for example, NestPoints 5
    /// against 5 held sends 0.
    /// </summary>
    public void UpdateOutpostPointResources()
    {
        DCWaitIndicator.ShowIndicator();
        Debug.Log("CALLBACK -------- UpdateOutpostPointResources()");
        int prevResourceCountTowers = DCGameManager.Instance.Player.ResourceManager.GetResource(DCPlayer.OUTPOST_POINTS_TOWER).GetAmount();
        int addAmountTowers = (int)(DCGameManager.Instance.Player.PlayerLevelDataManager.CurrentPlayerXPData.TowerPoints - prevResourceCountTowers);
        doResourceTypeAdd(DCPlayer.OUTPOST_POINTS_TOWER, addAmountTowers,
            delegate (bool successTowers, Dictionary<string, object> dictTowers)
            {
                // A failed add is logged, but the chain goes on to the next resource type, so one
                // failure does not stop the others from being sent.
                if (!successTowers)
                    Debug.LogError("Error when trying to update " + DCPlayer.OUTPOST_POINTS_TOWER);
                int prevResourceCountNests = DCGameManager.Instance.Player.ResourceManager.GetResource(DCPlayer.OUTPOST_POINTS_NEST).GetAmount();
                int addAmountNests = (int)(DCGameManager.Instance.Player.PlayerLevelDataManager.CurrentPlayerXPData.NestPoints - prevResourceCountNests);
                doResourceTypeAdd(DCPlayer.OUTPOST_POINTS_NEST, addAmountNests,
                    delegate (bool successNests, Dictionary<string, object> dictNests)
                    {
                        if (!successNests)
                            Debug.LogError("Error when trying to update " + DCPlayer.OUTPOST_POINTS_NEST);
                        int prevResourceCountSupport = DCGameManager.Instance.Player.ResourceManager.GetResource(DCPlayer.OUTPOST_POINTS_SUPPORT).GetAmount();
                        int addAmountSupport = (int)(DCGameManager.Instance.Player.PlayerLevelDataManager.CurrentPlayerXPData.SupportPoints - prevResourceCountSupport);
                        doResourceTypeAdd(DCPlayer.OUTPOST_POINTS_SUPPORT, addAmountSupport,
                            delegate (bool successSupport, Dictionary<string, object> dictSupport)
                            {
                                if (!successSupport)
                                    Debug.LogError("Error when trying to update " + DCPlayer.OUTPOST_POINTS_SUPPORT);
                                int prevResourceCountTraps = DCGameManager.Instance.Player.ResourceManager.GetResource(DCPlayer.OUTPOST_POINTS_TRAP).GetAmount();
                                int addAmountTraps = (int)(DCGameManager.Instance.Player.PlayerLevelDataManager.CurrentPlayerXPData.TrapPoints - prevResourceCountTraps);
                                doResourceTypeAdd(DCPlayer.OUTPOST_POINTS_TRAP, addAmountTraps,
                                    delegate (bool successTraps, Dictionary<string, object> dictTraps)
                                    {
                                        if (!successTraps)
                                            Debug.LogError("Error when trying to update " + DCPlayer.OUTPOST_POINTS_TRAP);
                                        Debug.Log("Finished Updating 'seen' outpost points in editor mode!");
                                        DCWaitIndicator.HideIndicator();
                                        // The toast is shown before the server results are merged
                                        // into the local resources, so it reads the counts as they
                                        // stood before that merge; only when every add succeeded.
                                        if (successTowers && successNests && successSupport && successTraps)
                                            ShowResourceUpdate();
                                        // Responses are merged only here, after the toast has read
                                        // the local counts; the handler skips failed responses.
                                        HandleUpdatedResourceCallback(successTowers, dictTowers);
                                        HandleUpdatedResourceCallback(successNests, dictNests);
                                        HandleUpdatedResourceCallback(successSupport, dictSupport);
                                        HandleUpdatedResourceCallback(successTraps, dictTraps);
                                    });
                            });
                    });
            });
    }

    /// <summary>
    /// Takes the "updated_resources" entry from a server response and applies it to the player's
    /// resources. Nothing is applied when the request failed or the entry is absent, though the log
    /// line still runs in the second case.
    /// </summary>
    protected static void HandleUpdatedResourceCallback(bool success, Dictionary<string, object> data)
    {
        if (!success)
            return;
        Dictionary<string, object> updated_resources_data = TFUtils.TryLoadDict(data, "updated_resources");
        if (updated_resources_data != null)
            CGameManager.Instance.Player.ResourceManager.UpdateResourcesFromDict(updated_resources_data);
        Debug.Log("Updated Outpost Point max resource.");
    }

    /// <summary>
    /// Sends one add-resource request on the current session; the callback receives the success
    /// flag and the response dictionary that the chain above checks.
    /// </summary>
    protected void doResourceTypeAdd(string resourceType, int amount, MessageCallback callback)
    {
        Multiplayer.Multiplayer.AddResource(SessionManager.Instance.theSession, resourceType, amount, callback);
    }
}
