using System.Collections.Generic;

/// <summary>
/// A building's production of one resource, as the server keeps it: the job of the entity
/// "entity_id", producing "resource_name". The collection manager makes the job class that
/// handles the job's "handler" key.
/// </summary>
public abstract class CResourceCollectionJob
{
	public string EntityId { get; protected set; }

	public string ResourceName { get; protected set; }

	public virtual void LoadFromDict(Dictionary<string, object> jobCollectionDict)
	{
		EntityId = TFUtils.LoadString(jobCollectionDict, "entity_id");
		ResourceName = TFUtils.LoadString(jobCollectionDict, "resource_name");
	}
}
