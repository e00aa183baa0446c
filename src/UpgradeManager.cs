using System.Collections.Generic;

/// <summary>
/// One level of one entity's upgrades (a row of the upgrade table, ID "name@level"): what
/// upgrading to that level costs, rewards and takes, kept as the datums of a blueprint.
/// </summary>
public class UpgradeLevelData : ILoadableData
{
	public string ID { get; protected set; }

	public CBlueprint Blueprint { get; protected set; }

	public void Populate(Dictionary<string, object> dict)
	{
		ID = TFUtils.LoadString(dict, "ID");
		Blueprint = new CBlueprint();
		Blueprint.AddDatum("Name", ID);
		foreach (KeyValuePair<string, object> kvp in dict)
		{
			Blueprint.AddDatum(kvp.Key, kvp.Value);
		}
	}
}

/// <summary>
/// The entities' upgrade data by level, from the upgrade table (Blueprints/db_UpgradeData.json):
/// row "name@level" holds "UpgradeDuration" (seconds), "Costs" and "Rewards" (resource type to
/// amount), the hard-currency prices "Instant_HARD_1", "InitialRush_HARD_1" and
/// "&lt;type&gt;_Skip_HARD_1", all for upgrading to that level.
/// </summary>
public class UpgradeManager : DataManager<UpgradeLevelData>
{
	public UpgradeManager(string path)
	{
		FilePath = path;
		// handling asset loading through the Loading Manager
		Singleton<LoadingManager>.Instance.Add(this);
	}

	/// <summary>
	/// The data of one level, by "name@level"; null when the table has no such row.
	/// </summary>
	public CBlueprint GetBlueprint(string upgradeId)
	{
		UpgradeLevelData data;
		return Database.TryGetValue(upgradeId, out data) ? data.Blueprint : null;
	}

	/// <summary>
	/// The highest level the table has for the entity (or card).
	/// </summary>
	public int GetMaxUpgradeLevel(string entityName)
	{
		int level = 1;
		while (GetBlueprint(entityName + "@" + (level + 1)) != null)
		{
			level++;
		}
		return level;
	}

	/// <summary>
	/// The table has no level above this one for the entity.
	/// </summary>
	public bool IsFullyUpgraded(string entityName, int level)
	{
		return level >= GetMaxUpgradeLevel(entityName);
	}

	/// <summary>
	/// The table gives the key at the entity's level.
	/// </summary>
	public bool ValueExists(string entityName, string key, int level)
	{
		CBlueprint blueprint = GetBlueprint(entityName + "@" + level);
		return blueprint != null && blueprint.DatumExists(key);
	}

	/// <summary>
	/// The value of key for upgrading entityName to level; default(T) (0) when the table does not
	/// give it (also for a level past the last one).
	/// </summary>
	public T GetValue<T>(string entityName, string key, int level)
	{
		T value;
		CBlueprint blueprint = GetBlueprint(entityName + "@" + level);
		if (blueprint == null || !blueprint.TryGetDatum<T>(key, out value))
		{
			value = default(T);
		}
		return value;
	}

	public ResourceGob GetCosts(string entityName, int level)
	{
		return GetResources(entityName, "Costs", level);
	}

	public ResourceGob GetRewards(string entityName, int level)
	{
		return GetResources(entityName, "Rewards", level);
	}

	/// <summary>
	/// The amounts under key ("Costs", "Rewards"); none for a level past the last one.
	/// </summary>
	private ResourceGob GetResources(string entityName, string key, int level)
	{
		ResourceGob gob = new ResourceGob();
		Dictionary<string, object> amounts = GetValue<Dictionary<string, object>>(entityName, key, level);
		if (amounts != null)
		{
			foreach (string resourceType in amounts.Keys)
			{
				gob.AddAmount(resourceType, TFUtils.LoadInt(amounts, resourceType));
			}
		}
		return gob;
	}
}
