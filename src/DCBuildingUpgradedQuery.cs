/*
 * Waits until a building upgrade job's end time on the server clock, then asks the server for the
 * job's state and finishes the upgrade on the client once the server reports it done. The
 * constructor computes the finish time and subscribes to the upgrade manager's rush and cancel
 * events, which mark the query handled early. HandledNotification unsubscribes those handlers. The
 * callback applies the returned resources and job data, queues a DCBuildingUpgradedNotification,
 * forces the entity's new level and logs analytics. It re-sends the request on failure or while
 * the job still runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DCBuildingUpgradedQuery : CViewNotification
{
	public CBuildingUpgradeJob Job;
	/// <summary>
	/// Defaults to the server time at creation, so ShouldDoAction passes almost at once for a job
	/// that is not in progress.
	/// </summary>
	System.DateTime UpgradeFinishedTime = TFUtils.ServerTime;
	
	/// <summary>
	/// Allows three extra requests after failures. Once it reaches zero, the next failure marks the
	/// query handled.
	/// </summary>
	int retryCount = 3;
	
	public DCBuildingUpgradedQuery(CBuildingUpgradeJob job, int recordID = 0) : base(recordID)
	{
		DCGameManager.Instance.Player.BuildingUpgradeManager.onUpgradeRushed += OnUpgradeRushed;
		DCGameManager.Instance.Player.BuildingUpgradeManager.onUpgradeCancelled += OnUpgradeCancelled;
		
		this.ActiveInGameModeFlags = DCModeFlagsUtil.ConvertToModeFlagMask(DCModeFlags.Town | DCModeFlags.Outpost);
		Job = job;
		if(Job.UpgradeInProgress)
		{
			// Start time plus duration, both epoch values, converted to a DateTime so it can be
			// compared with ServerTime.
			UpgradeFinishedTime = TFUtils.EpochToDateTime(Job.UpgradeStartTime + Job.UpgradeDuration);
		}
		else
		{
			Debug.LogError("Creating a new DCBuildingUpgradedQuery for job that isn't running, should check finished immediately, id: " + Job.EntityId);
		}
		OnlyRunDuringScreens.Add(DCUIScreen.TownHUD);
		OnlyRunDuringScreens.Add(DCUIScreen.OutpostEditHUD);
		
		// Another pending query for the same entity causes every query of this type to be marked
		// handled. The break stops the loop right after that call changes the event list being
		// iterated.
		foreach(DCBuildingUpgradedQuery upgradeEvent in DCGameManager.Instance.Player.PendingEventLogManager.GetAllEventsOfType<DCBuildingUpgradedQuery>())
		{
			if(upgradeEvent.Job.EntityId == Job.EntityId)
			{
				DCGameManager.Instance.Player.PendingEventLogManager.SetHandledEventsOfType<DCBuildingUpgradedQuery>();
				Debug.LogWarning("Multiple building upgrade queries running at a time. Starting with Job: "+Job.EntityId+", marking old job as handled. "+upgradeEvent.Job.EntityId);
				break; //stop this for loop from messing with our to-be-handled event list
			}
			Debug.LogWarning("Multiple jobs are running at once, we don't support multiple builders at the moment!");
		}
	}
	
	protected void OnUpgradeRushed(CGameEntity gameEntity)
	{
		if(gameEntity.Id != Job.EntityId)
		{
			Debug.LogError("Job was rushed for ("+gameEntity.Id+"), but it wasn't for us ("+Job.EntityId+"), ignoring!");
			return;
		}
		if(Handled)
		{
			Debug.LogError("We rushed this job, but it was already marked as handled/done.");
		}
		
		Handled = true;
		UpgradeFinishedTime = TFUtils.ServerTime;
	}
	
	protected void OnUpgradeCancelled(CGameEntity gameEntity)
	{
		if(gameEntity.Id != Job.EntityId)
		{
			Debug.LogError("Job was cancelled for ("+gameEntity.Id+"), but it wasn't for us ("+Job.EntityId+"), ignoring!");
			return;
		}
		if(Handled)
		{
			Debug.LogError("We cancelled this job, but it was already marked as handled/done.");
		}
		
		Handled = true;
		UpgradeFinishedTime = TFUtils.ServerTime;
	}

	public override void HandledNotification (CViewNotification record)
	{
		// Detaches the handlers added in the constructor, so the upgrade manager stops calling
		// into this record.
		DCGameManager.Instance.Player.BuildingUpgradeManager.onUpgradeRushed -= OnUpgradeRushed;
		DCGameManager.Instance.Player.BuildingUpgradeManager.onUpgradeCancelled -= OnUpgradeCancelled;
	}

	public override bool ShouldDoAction ()
	{
	    return TFUtils.ServerTime > UpgradeFinishedTime;
	}
	
	public override bool DoAction()
	{
        Multiplayer.Multiplayer.QueryUpgradeBuilding(SessionManager.Instance.theSession,
		                                 Job.EntityId,
		                                 QueryUpgradeCallback);
		return true;
	}

	protected void QueryUpgradeCallback(bool success, Dictionary<string, object> return_data)
	{
		// A failure with retries left re-sends the same query, with this method as the callback,
		// and stops here.
		if (!success && retryCount > 0) {
			retryCount--;
			Multiplayer.Multiplayer.QueryUpgradeBuilding (SessionManager.Instance.theSession, Job.EntityId, QueryUpgradeCallback);
			return;
		}
		if(!success)
		{
			Debug.LogError("Server returned failure code while trying to update an upgrade job: " + TFUtils.DebugDictToString(return_data));
			Handled = true;
			return;
		}
		
		// The currency snapshot is taken before the returned resources are applied and is passed
		// to the analytics call further down.
		Dictionary<string, object> currencySnapshot = DCGameManager.Instance.AnalyticsManager.PlayerCurrencySnapshotUnserialized();
		
		//update resources
		Dictionary<string, object> resources = TFUtils.TryLoadDict(return_data, "updated_resources");
		DCGameManager.Instance.Player.ResourceManager.UpdateResourcesFromDict(resources);
		
		CBuildingUpgradeJob job = DCGameManager.Instance.Player.BuildingUpgradeManager.UpdateJobFromCallbackData(return_data);
		
		string entityId = job.EntityId;
		
		if(job.UpgradeInProgress == false)
		{
			//done with the job
			CGameEntity gameEntity = Singleton<CGameManager>.Instance.GameState.GetEntity(entityId);
			if(gameEntity != null && gameEntity.Equals(null) == false)
			{
				// Marks pending queries and upgrade notifications of both types handled, then adds
				// the new notification for this entity and level.
				DCGameManager.Instance.Player.PendingEventLogManager.SetHandledEventsOfType<DCBuildingUpgradedQuery>();
				DCGameManager.Instance.Player.PendingEventLogManager.SetHandledEventsOfType<DCBuildingUpgradedNotification>();
				DCBuildingUpgradedNotification upgradeNotif = new DCBuildingUpgradedNotification(entityId, job.CurrentUpgradeLevel);
				
				DCGameManager.Instance.Player.PendingEventLogManager.AddActionRecord(upgradeNotif, true);
				
				gameEntity.ForceUpgrade(job.CurrentUpgradeLevel);
				DCGameManager.Instance.Player.BuildingUpgradeManager.HandleBuildingUpgraded(gameEntity);
				
				//town upgrades can set other things off, so log them AFTER the upgrades
				DCGameManager.Instance.AnalyticsManager.LogBuildingUpgradeComplete(job, job.UpgradeRewards, currencySnapshot, resources, false, false);

				//jump to the TH final if they get to level 2 hastily (because SOMEONE didn't have the patience for the little things in life)
				if (entityId == "bldg_TownHall_0" && job.CurrentUpgradeLevel == 2 && !DCGameManager.Instance.MiscDataManager.GetDataManager<DCFTUEStageDataVersion3_0>().TownHallUpgradeComplete)
				{
					// Reached only for the town hall at level 2 while the FTUE's
					// TownHallUpgradeComplete is false. The server callback applies
					// updated_resources and does not check its completed flag.
					Multiplayer.Multiplayer.AddResource(SessionManager.Instance.theSession, "FTUE_TownHallUpgrade", 
					    	2, (completed, dict) => {
							//update resources
							DCGameManager.Instance.Player.ResourceManager.UpdateResourcesFromDict(TFUtils.TryLoadDict(dict, "updated_resources"));
							Debug.LogError("User completed the town hall upgrade without finishing the FTUE. Marking the FTUE as done!");
					});
				}
			}
			else
			{
				Debug.LogError("Building upgrade completed, but unable to find the game entity("+entityId+") in the scene to finish upgrade on client.");
			}
			Handled = true;
		}
		else if(Job.EntityId != job.EntityId)
		{
			// A reply for a different entity returns here without setting Handled and without
			// sending another request.
			Debug.LogError(Job.EntityId + " buiding did query check. But server returned a different job to work with/on");
			return;
		}
		else
		{
			// Zeroing retryCount means a failure on this re-query marks the query handled instead
			// of retrying.
			retryCount = 0;
			Multiplayer.Multiplayer.QueryUpgradeBuilding(SessionManager.Instance.theSession,entityId,QueryUpgradeCallback);
			//else, it hasn't finished or the server said it's still running?! try again.. 
			Debug.LogWarning("Returned job wasn't upgraded (still running), but was expected to be done. Trying again... ID = "+job.EntityId);

			return;
		}
	}
}
