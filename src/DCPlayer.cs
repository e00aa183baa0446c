using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player: beside what every player has (CPlayer: name, resources, XP and level), the gate
/// card in use, the cards owned, the loadouts, the town's layout, the upgrade and collection jobs
/// and the opponents. Until the player is loaded from the server it owns no cards and has no gate
/// card.
/// </summary>
public class DCPlayer : CPlayer
{
	/// <summary>
	/// The resources that hold how many buildings of each kind the outpost may have.
	/// </summary>
	public const string OUTPOST_POINTS_TOWER = "OutpostPoints_Tower";
	public const string OUTPOST_POINTS_NEST = "OutpostPoints_Nest";
	public const string OUTPOST_POINTS_SUPPORT = "OutpostPoints_Support";
	public const string OUTPOST_POINTS_TRAP = "OutpostPoints_Trap";

	public DCPlayer()
	{
		QuestManager = new CQuestManager();
		BattleLogManager = new DCBattleLogManager();
		Inventory = new DCCardInventory();
		LoadoutManager = new DCLoadoutManager();
		PendingEventLogManager = new PendingEventLogManager();
		BuildingUpgradeManager = new CBuildingUpgradeManager();
		OpponentManager = new DCOpponentManager();
		ResourceCollectionManager = new CResourceCollectionManager();
		CardGachaJobManager = new DCCardGachaJobManager();
		DailyRewardManager = new DCDailyRewardManager();
		// A change of XP may have reached a new level.
		ResourceManager.GetResource("XP").onResourceUpdated += xp => PendingEventLogManager.AddActionRecord(new DCCheckLevelUpNotification());
	}

	/// <summary>
	/// The timers of the gacha offers.
	/// </summary>
	public DCCardGachaJobManager CardGachaJobManager { get; private set; }

	/// <summary>
	/// The daily reward days and the day to collect next.
	/// </summary>
	public DCDailyRewardManager DailyRewardManager { get; private set; }

	/// <summary>
	/// The level of the player's dig site, which decides the gacha packs offered.
	/// </summary>
	public int DigSiteLevel
	{
		get { return BuildingUpgradeManager.GetCurrentUpgradeLevel("bldg_digsite"); }
	}

	/// <summary>
	/// The player was told what shovels are for.
	/// </summary>
	public bool ShovelExplained { get; set; }

	/// <summary>
	/// The logs of the battles fought against the player.
	/// </summary>
	public DCBattleLogManager BattleLogManager { get; private set; }

	/// <summary>
	/// The card id of the player's gate.
	/// </summary>
	public string GateCardID { get; set; }

	public DCCardInventory Inventory { get; private set; }

	public DCLoadoutManager LoadoutManager { get; private set; }

	/// <summary>
	/// The player level table, with the data of the level the player has reached.
	/// </summary>
	public PlayerLevelDataManager PlayerLevelDataManager { get; set; }

	/// <summary>
	/// The notifications and queries waiting for their moment; ticked each frame.
	/// </summary>
	public PendingEventLogManager PendingEventLogManager { get; private set; }

	/// <summary>
	/// The buildings' upgrade jobs.
	/// </summary>
	public CBuildingUpgradeManager BuildingUpgradeManager { get; private set; }

	/// <summary>
	/// The players and maps the player may battle.
	/// </summary>
	public DCOpponentManager OpponentManager { get; private set; }

	/// <summary>
	/// The buildings' resource production.
	/// </summary>
	public CResourceCollectionManager ResourceCollectionManager { get; private set; }

	/// <summary>
	/// The player's town ("buildings", as the map layout loaders read it).
	/// </summary>
	public Dictionary<string, object> MapLayout { get; private set; }

