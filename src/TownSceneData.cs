using System.Collections.Generic;
using FixedMath;
using UnityEngine;

/// <summary>
/// The player's town: its grid (set up by the town mode before the town is loaded), blockers, the buildings that belong to the scene itself, and the
/// town's map layout (the same dictionary the loader is given, so the entities the loader infers
/// are already stripped from it when the buildings are added).
/// </summary>
public class TownSceneData : DCSceneData
{
	public DCSceneDataModelGrid grid = new DCSceneDataModelGrid();

	/// <summary>
	/// Scene buildings, placed at their own positions.
	/// </summary>
	public DCSceneDataModelEntity[] buildings = new DCSceneDataModelEntity[0];

	/// <summary>
	/// The town's layout ("buildings": entity_name, column, row, current_upgrade_level and, for a
	/// building with a defender slot, defender_card_name); may be
	/// null for a town without the player's buildings (as around an attacked outpost).
	/// </summary>
	[System.NonSerialized]
	public Dictionary<string, object> mapLayout;

	/// <summary>
	/// Puts each layout building on its tile of the game state's grid (one without column and row
	/// at the origin) and adds the scene's buildings.
	/// </summary>
	public void AddTownBuildings(DCGameState gameState)
	{
		if (mapLayout != null)
		{
			foreach (object entry in TFUtils.LoadList<object>(mapLayout, "buildings"))
			{
				Dictionary<string, object> building = (Dictionary<string, object>)entry;
				string entityName = TFUtils.LoadString(building, "entity_name");
				// The level its upgrade job has reached since the layout was sent, where it has one.
				CBuildingUpgradeJob job = DCGameManager.Instance.Player.BuildingUpgradeManager.GetUpgradeJob(entityName + "_" + gameState.GetEntitiesNamed(entityName).Count);
				int level = job != null ? job.CurrentUpgradeLevel : TFUtils.LoadInt(building, "current_upgrade_level");
				int? column = TFUtils.TryLoadInt(building, "column");
				int? row = TFUtils.TryLoadInt(building, "row");
				CGameEntity entity;

				if (column.HasValue && column.Value >= 0 && row.HasValue && row.Value >= 0)
				{
					DCGridTile tile = gameState.Grid.TryGetTile((uint)column.Value, (uint)row.Value);
					if (tile == null)
					{
						Debug.LogError("Town building '" + entityName + "' is off the grid at column " + column + ", row " + row);
						continue;
					}
					entity = gameState.AddBuildingToGameState(entityName, level, tile, true);
				}
				else
				{
					entity = gameState.AddBuildingToGameState(entityName, level, FixVector3.zero, FixQuaternion.identity);
				}

				// The defender's hero card, as the map layout loader restores it (none when the player lacks it).
				if (building.ContainsKey("defender_card_name"))
				{
					DCHeroCardIdentity hero = DCGameManager.Instance.Player.Inventory.GetId(TFUtils.LoadString(building, "defender_card_name")) as DCHeroCardIdentity;
					entity.LookupDecorator<DCDefenderSlotDecorator>().SetActiveHeroCard(hero, false);
				}
			}
		}

		foreach (DCSceneDataModelEntity building in buildings)
		{
			gameState.AddBuildingToGameState(building.name, building.level, building.position, building.rotation);
		}
	}
}
