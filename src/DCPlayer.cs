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
	public DCPlayer()
	{
		Inventory = new DCCardInventory();
		LoadoutManager = new DCLoadoutManager();
		PendingEventLogManager = new PendingEventLogManager();
		BuildingUpgradeManager = new CBuildingUpgradeManager();
		OpponentManager = new DCOpponentManager();
		ResourceCollectionManager = new CResourceCollectionManager();
	}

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
	/// "nickname", "cards" (each "id" and "level"), "gate_card_id", "map_layout",
	/// "town_upgrade_data", "opponents" and "resource_collection_jobs".
	/// </summary>
	public override void LoadFromDict(Dictionary<string, object> playerData)
	{
		ResourceManager.UpdateResourcesFromDict(TFUtils.TryLoadDict(playerData, "resources"));
		Nickname = TFUtils.TryLoadString(playerData, "nickname", Nickname);
		List<Dictionary<string, object>> cards = TFUtils.LoadList<Dictionary<string, object>>(playerData, "cards");
		foreach (Dictionary<string, object> card in cards)
		{
			Inventory.Add(NewCard(TFUtils.LoadString(card, "id"), TFUtils.LoadInt(card, "level")));
		}
		GateCardID = TFUtils.TryLoadString(playerData, "gate_card_id", null);
		MapLayout = TFUtils.LoadDict(playerData, "map_layout");
		BuildingUpgradeManager.LoadFromDict(playerData);
		OpponentManager.TryLoadFromDict(playerData);
		ResourceCollectionManager.LoadFromDict(playerData);
		Debug.Log(string.Format("DCPlayer: {0}, level {1} ({2} XP), {3} cards, gate {4}, {5} opponents", Nickname, Level, XP, cards.Count, GateCardID, OpponentManager.OpponentList.Count));
	}

	/// <summary>
	/// The card of its kind, told by its blueprint: a gate card ("Building Name", which it spawns
	/// at its level), an airdrop card ("Spawn Type"), a hero card (a unit, "IsAirUnit"), else a
	/// plain card.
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
		return new DCCardIdentity(id, level, spawnsItself);
	}
}
