/*
 * Describes one row of the daily rewards table: the day number, the SOFT_1 to SOFT_4, HARD_1,
 * gacha, XP and shovel amounts, and a reward condition string, all exposed read-only. Its manager
 * loads the table through the loading manager and returns the rows in file order.
 */
using System;
using UnityEngine;

#region Global using statements


#endregion

#region Non-Global using statements
using MiniJSON;

#endregion

[Serializable]
public class DCDailyRewardsTemplateData : DCLoadableData
{
    /// <summary>
    /// The fields are private with [SerializeField], so the serializer fills them from the data
    /// file while callers can only read them through the properties below.
    /// </summary>
    [SerializeField]
    private int DAY;
	
	[SerializeField]
    private int SOFT_1;
	[SerializeField]
    private int SOFT_2;
	[SerializeField]
    private int SOFT_3;
	[SerializeField]
    private int SOFT_4;
	[SerializeField]
    private int HARD_1;
	[SerializeField]
    private string GACHA_ID;
	[SerializeField]
    private int GACHA_AMOUNT;
	[SerializeField]
    private int XP;
	[SerializeField]
    private int SHOVEL;
	[SerializeField]
	private string REWARD_CONDITION;

    public int DayNumber { get { return DAY; } }
    public int SOFT_1_Amount { get { return SOFT_1; } }
	public int SOFT_2_Amount { get { return SOFT_2; } }
	public int SOFT_3_Amount { get { return SOFT_3; } }
	public int SOFT_4_Amount { get { return SOFT_4; } }
	public int HARD_1_Amount { get { return HARD_1; } }
	public string GACHA_Id { get { return GACHA_ID; } }
	public int GACHA_Amount { get { return GACHA_AMOUNT; } }
	public int XP_Amount { get { return XP; } }
	public int SHOVEL_Amount { get { return SHOVEL; } }
	public string Reward_Condition { get { return REWARD_CONDITION; } }

    /// <summary>
    /// There are no derived values; the fields are used exactly as loaded.
    /// </summary>
    public override void Init()
    {
    }
}

public class DCDailyRewardsTemplateManager : DCDataManager<DCDailyRewardsTemplateData>
{
    public DCDailyRewardsTemplateManager(string path)
    {
        FilePath = path;
        // handling asset loading through the Loading Manager
        Singleton<LoadingManager>.Instance.Add(this);
    }

    /// <summary>
    /// The days in the table's order.
    /// </summary>
    public DCDailyRewardsTemplateData[] Days
    {
        // Returns the manager's own array rather than a copy, so changes to it affect every
        // reader. It is empty until loading finishes.
        get { return DatabaseArray; }
    }
}
