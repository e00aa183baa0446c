/*
 * Describes a player-versus-player opponent identified by a server user id, whose base layout
 * arrives only when a battle starts. LoadFromDict reads the user id and expiry before the shared
 * fields. StartBattle asks the server, and its callback stores the returned outpost layout, which
 * RetrieveMapLayout then returns. Until a successful start, that layout is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DCServerOpponentData : DCOpponentData
{
    /// <summary>
    /// Used to save ExpirationTime as milliseconds since the Unix epoch; for example, ten seconds
    /// past the epoch is saved as 10000.
    /// </summary>
    static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    const string OPPONENT_TYPE = "pvp";

    public DCServerOpponentData()
    { 
        PlayerDataFromServer = null;
    }

    public Dictionary<string,object> PlayerDataFromServer { get; set; }
    public string UserID { get; set; }
    public DateTime ExpirationTime { get; set; }

    public static DCOpponentData CreateFromDict(Dictionary<string, object> opponentDict)
    {
        var opponentType = TFUtils.TryLoadString(opponentDict, "OpponentType", null);

        // Accepts "pvp", a missing type, or the literal string "null". Any other type returns null
        // so the local parser can try it.
        if (opponentType != null && opponentType != DCServerOpponentData.OPPONENT_TYPE && opponentType != "null")
        {
            return null;
        }
        
        var opponentData = new DCServerOpponentData();
        opponentData.LoadFromDict(opponentDict);

        return opponentData;
    }

    public override Dictionary<string, object> RetrieveMapLayout()
    {
        return PlayerDataFromServer;
    }

    public override void SaveToDict(Dictionary<string, object> opponentDict)
    {
        // UserID and ExpirationTime are added before the shared fields, and Dictionary.Add throws
        // if opponentDict already holds any of these keys.
        opponentDict.Add("UserID", UserID);
        opponentDict.Add("ExpirationTime", (long)(ExpirationTime - UnixEpoch).TotalMilliseconds);
        base.SaveToDict(opponentDict);
    }

    public override void LoadFromDict(Dictionary<string, object> opponentDict)
    {
        UserID = TFUtils.LoadString(opponentDict, "UserID");
        ExpirationTime = TFUtils.FromServerTimestamp( TFUtils.LoadLong(opponentDict, "ExpirationTime"));

        base.LoadFromDict(opponentDict);
    }

    public override void StartBattle( bool isScouting, bool allowPartialResources, bool isLeaderboard)
    {
        Multiplayer.Multiplayer.StartPVPBattle_V2(Singleton<SessionManager>.Instance.theSession, UserID, isScouting, allowPartialResources, StartBattleCallback, isLeaderboard);
    }

    protected void StartBattleCallback( bool success, Dictionary<string,object> returnData )
    {
        if( !success )
        {
            Debug.LogError("Player not found!");
        }
        else
        {
            var updatedResourceDict = TFUtils.TryLoadDict(returnData, "updated_resources");
            Singleton<CGameManager>.Instance.Player.ResourceManager.UpdateResourcesFromDict(updatedResourceDict);

            // Replaces any earlier layout. On failure the previous value is kept, which is null
            // for a new instance.
            PlayerDataFromServer = TFUtils.LoadDict(returnData, "outpost_layout" );
        }
        FireStartBattleCompletedEvent( success, returnData );
    }

    public override void EndBattle(Dictionary<string, object> battle_data)
    {
        // Dictionary.Add throws if battle_data already holds map_id or is_pvp.
        battle_data.Add("map_id", this.UserID);      //For PVP battles, the unique identifier is the user ID
        battle_data.Add("is_pvp", "1");
        Multiplayer.Multiplayer.EndBattle( Singleton<SessionManager>.Instance.theSession, battle_data, FireEndBattleCompletedEvent );
    }

    public override bool IsExpired
    {
        get
        {
            // The comparison is strict, so at exactly ExpirationTime the opponent still counts as
            // live.
            var doesExpire = TFUtils.ServerTime > ExpirationTime;

            return doesExpire;
        }
    }
}
