/*
 * Describes a player-versus-environment opponent whose layout is a local JSON asset under
 * Blueprints/Players, not data sent by the server. An instance is built either from explicit
 * values or from a file name. With a file name, the map asset supplies level, title, group,
 * description and timestamps. CreateFromDict then lets a saved opponent entry overwrite the shared
 * fields through the base LoadFromDict. Battle start and end go to the Multiplayer calls, whose
 * results reach listeners through the base class's completion events.
 */
using System;
using Pathfinding.Serialization.JsonFx;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/*
 * Opponent data that was generated locally, rather than by the server.
 */

public class DCLocalOpponentData : DCOpponentData
{
    const string OPPONENT_TYPE = "pve";

    public DCLocalOpponentData(string levelTitle, int levelNum, string levelFileName, string group, string description, DateTime created, DateTime modified, string nodeId)
    {
        LevelFileName = levelFileName;

        OpponentLevel = levelNum;
        PlayerDisplayName = levelTitle;

        Group = group;
        Description = description;
        Created = created;
        Modified = modified;

        NodeID = nodeId;
    }

    public DCLocalOpponentData(string levelFileName)
    {
        LevelFileName = levelFileName;

        // figure out level
        var mapDict = LoadMapDict();

        // Title and level come from the map itself. When the object is built through
        // CreateFromDict, the entry's DisplayName and OpponentLevel replace them afterwards.
        OpponentLevel = TFUtils.LoadInt(mapDict, "level", 1);
        PlayerDisplayName = TFUtils.LoadString(mapDict, "title");

        // A missing group becomes an empty string, the same as the base constructor's default, so
        // the base SaveToDict leaves it out.
        Group = TFUtils.TryLoadString(mapDict, "group", null);
        if (Group == null)
        {
            Group = string.Empty;
        }
        Description = TFUtils.LoadString(mapDict, "description");
        // DateTime.Parse throws FormatException if either timestamp string cannot be parsed, so a
        // malformed map file makes construction fail.
        Created = DateTime.Parse(TFUtils.LoadString(mapDict, "created"));
        Modified = DateTime.Parse(TFUtils.LoadString(mapDict, "modified"));
    }

    public string Description { get; protected set; }
    public DateTime Created { get; protected set; }
    public DateTime Modified { get; protected set; }

    public string LevelFileName { get; protected set; }
    protected string LevelFilePath { get { return ToLevelFilePath(LevelFileName); } }
    protected static string ToLevelFilePath(string mapName)
    {
        // No extension is added: level_01 becomes Blueprints/Players/level_01 where the separator
        // is '/'.
        return "Blueprints" + Path.DirectorySeparatorChar + "Players" + Path.DirectorySeparatorChar + mapName;
    }

    public static DCOpponentData CreateFromDict(Dictionary<string, object> opponentDict)
    {
        var opponentType = TFUtils.TryLoadString(opponentDict, "OpponentType", null);

        // Only entries tagged "pve" are accepted; anything else returns null so the caller can try
        // another type. The constructor runs before LoadFromDict, so fields in the entry win over
        // the map file. Description, Created and Modified, which the base loader never touches,
        // stay as read from the map.
        if (opponentType != DCLocalOpponentData.OPPONENT_TYPE)
        {
            return null;
        }

        var opponentData = new DCLocalOpponentData(TFUtils.LoadString(opponentDict, "map"));
        opponentData.LoadFromDict(opponentDict);

        return opponentData;
    }

    public override Dictionary<string, object> RetrieveMapLayout()
    {
        return LoadMapDict();
    }

    protected Dictionary<string, object> LoadMapDict()
    {
        // SessionManager is asked for the asset on every call and nothing is kept on this object,
        // so RetrieveMapLayout and the base Environment getter each go back to it.
        return Singleton<SessionManager>.Instance.GetJsonAsset<Dictionary<string, object>>(LevelFilePath, false);
    }

    public override void StartBattle(bool isScouting, bool allowPartialResources, bool isLeaderboard)
    {
        Multiplayer.Multiplayer.StartPVEBattle_V2(Singleton<SessionManager>.Instance.theSession, isScouting, allowPartialResources, StartBattleCallback);
    }

    protected void StartBattleCallback(bool success, Dictionary<string, object> returnData)
    { 
        if (!success) 
        {
            Debug.LogWarning("Player not found!");
        }
        else
        {
            var updatedResourceDict = TFUtils.TryLoadDict(returnData, "updated_resources");
            Singleton<CGameManager>.Instance.Player.ResourceManager.UpdateResourcesFromDict(updatedResourceDict);

        }
            
        // The completion event fires on both outcomes, but resources are updated only on success.
        FireStartBattleCompletedEvent(success, returnData);
    }


    public override void EndBattle(Dictionary<string, object> battle_data)
    {
        // PlayerDisplayName may have been replaced by the saved entry's DisplayName, so the hash
        // is of whichever title is current, and two maps with the same title send the same map_id.
        // Dictionary.Add throws if battle_data already holds map_id or is_pvp.
        battle_data.Add("map_id", TFUtils.ToMD5String(PlayerDisplayName));   //For grind battles, the unique identifier is the map title
        battle_data.Add("is_pvp", "0");
        Multiplayer.Multiplayer.EndBattle(Singleton<SessionManager>.Instance.theSession, battle_data, FireEndBattleCompletedEvent);
    }
}
