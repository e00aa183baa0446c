using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One of the player's resources (a currency, XP, the player level, a tutorial step) and the
/// amount held.
/// </summary>
public class CResource
{
	public CResource(string resourceType)
	{
		ResourceType = resourceType;
	}

	public string ResourceType { get; private set; }

	/// <summary>
	/// The amount changed (given the new amount).
	/// </summary>
	public event System.Action<int> onResourceUpdated;

	private int amount;

	public int GetAmount()
	{
		return amount;
	}

	/// <summary>
	/// The resource's icon sprite (its type's "SpriteRef").
	/// </summary>
	public string GetSpriteName()
	{
		return DCGameManager.Instance.MiscDataManager.GetDataManager<DCResourceTypesDataManager>().GetSpriteRef(ResourceType);
	}

	public void SetAmount(int newAmount)
	{
		bool changed = newAmount != amount;
		amount = newAmount;
		if (changed && onResourceUpdated != null)
		{
			onResourceUpdated(amount);
		}
	}
}

/// <summary>
/// The player's resources by type. A type must be added before GetResource finds it; the server's
/// replies set the amounts they carry.
/// </summary>
public class CResourceManager
{
	private Dictionary<string, CResource> resources = new Dictionary<string, CResource>();

	public CResourceManager()
	{
	}

	public void AddResourceType(string resourceType)
	{
		if (!resources.ContainsKey(resourceType))
		{
			resources.Add(resourceType, new CResource(resourceType));
		}
	}

	/// <summary>
	/// The resource of that type; null when the type was never added.
	/// </summary>
	public CResource GetResource(string resourceType)
	{
		CResource resource;
		resources.TryGetValue(resourceType, out resource);
		return resource;
	}

	/// <summary>
	/// The player holds at least each amount of the bundle.
	/// </summary>
	public bool HasSufficientResources(ResourceGob needed)
	{
		foreach (string resourceType in needed.GetResourceTypes())
		{
			CResource resource = GetResource(resourceType);
			if ((resource != null ? resource.GetAmount() : 0) < needed.GetAmount(resourceType))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Sets each resource named in the server's "updated_resources" dictionary (type to the new
	/// amount held), adding types not seen before. A null dictionary changes nothing.
	/// </summary>
	public void UpdateResourcesFromDict(Dictionary<string, object> resourcesDict)
	{
		if (resourcesDict == null)
		{
			return;
		}
		foreach (string resourceType in resourcesDict.Keys)
		{
			AddResourceType(resourceType);
			GetResource(resourceType).SetAmount(TFUtils.LoadInt(resourcesDict, resourceType));
		}
		Debug.Log("CResourceManager: resources updated: " + TFUtils.DebugDictToString(resourcesDict));
	}
}
