/*
 * Tracks each building's upgrade job by entity id and sends begin, rush, cancel and instant
 * upgrade requests to the server. Each request method shows the wait indicator and makes an
 * asynchronous Multiplayer call. Its callback hides the indicator and stops with a logged error on
 * failure. On success it applies the returned resources and job data, then notifies the entity and
 * raises this manager's events. Only LoadFromDict creates job entries; the callbacks refresh an
 * existing entry, so an id that was never loaded makes them throw.
 */
using UnityEngine;
using System.Collections.Generic;

public class CBuildingUpgradeManager
{
    /// <summary>
    /// Listeners receive the entity whose job changed; onUpgradeCompleted is raised from the rush
    /// path, the instant path and HandleBuildingUpgraded.
    /// </summary>
    public delegate void UpgradeJobChangedDelegate(CGameEntity gameEntity);
    public event UpgradeJobChangedDelegate onUpgradeStarted;
    public event UpgradeJobChangedDelegate onUpgradeCompleted;
    public event UpgradeJobChangedDelegate onUpgradeRushed;
    public event UpgradeJobChangedDelegate onUpgradeCancelled;

    /// <summary>
    /// Keyed by each job's EntityId. GetCurrentUpgradeLevel looks up the name plus "_0", while the
    /// request methods use the entity's Id directly.
    /// </summary>
    protected Dictionary<string, CBuildingUpgradeJob> PotentialUpgrades { get; set; }

    public CBuildingUpgradeManager()
    {
        PotentialUpgrades = new Dictionary<string, CBuildingUpgradeJob>();
    }

    public CBuildingUpgradeJob GetUpgradeJob(string entity_upgrade_id)
    {
        CBuildingUpgradeJob job;
        // Returns null for an unknown id, because TryGetValue leaves job at its default.
        PotentialUpgrades.TryGetValue(entity_upgrade_id, out job);
        return job;
    }

    public int GetCurrentUpgradeLevel (string entityName)
    {
        // Falls back to level 1, with a logged error, when no job exists under the name plus "_0".
        int returnLevel = 1;
        CBuildingUpgradeJob job = GetUpgradeJob(entityName + "_0");
        if (job != null) {
            returnLevel = job.CurrentUpgradeLevel;
        } else {
            Debug.LogError("Couldn't find the upgrade level in the building upgrade manager for " + entityName);
        }
        return returnLevel;
    }

    public void LoadFromDict(Dictionary<string, object> playerDict)
    {
        // Clear out dictionaries
        PotentialUpgrades.Clear();

        // Load building upgrade data
        var bjd = TFUtils.LoadList<Dictionary<string, object>>(playerDict, "town_upgrade_data");
        // Each entry becomes a job, and Dictionary.Add throws if two entries share an entity_id;
        // loading a job that is in progress may also queue a pending query.
        foreach (var upgradeDict in bjd)
        {
            CBuildingUpgradeJob job = new CBuildingUpgradeJob();
            job.LoadFromDict(upgradeDict);
            PotentialUpgrades.Add(job.EntityId, job);
        }
    }

    /// <summary>
    /// Every successful callback calls this before refreshing the job, so resource totals are
    /// already updated when entity events and manager events fire.
    /// </summary>
    protected void UpdateResourcesFromCallbackData(Dictionary<string, object> return_data)
    {
		Dictionary<string, object> updatedResources = TFUtils.TryLoadDict(return_data, "updated_resources");

        // Update the player's resources
		DCGameManager.Instance.Player.ResourceManager.UpdateResourcesFromDict(updatedResources);
    }

        public CBuildingUpgradeJob UpdateJobFromCallbackData(Dictionary<string, object> return_data)
    {
        Dictionary<string, object> buildingUpgradeJobDict = TFUtils.LoadDict(return_data, "building_upgrade_job");
        string entity_id = TFUtils.LoadString(buildingUpgradeJobDict, "entity_id");
        // The indexer throws KeyNotFoundException when the server's entity_id was never loaded by
        // LoadFromDict.
        CBuildingUpgradeJob job = PotentialUpgrades[entity_id];
        // The existing job object is reloaded in place rather than replaced, and it may queue a
        // DCBuildingUpgradedQuery if the server still reports the upgrade in progress.
        job.LoadFromDict(buildingUpgradeJobDict);
        return job;
    }

