using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A building's production of one resource, as the server keeps it: the job of the entity
/// "entity_id", producing "resource_name" since "last_collection_time" (milliseconds since
/// 1970), up to "capacity"; the player holds at most "storage_limit" of the resource. The
/// collection manager makes the job class that handles the job's "handler" key.
/// </summary>
public abstract class CResourceCollectionJob
{
	public string EntityId { get; protected set; }

	public string ResourceName { get; protected set; }

	public System.DateTime LastCollectionTime { get; protected set; }

	public int Capacity { get; protected set; }

	public int StorageLimit { get; protected set; }

	/// <summary>
	/// What the building has produced since the last collection, at most its capacity.
	/// </summary>
	public abstract int ProducedAmount { get; }

	/// <summary>
	/// At least one unit is waiting.
	/// </summary>
	public bool ReadyToCollect
	{
		get { return ProducedAmount >= 1; }
	}

	/// <summary>
	/// The player's storage of the resource is full.
	/// </summary>
	public bool TooFullToCollect
	{
		get { return PlayerAmount >= StorageLimit; }
	}

	/// <summary>
	/// What a collection would give now: the amount produced, as far as the storage has room.
	/// </summary>
	public int ActualCollectableAmount
	{
		get { return Mathf.Max(Mathf.Min(ProducedAmount, StorageLimit - PlayerAmount), 0); }
	}

	private int PlayerAmount
	{
		get
		{
			CResource resource = DCGameManager.Instance.Player.ResourceManager.GetResource(ResourceName);
			return resource != null ? resource.GetAmount() : 0;
		}
	}

	/// <summary>
	/// Collects through the server; production starts again from now, and the reply updates the
	/// player's resources and the job. Without credit the server only starts the job again (the
	/// outpost's drops credit the amount as they fall).
	/// </summary>
	public void DoCollect(bool credit = true)
	{
		LastCollectionTime = TFUtils.ServerTime;
		Multiplayer.Multiplayer.CollectResource(SessionManager.Instance.theSession, EntityId, credit, (success, data) =>
		{
			if (!success)
			{
				Debug.LogError("Server refused to collect " + EntityId + ": " + TFUtils.DebugDictToString(data));
				return;
			}
			DCGameManager.Instance.Player.ResourceManager.UpdateResourcesFromDict(TFUtils.TryLoadDict(data, "updated_resources"));
			LoadFromDict(TFUtils.LoadDict(data, "resource_collection_job"));
		});
	}

	public virtual void LoadFromDict(Dictionary<string, object> jobCollectionDict)
	{
		EntityId = TFUtils.LoadString(jobCollectionDict, "entity_id");
		ResourceName = TFUtils.LoadString(jobCollectionDict, "resource_name");
		LastCollectionTime = TFUtils.FromServerTimestamp(TFUtils.LoadLong(jobCollectionDict, "last_collection_time"));
		Capacity = TFUtils.LoadInt(jobCollectionDict, "capacity");
		StorageLimit = TFUtils.LoadInt(jobCollectionDict, "storage_limit");
	}
}
