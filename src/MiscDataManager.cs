using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Creates and holds the game's data tables other than the blueprints (store, daily rewards,
/// battle-log cards, tutorial stages, resource types, player levels, gacha offers, map nodes). Each table registers with
/// the LoadingManager as it is made; callers find it by its type.
/// </summary>
public class MiscDataManager
{
	private Dictionary<Type, IDataManager> dataManagers = new Dictionary<Type, IDataManager>();

	public MiscDataManager()
	{
		StoreDataManager store = new StoreDataManager(Path.Combine("Blueprints", "db_StoreData.json"));
		Add(store);
		Add(new DCDailyRewardsTemplateManager(Path.Combine("Blueprints", "db_DailyRewards.json")));
		Add(new DCBattleLogCardTemplateDataManager(Path.Combine("Blueprints", "db_BattleLogCardTemplates.json")));
		Add(new DCFTUEStageDataVersion3_0(Path.Combine("Blueprints", "db_FTUEStages.json")));
		DCResourceTypesDataManager resourceTypes = new DCResourceTypesDataManager(Path.Combine("Blueprints", "db_ResourceTypes.json"));
		Add(resourceTypes);
		Add(new PlayerLevelDataManager(Path.Combine("Blueprints", "db_PlayerLevels.json")));
		Add(new DCGachaEventDataManager(Path.Combine("Blueprints", "db_GachaEvents.json")));
		Add(new DCMapNodeTemplateDataManager(Path.Combine("Blueprints", "db_MapNodeTemplates.json")));

		// Store packages name their currencies by resource type.
		store.AddDependency(resourceTypes);
	}

	private void Add(IDataManager manager)
	{
		dataManagers[manager.GetType()] = manager;
	}

	/// <summary>
	/// The table of type T; null when there is none.
	/// </summary>
	public T GetDataManager<T>() where T : class, IDataManager
	{
		IDataManager manager;
		dataManagers.TryGetValue(typeof(T), out manager);
		return manager as T;
	}
}
