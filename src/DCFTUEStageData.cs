/*
 * Holds one stage row, with its order, quest ID and version, and needs no Init work.
 */
using System;
using UnityEngine;

#region Global using statements


#endregion

[Serializable]
public class DCFTUEStageData : DCLoadableData
{
	public int Order;
    public string QuestID;
    public int Version;

    public override void Init()
    {
    }
}
