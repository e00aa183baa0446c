using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One resource type (ID such as "SOFT_1" or "HARD_1"): the name shown for it, its sprite and
/// whether it is a soft (earned) resource.
/// </summary>
[Serializable]
public class DCResourceTypesData : DCLoadableData
{
	public string DisplayName;
	public string SpriteRef;
	public bool IsSoft;

	public override void Init()
	{
	}
}

public class DCResourceTypesDataManager : DCDataManager<DCResourceTypesData>
{
	public DCResourceTypesDataManager(string path)
	{
		FilePath = path;
		// handling asset loading through the Loading Manager
		Singleton<LoadingManager>.Instance.Add(this);
	}

	/// <summary>
	/// The soft resource types, in table order.
	/// </summary>
	public IEnumerable<string> SoftResourceTypes
	{
		get
		{
			List<string> types = new List<string>();
			foreach (DCResourceTypesData data in DatabaseArray)
			{
				if (data.IsSoft)
					types.Add(data.ID);
			}
			return types;
		}
	}

	/// <summary>
	/// The name shown for the resource type; a type not in the table shows as itself.
	/// </summary>
	public string GetDisplayName(string resourceType)
	{
		DCResourceTypesData data = GetData(resourceType);
		return data != null ? data.DisplayName : resourceType;
	}

	/// <summary>
	/// The prefab name of the resource type's sprite; null for a type not in the table.
	/// </summary>
	public string GetSpriteRef(string resourceType)
	{
		DCResourceTypesData data = GetData(resourceType);
		return data != null ? data.SpriteRef : null;
	}
}
