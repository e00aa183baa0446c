using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One player level: the total XP that reaches it, the building limits and the rewards it gives.
/// </summary>
[Serializable]
public class DCPlayerLevelData : DCLoadableData
{
	public int Level;
	public int XP;
	public int TowerPoints;
	public int NestPoints;
	public int SupportPoints;
	public int TrapPoints;
	public int GateLevel;
	/// <summary>
	/// What reaching the level gives.
	/// </summary>
	public Reward[] LevelUpRewards = new Reward[0];

	[Serializable]
	public class Reward
	{
		public string Resource;
		public int Amount;
	}

	public ResourceGob LevelUpRewardGob
	{
		get
		{
			ResourceGob gob = new ResourceGob();
			foreach (Reward reward in LevelUpRewards)
			{
				gob.AddAmount(reward.Resource, reward.Amount);
			}
			return gob;
		}
	}

	/// <summary>
	/// Rows are found by their level number.
	/// </summary>
	public override void Init()
	{
		ID = Level.ToString(CultureInfo.InvariantCulture);
	}
}

public class PlayerLevelDataManager : DCDataManager<DCPlayerLevelData>
{
	public PlayerLevelDataManager(string path)
	{
		FilePath = path;
		// handling asset loading through the Loading Manager
		Singleton<LoadingManager>.Instance.Add(this);
	}

	/// <summary>
	/// The highest level whose XP the given total reaches; 1 below every level's XP.
	/// </summary>
	public int GetPlayerLevelForXP(int xp)
	{
		int level = 1;
		foreach (DCPlayerLevelData data in DatabaseArray)
		{
			if (xp >= data.XP && data.Level > level)
				level = data.Level;
		}
		return level;
	}

	/// <summary>
	/// The data of the level the player has reached; null when that level is not in the table.
	/// </summary>
	public DCPlayerLevelData CurrentPlayerXPData
	{
		get { return GetDataForPlayerLevel(DCGameManager.Instance.Player.Level); }
	}

	/// <summary>
	/// Null for a level not in the table.
	/// </summary>
	public DCPlayerLevelData GetDataForPlayerLevel(int level)
	{
		return GetData(level.ToString(CultureInfo.InvariantCulture));
	}
}