	/// <summary>
	/// Loads the player from the server's data: "resources" (XP and PlayerLevel among them),
	/// "nickname", "cards" (each "id", "level" and "xp"), "gate_card_id", "map_layout", "outpost_layout",
	/// "town_upgrade_data", "opponents", "resource_collection_jobs", "shovel_explained",
	/// "defense_logs", "timed_gacha_jobs", "daily_reward" (whose notice is queued) and the events pending since the last session ("pending_events", each the
	/// "type" of a notification and its "record_id"; a quest completion also its "reward_time" and "quest_id"), which are queued.
	/// </summary>
	public override void LoadFromDict(Dictionary<string, object> playerData)
	{
		ResourceManager.UpdateResourcesFromDict(TFUtils.TryLoadDict(playerData, "resources"));
		Nickname = TFUtils.TryLoadString(playerData, "nickname", Nickname);
		List<Dictionary<string, object>> cards = TFUtils.LoadList<Dictionary<string, object>>(playerData, "cards");
		foreach (Dictionary<string, object> card in cards)
		{
			DCCardIdentity identity = NewCard(TFUtils.LoadString(card, "id"), TFUtils.LoadInt(card, "level"));
			identity.XP = TFUtils.LoadInt(card, "xp", 0);
			Inventory.Add(identity);
		}
		GateCardID = TFUtils.TryLoadString(playerData, "gate_card_id", null);
		MapLayout = TFUtils.LoadDict(playerData, "map_layout");
		OutpostLayout = TFUtils.LoadDict(playerData, "outpost_layout");
		BuildingUpgradeManager.LoadFromDict(playerData);
		OpponentManager.TryLoadFromDict(playerData);
		ResourceCollectionManager.LoadFromDict(playerData);
		ShovelExplained = TFUtils.LoadBool(playerData, "shovel_explained", false);
		BattleLogManager.LoadFromDict(playerData);
		CardGachaJobManager.LoadFromDict(playerData);
		DailyRewardManager.LoadFromDict(playerData);
		PendingEventLogManager.AddActionRecord(new DCDailyRewardsNotification(DailyRewardManager.NextRewardTime));
		foreach (Dictionary<string, object> pending in TFUtils.LoadList<Dictionary<string, object>>(playerData, "pending_events"))
		{
			System.Type type = System.Type.GetType(TFUtils.LoadString(pending, "type"));
			int recordId = TFUtils.LoadInt(pending, "record_id");
			PendingEventLogManager.AddActionRecord(type == typeof(DCQuestCompletionNotification)
				? new DCQuestCompletionNotification(TFUtils.FromServerTimestamp(TFUtils.LoadLong(pending, "reward_time")), TFUtils.LoadString(pending, "quest_id"), recordId)
				: (CActionRecord)System.Activator.CreateInstance(type, recordId));
		}
		Debug.Log(string.Format("DCPlayer: {0}, level {1} ({2} XP), {3} cards, gate {4}, {5} opponents", Nickname, Level, XP, cards.Count, GateCardID, OpponentManager.OpponentList.Count));
	}

	/// <summary>
	/// The card of its kind, told by its blueprint: a gate card ("Building Name", which it spawns
	/// at its level), an airdrop card ("Spawn Type"), a hero card (a unit, "IsAirUnit"), a building
	/// card (a building, "BuildingFootprint"), else a plain card.
	/// </summary>
	private static DCCardIdentity NewCard(string id, int level)
	{
		CBlueprint blueprint = DCGameManager.Instance.BlueprintManager.GetBlueprint(id);
		string buildingName;
		if (blueprint.TryGetDatum<string>("Building Name", out buildingName))
		{
			return new DCGateCardIdentity(id, level, new DCCardIdentity.SpawnEntityInfo[] { new DCCardIdentity.SpawnEntityInfo(buildingName, level) });
		}
		DCCardIdentity.SpawnEntityInfo[] spawnsItself = new DCCardIdentity.SpawnEntityInfo[] { new DCCardIdentity.SpawnEntityInfo(id, level) };
		if (blueprint.DatumExists("Spawn Type"))
		{
			return new DCAirdropCardIdentity(id, level, spawnsItself);
		}
		if (blueprint.DatumExists("IsAirUnit"))
		{
			return new DCHeroCardIdentity(id, level, spawnsItself);
		}
		if (blueprint.DatumExists("BuildingFootprint"))
		{
			return new DCBuildingCardIdentity(id, level, spawnsItself);
		}
		return new DCCardIdentity(id, level, spawnsItself);
	}

	/// <summary>
	/// The player's outpost, the base other players attack (laid out as the map layout).
	/// </summary>
	public Dictionary<string, object> OutpostLayout { get; private set; }

	/// <summary>
	/// Takes a building removed through the server out of the layout the town (or, from the
	/// outpost, the outpost) is built from: the one at its root tile's column and row.
	/// </summary>
	public void RemoveFromLayout(int column, int row, bool fromOutpost)
	{
		List<object> buildings = (List<object>)(fromOutpost ? OutpostLayout : MapLayout)["buildings"];
		buildings.RemoveAll(b => TFUtils.TryLoadInt((Dictionary<string, object>)b, "column") == column && TFUtils.TryLoadInt((Dictionary<string, object>)b, "row") == row);
	}
}