    protected void BeginUpgradeCallback(bool success, Dictionary<string, object> return_data)
    {
        // Hidden before the success check, so the indicator shown by the request clears whether
        // the call succeeded or failed.
        DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Hide();

        if (!success) 
        {
            Debug.LogError("Server returned failure code while trying to begin an upgrade job: " + TFUtils.DebugDictToString(return_data));
            return;
        }

        DCGameManager.Instance.AnalyticsManager.LogBuildingUpgradeStart(return_data);
        UpdateResourcesFromCallbackData(return_data);
        CBuildingUpgradeJob job = UpdateJobFromCallbackData(return_data);
        string buildingId = job.EntityId;
        // A zero duration is only logged; the started event and listeners still fire.
        if (job.UpgradeDuration == 0)
        {
            Debug.LogError("Wasn't expecting a 0-length upgrade: " + TFUtils.DebugDictToString(return_data));
        }

        CGameEntity gameEntity = Singleton<CGameManager>.Instance.GameState.GetEntity(buildingId);
        // The entity receives the level from the refreshed job.
        gameEntity.FireUpgradeStartedEvent(job.CurrentUpgradeLevel);

        if (onUpgradeStarted != null)
        {
            onUpgradeStarted(gameEntity);
        }
    }

    protected void RushUpgradeCallback(bool success, Dictionary<string, object> return_data)
    {
        DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Hide();

        if (!success)
        {
            Debug.LogError("Server returned failure code while trying to rush an upgrade job: " + TFUtils.DebugDictToString(return_data));
            return;
        }

        // The currency snapshot is taken before resources are updated, so the analytics call can
        // compare before and after.
        var startingResources = DCGameManager.Instance.AnalyticsManager.PlayerCurrencySnapshotUnserialized();
        UpdateResourcesFromCallbackData(return_data);
        
        CBuildingUpgradeJob job = UpdateJobFromCallbackData(return_data);
        string buildingId = job.EntityId;

        // Events fire only when the server reports the job finished; if it is still running, only
        // its data is refreshed.
        if (!job.UpgradeInProgress)
        {
            CGameEntity gameEntity = Singleton<CGameManager>.Instance.GameState.GetEntity(buildingId);
        
            // the building is done upgrading, but maybe it didn't return to us a success notification
            // so we need to manually make one
            DCGameManager.Instance.Player.PendingEventLogManager.SetHandledEventsOfType<DCBuildingUpgradedQuery>();
            DCGameManager.Instance.Player.PendingEventLogManager.SetHandledEventsOfType<DCBuildingUpgradedNotification>();
            var notification = new DCBuildingUpgradedNotification(buildingId, job.CurrentUpgradeLevel, 0);
            DCGameManager.Instance.Player.PendingEventLogManager.AddActionRecord(notification); 
			
            // The entity is set to the server's level before the rushed and then completed events
            // fire, so listeners see the new level.
            gameEntity.ForceUpgrade(job.CurrentUpgradeLevel);
			
            gameEntity.FireUpgradeRushedEvent();
            
            if (onUpgradeRushed != null)
            {
                onUpgradeRushed(gameEntity);
            }
            if (onUpgradeCompleted != null) 
            {
                onUpgradeCompleted(gameEntity);
            }

            // The last two flags are true, false here and false, true on the instant path.
            DCGameManager.Instance.AnalyticsManager.LogBuildingUpgradeComplete(job, job.UpgradeRewards, startingResources, 
                TFUtils.TryLoadDict(return_data, "updated_resources"), true, false);
        }
    }
	
	protected void CancelUpgradeCallback(bool success,Dictionary<string, object> return_data) 
	{
		DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Hide();

        if (!success)
		{
            Debug.LogError("Server returned failure code while trying to cancel an upgrade job: " + TFUtils.DebugDictToString(return_data));
			return;
		}
		
        UpdateResourcesFromCallbackData(return_data);
        CBuildingUpgradeJob job = UpdateJobFromCallbackData(return_data);
        string buildingId = job.EntityId;
		
        // The cancel event and listeners fire only once the refreshed job is no longer in
        // progress.
        if (!job.UpgradeInProgress)
		{
	        CGameEntity gameEntity = Singleton<CGameManager>.Instance.GameState.GetEntity(buildingId);
            gameEntity.FireUpgradeCanceledEvent();
            if (onUpgradeCancelled != null)
                onUpgradeCancelled(gameEntity);
		}
		
	}
	
