using UnityEngine;
using System.Collections.Generic;

/*
 * Used to base a PvE battle off of an in-memory layout, rather than one on disk.
 */
public class DCMapLayoutDictionaryOpponentData : DCOpponentData
{
    /// <summary>
    /// Leaves MapLayout null until LoadFromDict fills it.
    /// </summary>
    public DCMapLayoutDictionaryOpponentData()
    {
        
    }

    public DCMapLayoutDictionaryOpponentData( string playerName, Dictionary<string,object> dict )
    {
        PlayerDisplayName = playerName;
        MapLayout = dict;
    }

    /// <summary>
    /// The layout lives only in memory, so SaveToDict writes it out in full for it to be restored
    /// later.
    /// </summary>
    protected Dictionary<string, object> MapLayout { get; set; }

    public override Dictionary<string, object> RetrieveMapLayout()
    {
        return MapLayout;
    }

    public override void SaveToDict( Dictionary<string, object> dict)
    {
        base.SaveToDict(dict);
        dict.Add( "map_layout", MapLayout );
    }

    public override void LoadFromDict( Dictionary<string,object> dict )
    {
        base.LoadFromDict(dict);
        MapLayout = TFUtils.LoadDict(dict, "map_layout");
    }

    public override void EndBattle(Dictionary<string, object> battle_data)
    {
        // The id is the hash of the display name, so opponents with the same name share a map id.
        battle_data.Add("map_id", TFUtils.ToMD5String(PlayerDisplayName));   //The unique identifier is the player name on the map
        battle_data.Add("is_pvp", "0");
        
        Multiplayer.Multiplayer.EndBattle(Singleton<SessionManager>.Instance.theSession, battle_data, FireEndBattleCompletedEvent);
    }
}
