/*
 * Holds one building's upgrade state as loaded from a server dictionary. From the game's upgrade
 * manager it derives the costs, rewards, duration and hard-currency prices of the next level,
 * which is always CurrentUpgradeLevel + 1. LoadFromDict fills the properties, strips a trailing
 * "_0" from the entity id to get the name used for those lookups, and applies any offline level
 * override. When an upgrade is running, it converts the start time and queues a
 * DCBuildingUpgradedQuery unless one for the same entity is already pending. Rush and skip prices
 * are scaled with Fix64 fixed-point arithmetic and rounded up.
 */
using System.Collections.Generic;
using FixedMath;
using Multiplayer;
using UnityEngine;

public class CBuildingUpgradeJob 
{
    public CBuildingUpgradeJob ()
    {}
    
    public string EntityId { get; protected set; }
    public string EntityName { get; protected set; }
    public int CurrentUpgradeLevel { get; protected set; }
    public bool UpgradeInProgress { get; protected set; }
    public int UpgradeStartTime { get; protected set; }

    //All of these return info about the next upgrade (target level is CurrentUpgradeLevel + 1
    public ResourceGob UpgradeCosts
    {
        get
        {
            return Singleton<CGameManager>.Instance.UpgradeManager.GetCosts(EntityName, CurrentUpgradeLevel + 1);
        }
    }
    public ResourceGob UpgradeRewards
    {
        get
        {
            return Singleton<CGameManager>.Instance.UpgradeManager.GetRewards(EntityName, CurrentUpgradeLevel + 1);
        }
    }
    public int UpgradeDuration
    {
        get
        {
            return Singleton<CGameManager>.Instance.UpgradeManager.GetValue<int>(EntityName, "UpgradeDuration", CurrentUpgradeLevel + 1);
        }
    }
    public int InstantCost
    {
        get
        {
            return Singleton<CGameManager>.Instance.UpgradeManager.GetValue<int>(EntityName, "Instant_HARD_1", CurrentUpgradeLevel + 1);
        }
    }
    public int RemainingRushCost {
        get {
            // Before an upgrade starts, the full initial rush price is returned; while one runs,
            // the price shrinks in proportion to the time left.
            int initialRushCost = Singleton<CGameManager>.Instance.UpgradeManager.GetValue<int>(EntityName, "InitialRush_HARD_1", CurrentUpgradeLevel + 1);
            if (UpgradeInProgress) {
                int finishTime = UpgradeStartTime + UpgradeDuration;
                int secondsLeftToWait = finishTime - TFUtils.EpochTime(TFUtils.ServerTime);
                // Ceiling rounds any fraction up before FloorToInt converts to int. For example,
                // with price 100, duration 3600 and 1801 s left, 100 × 1801 / 3600 = 50.03, which
                // becomes 51.
                Fix64 floodCost = Fix64.Ceiling(new Fix64(initialRushCost) * (new Fix64(secondsLeftToWait) / new Fix64(UpgradeDuration)));
                return FixMathUtil.FloorToInt(floodCost);
            }
            else {
                return initialRushCost;
            }
        }
    }

    public int GetResourceSkipCost (ResourceGob haveAmountGob)
    {
        // Per resource, the cost still owed after subtracting what the player has, computed with
        // ResourceGob's subtraction operator.
        ResourceGob remainingCostGob = UpgradeCosts - haveAmountGob;
        Fix64 returnAmount = Fix64.Zero;
        foreach (string resourceType in DCGameManager.Instance.MiscDataManager.GetDataManager<DCResourceTypesDataManager>().SoftResourceTypes)
        {
            int resourceSkipAmount = Singleton<CGameManager>.Instance.UpgradeManager.GetValue<int>(EntityName, resourceType + "_Skip_HARD_1", CurrentUpgradeLevel + 1);
            int remainingAmount = remainingCostGob.GetAmount(resourceType);
            int maxAmount = UpgradeCosts.GetAmount(resourceType);
            // Resource types that cost nothing at this level are skipped, which also avoids
            // dividing by a zero maxAmount.
            if (maxAmount > 0)
            {
                // Each type is rounded up separately before summing. For example, a skip price of
                // 20 with 30 of 100 still owed gives 6, and with 31 owed it gives 6.2, which
                // becomes 7.
                returnAmount +=  Fix64.Ceiling(new Fix64(resourceSkipAmount) * (new Fix64(remainingAmount) / new Fix64(maxAmount)));
            }
        }//end foreach
        return FixMathUtil.FloorToInt(returnAmount);
    }//end GetResourceSkipCost()



	public void LoadFromDict(Dictionary<string, object> buildingUpgradeDict)
	{
		EntityId = TFUtils.LoadString(buildingUpgradeDict, "entity_id");
        // For example, "Mill_0" becomes "Mill", while an id without the suffix is kept as it is;
        // EntityName keys every upgrade-manager lookup above.
        EntityName = EntityId.EndsWith("_0") ? EntityId.Substring(0, EntityId.Length - 2) : EntityId;

        //This allows for faking the building level in offline mode
        CurrentUpgradeLevel = TFUtils.LoadInt(buildingUpgradeDict, "current_upgrade_level");
        if (DCGlobals.Settings.TownMode_BuildingLevelOverrides != null) {
            // The override table is keyed by EntityName, and only an entry found there replaces
            // the loaded level.
            int? OverrideLevel = TFUtils.TryLoadInt(DCGlobals.Settings.TownMode_BuildingLevelOverrides, EntityName); //OverrideLevel exists ONLY IF it is an override
            if (OverrideLevel.HasValue) {
                CurrentUpgradeLevel = OverrideLevel.Value;
            }
        }

        
        UpgradeInProgress = TFUtils.LoadBool(buildingUpgradeDict, "upgrade_in_progress", false);
		if (UpgradeInProgress) 
		{
            //Java will return time in milliseconds, so we need to cut that off by converting it back to the server's time
            UpgradeStartTime = TFUtils.EpochTime(TFUtils.FromServerTimestamp(TFUtils.LoadLong(buildingUpgradeDict, "upgrade_start_time") * 1000));
            //Need to make sure we're not starting a duplicate upgradeQuery for the same building (this keeps popping up on some user's accounts)
            bool found = false;

            List<DCBuildingUpgradedQuery> buQs = DCGameManager.Instance.Player.PendingEventLogManager.GetAllEventsOfType<DCBuildingUpgradedQuery>();
            foreach(DCBuildingUpgradedQuery query in buQs) {
                // A pending query with the same EntityId ends the search; queries for other
                // entities only log a warning, and the loop continues.
                if (query.Job.EntityId == EntityId) {
                    //already in the queue
                    Debug.LogWarning("Building upgrade query running already. updating notifcation's Job: " + EntityId);
                    found = true;
                    break;
                } else {
                    Debug.LogWarning("Multiple jobs are running at once, we don't support multiple builders at the moment!");
                }
            }//end foreach
            if (!found) {
                // The query is built around this job instance, so it refers to this object.
                DCGameManager.Instance.Player.PendingEventLogManager.AddActionRecord (new DCBuildingUpgradedQuery(this));
            }
		}
		else
		{
            UpgradeStartTime = 0;
		}
	}
	
 }