	protected void InstantUpgradeCallback(bool success,Dictionary<string, object> return_data) 
	{
		DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Hide();

        if (!success)
		{
            Debug.LogError("Server returned failure code while trying to instant upgrade an upgrade job: " + TFUtils.DebugDictToString(return_data));
			return;
		}

        var startingResources = DCGameManager.Instance.AnalyticsManager.PlayerCurrencySnapshotUnserialized();
        UpdateResourcesFromCallbackData(return_data);
		
        CBuildingUpgradeJob job = UpdateJobFromCallbackData(return_data);
        string buildingId = job.EntityId;
		
        // Unlike the rush path, this path does not mark earlier pending queries or notifications
        // as handled before adding its notification.
        if (!job.UpgradeInProgress)
		{
	        CGameEntity gameEntity = Singleton<CGameManager>.Instance.GameState.GetEntity(buildingId);

            var notification = new DCBuildingUpgradedNotification(buildingId, job.CurrentUpgradeLevel, 0);
            DCGameManager.Instance.Player.PendingEventLogManager.AddActionRecord(notification); 
			
            gameEntity.ForceUpgrade(job.CurrentUpgradeLevel);

            if (onUpgradeCompleted != null)
                onUpgradeCompleted(gameEntity);

            DCGameManager.Instance.AnalyticsManager.LogBuildingUpgradeComplete(job, job.UpgradeRewards, startingResources,
                TFUtils.TryLoadDict(return_data, "updated_resources"), false, true);
		}
		else 
		{
            Debug.LogError("Did an instant upgrade, but the upgraded job is still marked as in progress. ID = " + job.EntityId);
		}
	}

    protected bool StartUpgradeIsValid(CGameEntity gameEntity)
    {
        // Always true, so the guard in BeginUpgrade never rejects a request.
        return true;
    }
    
    public bool BeginUpgrade(CGameEntity gameEntity, bool allowPartialResources) 
    {
        if (!StartUpgradeIsValid(gameEntity)) {
            Debug.LogError("Invalid upgrade! UI should have prevented this from being called!");
            return false;
        }
        DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Show(string.Empty);
        // allowPartialResources goes to the server unchanged, and the outcome arrives later in
        // BeginUpgradeCallback; the true returned below only means the request was sent.
        Multiplayer.Multiplayer.BeginUpgradeBuilding_V2(Singleton<SessionManager>.Instance.theSession, gameEntity.Id, allowPartialResources, 
            new MessageCallback(this.BeginUpgradeCallback));
        return true;
    }
	
	public void RushUpgrade(CGameEntity gameEntity) 
	{
        CBuildingUpgradeJob job = GetUpgradeJob(gameEntity.Id);
        // Rush and cancel both require a job that is in progress; otherwise they log an error and
        // send nothing.
        if (job == null || !job.UpgradeInProgress)
        {
            Debug.LogError("Couldn't find job for " + gameEntity.Id);
            return;
        }
        // Pending upgrade queries are marked handled before the request is sent, not in the
        // callback, so this happens even if the server call fails.
        DCGameManager.Instance.Player.PendingEventLogManager.SetHandledEventsOfType<DCBuildingUpgradedQuery>();
        DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Show(string.Empty);
        Multiplayer.Multiplayer.RushUpgradeBuilding(Singleton<SessionManager>.Instance.theSession, gameEntity.Id, 
            new MessageCallback(this.RushUpgradeCallback));
	}
	
	public void CancelUpgrade(CGameEntity gameEntity) 
	{
        CBuildingUpgradeJob job = GetUpgradeJob(gameEntity.Id);
        if (job == null || !job.UpgradeInProgress)
        {
            Debug.LogError("Couldn't find job for " + gameEntity.Id);
            return;
        }
        DCGameManager.Instance.Player.PendingEventLogManager.SetHandledEventsOfType<DCBuildingUpgradedQuery>();
        DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Show(string.Empty);
        Multiplayer.Multiplayer.CancelUpgradeBuilding(Singleton<SessionManager>.Instance.theSession, gameEntity.Id, 
            new MessageCallback(this.CancelUpgradeCallback));
	}
	
	public bool InstantUpgrade(CGameEntity gameEntity) 
	{
        CBuildingUpgradeJob job = GetUpgradeJob(gameEntity.Id);
        // Instant upgrade only needs the job to exist, not to be in progress.
        if (job == null)
        {
            Debug.LogError("Couldn't find job for " + gameEntity.Id);
            return false;
        }
        DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Show(string.Empty);
        Multiplayer.Multiplayer.InstantUpgradeBuilding(Singleton<SessionManager>.Instance.theSession, gameEntity.Id, 
            new MessageCallback(this.InstantUpgradeCallback));
        return true;
	}
    
	public void HandleBuildingUpgraded(CGameEntity gameEntity)
	{
        // Raises only onUpgradeCompleted and changes neither the job nor the entity.
        if (onUpgradeCompleted != null)
            onUpgradeCompleted(gameEntity);
	}

    public CBuildingUpgradeJob ActiveJob
    {
        get
        {
            // If more than one job is in progress, dictionary enumeration order decides which one
            // is returned; null means none is running.
            foreach (CBuildingUpgradeJob job in PotentialUpgrades.Values)
            {
                if (job.UpgradeInProgress)
                    return job;
            }
            return null;
        }
    }
}
