/*
 * Holds what every opponent kind shares: display name, level, group, medal amount, resource
 * rewards, node id, a visit-only flag and the two completion callbacks. Subclasses supply the map
 * layout and how a battle ends, and may override starting, expiry and (de)serialisation. Their
 * serialisation overrides call back into SaveToDict and LoadFromDict here for the shared fields.
 * Battle results reach listeners only through FireStartBattleCompletedEvent and
 * FireEndBattleCompletedEvent, each of which does nothing when no delegate is set.
 */
using System.Collections.Generic;
/*
 * Base class for all opponents / battle start data. 
 * Encapsulates both identification of a given opponent layout, and social information about the player behind them.
 */

public abstract class DCOpponentData
{
    public MessageCallback onStartBattleCompletedDelegate;
    public MessageCallback onEndBattleCompletedDelegate;

    public abstract Dictionary<string, object> RetrieveMapLayout();
    public abstract void EndBattle(Dictionary<string, object> battleData);

    private class ResourceMap
    {
        public string resName;
        public string resKey;
    }

    /// <summary>
    /// Pairs each reward resource name with the dictionary key used to save and load its amount.
    /// </summary>
    readonly ResourceMap[] RESOURCE_MAP = new ResourceMap[]
    { 
        new ResourceMap {resName = "SOFT_1", resKey = "Soft1RewardAmount"},
        new ResourceMap {resName = "SOFT_2", resKey = "Soft2RewardAmount"},
        new ResourceMap {resName = "SOFT_3", resKey = "Soft3RewardAmount"},
        new ResourceMap {resName = "SOFT_4", resKey = "Soft4RewardAmount"},
        new ResourceMap {resName = "Medal", resKey = "MedalRewardAmount"},
    };

    protected DCOpponentData()
    {
        OpponentLevel = 1;
        // -1 stays in place until LoadFromDict reads MedalAmount.
        MedalAmount = -1;
        VisitOnly = false;
        Rewards = new ResourceGob();
        NodeID = string.Empty;
        Group = string.Empty;
    }

    public string PlayerDisplayName { get; protected set; }
    public int OpponentLevel { get; protected set; }
    public string Group { get; protected set; }

    public int MedalAmount { get; protected set; }

    public ResourceGob Rewards { get; protected set; }

    public string NodeID { get; protected set; }

    public bool VisitOnly { get; protected set; }

    public string Environment
    {
        // Each read calls RetrieveMapLayout again, so it costs whatever the subclass's lookup
        // costs.
        get {return TFUtils.LoadString( RetrieveMapLayout(), "environment" ); }
    }

    public virtual void SaveToDict(Dictionary<string, object> dict)
    {
        dict.Add("DisplayName", PlayerDisplayName);
        dict.Add("OpponentLevel", OpponentLevel);
        // An empty group is left out of the dict. On load the current Group, empty by default, is
        // passed as the fallback, so the round trip keeps it empty.
        if( !string.IsNullOrEmpty(Group) )
        {
            dict.Add("Group", Group);
        }

        dict.Add("MedalAmount", MedalAmount);

        foreach (var resMap in RESOURCE_MAP)
        {
            int rewardAmount;
            // Only resources present in Rewards are written, so the saved dict may hold none of
            // these keys.
            if (Rewards.TryGetAmount(resMap.resName, out rewardAmount))
            {
                dict.Add(resMap.resKey, rewardAmount);
            }
        }

        dict.Add("nodeId", NodeID );

    }

    public virtual void LoadFromDict(Dictionary<string, object> dict)
    {
        PlayerDisplayName = TFUtils.LoadString(dict, "DisplayName");
        Group = TFUtils.TryLoadString(dict, "Group", Group);
        OpponentLevel = TFUtils.LoadInt(dict, "OpponentLevel");

        MedalAmount = TFUtils.LoadInt(dict, "MedalAmount");

        // Rewards is rebuilt from scratch, so amounts from an earlier load never carry over. A
        // reward key absent from dict leaves that resource with no entry.
        Rewards = new ResourceGob();

        foreach (var resMap in RESOURCE_MAP)
        {
            if (dict.ContainsKey(resMap.resKey))
            {
                Rewards.AddAmount( resMap.resName, TFUtils.LoadInt( dict, resMap.resKey)  );
            }
        }

        NodeID = TFUtils.LoadString( dict, "nodeId" );
        // VisitOnly is not written by SaveToDict. The current value is passed as the fallback for
        // a dict that lacks it.
        VisitOnly = TFUtils.LoadBool( dict, "VisitOnly", VisitOnly );

    }

    protected void FireStartBattleCompletedEvent(bool success, Dictionary<string,object> returnData)
    {
        if (onStartBattleCompletedDelegate != null)
        {
            onStartBattleCompletedDelegate(success, returnData);
        }
    }

    public virtual void StartBattle( bool isScouting, bool allowPartialResources, bool isLeaderboard)
    {
        // Default for types with nothing to fetch: reports success at once, on the caller's
        // thread, with no return data.
        FireStartBattleCompletedEvent(true, null);
    }

    public virtual bool IsExpired
    {
        get
        {
            return false;
        }
    }

    protected void FireEndBattleCompletedEvent(bool success, Dictionary<string,object> returnData)
    {
        if( onEndBattleCompletedDelegate != null )
        {
            onEndBattleCompletedDelegate( success, returnData );
        }
    }
}
