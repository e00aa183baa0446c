using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Names the "handler" keys of the collection jobs a job class handles.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class ResourceCollectionHandlerAttribute : Attribute
{
	public ResourceCollectionHandlerAttribute(string[] handlerKeys)
	{
		HandlerKeys = handlerKeys;
	}

	public string[] HandlerKeys { get; private set; }
}

/// <summary>
/// The player's resource collection jobs by entity id, each made as the job class whose
/// ResourceCollectionHandler attribute names its "handler" key.
/// </summary>
public class CResourceCollectionManager
{
	private static Dictionary<string, Type> handlers;

	private Dictionary<string, CResourceCollectionJob> jobs = new Dictionary<string, CResourceCollectionJob>();

	/// <summary>
	/// Replaces the jobs with the player data's "resource_collection_jobs"; a job whose handler key
	/// no class handles is skipped with a warning.
	/// </summary>
	public void LoadFromDict(Dictionary<string, object> playerDict)
	{
		if (handlers == null)
		{
			handlers = new Dictionary<string, Type>();
			foreach (Type type in typeof(CResourceCollectionJob).Assembly.GetTypes())
			{
				foreach (ResourceCollectionHandlerAttribute handler in type.GetCustomAttributes(typeof(ResourceCollectionHandlerAttribute), false))
				{
					foreach (string key in handler.HandlerKeys)
					{
						handlers[key] = type;
					}
				}
			}
		}

		jobs.Clear();
		foreach (Dictionary<string, object> jobDict in TFUtils.LoadList<Dictionary<string, object>>(playerDict, "resource_collection_jobs"))
		{
			Type jobType;
			if (!handlers.TryGetValue(TFUtils.LoadString(jobDict, "handler"), out jobType))
			{
				Debug.LogWarning("No resource collection job handles " + TFUtils.DebugDictToString(jobDict));
				continue;
			}
			CResourceCollectionJob job = (CResourceCollectionJob)Activator.CreateInstance(jobType);
			job.LoadFromDict(jobDict);
			jobs[job.EntityId] = job;
		}
	}

	/// <summary>
	/// The entity's job; null when it has none.
	/// </summary>
	public CResourceCollectionJob GetCollectionJob(string entityId)
	{
		CResourceCollectionJob job;
		jobs.TryGetValue(entityId, out job);
		return job;
	}
}
