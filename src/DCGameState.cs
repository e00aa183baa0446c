using System.Collections.Generic;
using FixedMath;
using UnityEngine;

/// <summary>
/// The game's state: the entities (see CGameState) and the battlefield the loaders set up: the
/// building grid, the line-of-sight blockers, the tar pits, the gate and the friendly train.
/// </summary>
public class DCGameState : CGameState
{
	/// <summary>
	/// The flags of a friendly building (team_mask in the map layouts).
	/// </summary>
	public const int FriendlyBuildingFlags = CGlobals.EntityFlag_GameSpecific_2 | (int)CGameEntity.EntityFlags.Friendly;

	private List<CGameEntity> friendlyTrain = new List<CGameEntity>();

	public DCGameState()
	{
		Grid = new DCGrid();
		LineOfSightBlockers = new FixBounds[0];
		TarPits = new DCTarPit[0];
	}

	public DCGrid Grid { get; private set; }

	public FixBounds[] LineOfSightBlockers { get; set; }

	public DCTarPit[] TarPits { get; set; }

	/// <summary>
	/// The name of the gate found among the loaded buildings; null when the gate was made from a
	/// card (see GateCard).
	/// </summary>
	public string GateEntityName { get; set; }

	/// <summary>
	/// The card the gate was made from; null when the gate was found among the buildings.
	/// </summary>
	public DCGateCardIdentity GateCard { get; set; }

	/// <summary>
	/// The train cars SetupFriendlyTrain made.
	/// </summary>
	public List<CGameEntity> FriendlyTrain
	{
		get { return friendlyTrain; }
	}

	/// <summary>
	/// Adds a friendly building at a position.
	/// </summary>
	public CGameEntity AddBuildingToGameState(string entityName, int upgradeLevel, FixVector3 position, FixQuaternion rotation)
	{
		return CreateNewEntity(FriendlyBuildingFlags, entityName, position, rotation, upgradeLevel);
	}

	/// <summary>
	/// Adds a friendly building on a grid tile and marks the tiles of its footprint taken
	/// (clipped to the grid's edge when clipToGrid is set); a pathing obstacle blocks the nodes under it.
	/// </summary>
	public CGameEntity AddBuildingToGameState(string entityName, int upgradeLevel, DCGridTile tile, bool clipToGrid)
	{
		CGameEntity entity = CreateNewEntity(FriendlyBuildingFlags, entityName, tile.Center, FixQuaternion.identity, upgradeLevel);
		DCBuildingDecorator buildingDecorator;
		if (entity.TryLookupDecorator(out buildingDecorator))
		{
			buildingDecorator.UpdateTilePosition(tile);
			Grid.SetTilesInAreaEmpty(tile, buildingDecorator.Footprint, false, clipToGrid);
		}
		else
		{
			Debug.LogError("A building entity requires the building decorator. '" + entityName + "' does not have the building decorator.");
		}
		DCPathingObstacleDecorator obstacle;
		if (entity.TryLookupDecorator(out obstacle))
		{
			obstacle.UpdateWalkabilityTo(false);
		}
		return entity;
	}

	/// <summary>
	/// Makes the player's train: one friendly car for each train entity that has a blueprint, at
	/// the origin. inBattle is true when the train takes part in a battle rather than standing in
	/// the town or outpost.
	/// </summary>
	public void SetupFriendlyTrain(DCLoadout loadout, bool inBattle)
	{
		friendlyTrain.Clear();
		CBlueprint blueprint;
		foreach (string trainEntityName in AITargetFilter.TrainEntityNames)
		{
			if (DCGameManager.Instance.BlueprintManager.TryGetBlueprint(trainEntityName, out blueprint))
			{
				friendlyTrain.Add(AddBuildingToGameState(trainEntityName, 1, FixVector3.zero, FixQuaternion.identity));
			}
		}
	}

	public override int CurrentModeFlags
	{
		get
		{
			DCGameManager gameManager = DCGameManager.Instance;
			if (gameManager == null || gameManager.GameModeManager == null)
			{
				return CGlobals.ModeFlags_All;
			}
			return gameManager.GameModeManager.CurrentModeFlags;
		}
	}
}
