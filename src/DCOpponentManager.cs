/*
 * Keeps the current list of opponents, rebuilt from the "opponents" list in a player dictionary,
 * and tells listeners when it changes. Each entry is offered first to the server (pvp) parser and
 * then to the local (pve) parser. Entries neither parser accepts are logged and dropped.
 */
using System;
using Pathfinding.Serialization.JsonFx;
using System.Collections.Generic;
using UnityEngine;

public class DCOpponentManager
{
    const string DICT_KEY_OPPONENTS = "opponents";

    public List<DCOpponentData> OpponentList;

    public DCOpponentManager()
    {
        OpponentList = new List<DCOpponentData> ();
        onOpponentListChanged = null;
        LastSelectedOpponent = null;
    }

    public DCOpponentData LastSelectedOpponent { get; set; }

    public void LoadFromDict(Dictionary<string, object> playerDict)
	{
		OpponentList.Clear();

		var opponentCollectionList = TFUtils.LoadList<Dictionary<string, object>>(playerDict, DICT_KEY_OPPONENTS);

		foreach(var opponentDict in opponentCollectionList)
		{
            // The server parser also accepts entries with no OpponentType or with the string
            // "null", so only "pve" entries reach the local parser.
            var opponentData = DCServerOpponentData.CreateFromDict(opponentDict);
            if (opponentData == null)
            {
                opponentData = DCLocalOpponentData.CreateFromDict(opponentDict);
            }

            if (opponentData == null)
            {
                Debug.LogWarning("WARNING!! Unexpected opponent definition returned by server. Ignoring opponent:\n" +
                    MiniJSON.Json.Serialize(opponentDict));
                continue;
            }

			OpponentList.Add(opponentData);
		}

		// Fires after every load, even when the list ends up empty.
		if( onOpponentListChanged != null )
		{
			onOpponentListChanged();
		}
	}

	public void TryLoadFromDict(Dictionary<string, object> playerDict)
	{
		// is there an "opponents" entry in the player dict?
		if (!playerDict.ContainsKey(DICT_KEY_OPPONENTS))
		{
			// Without the key, the existing list is kept and no event fires.
			return;
		}

		LoadFromDict(playerDict);
	}

    public event Action onOpponentListChanged;
	
	public DCOpponentData FindOpponentByNodeID(string nodeID)
	{
		// Returns the first match, or null when there is none. Opponents default to an empty
		// NodeID, so an empty query can match them.
		return OpponentList.Find(oppData => oppData.NodeID == nodeID);
	}
}
