using System;
using FixedMath;
using UnityEngine;

/// <summary>
/// Makes an entity a building of the grid: its category ("Building Category"), its footprint
/// ("BuildingFootprint", 1 × 1 without one) and the root tile it stands on (null when it stands
/// off the grid).
/// </summary>
public class DCBuildingDecorator : CGameEntityDecorator
{
	public DCBuildingCategory category = DCBuildingCategory.None;

	public DCBuildingDecorator(CGameEntity toDecorate) : base(toDecorate)
	{
		Footprint = new DCGrid.Footprint();
		// A removed building, or one cleared with the state, leaves its tiles and nodes free.
		toDecorate.onDestroyed += (id, immediate) => LeaveTiles();
	}

	public DCGrid.Footprint Footprint { get; private set; }

	public DCGridTile RootTile { get; private set; }

	public override void LoadFromBlueprint(CBlueprint bp)
	{
		string categoryName;
		if (bp.TryGetDatum<string>("Building Category", out categoryName))
		{
			category = (DCBuildingCategory)Enum.Parse(typeof(DCBuildingCategory), categoryName, true);
		}

		DCGrid.Footprint footprint;
		if (bp.TryGetDatum<DCGrid.Footprint>("BuildingFootprint", out footprint))
		{
			Footprint = footprint;
		}
	}

	/// <summary>
	/// The building now stands on its footprint from the root tile on (the caller fills the grid),
	/// its position in the middle of the footprint.
	/// </summary>
	public void UpdateTilePosition(DCGridTile tile)
	{
		RootTile = tile;
		GameEntity.Warp(tile.Center + DCGrid.MiddleOffset(Footprint), GameEntity.Rotation);
	}

	/// <summary>
	/// Moves the building off the grid: the tiles it covered are freed, it has no root tile any
	/// more, and the entity is warped to the position; a pathing obstacle frees the nodes it
	/// stood on and blocks those at the position.
	/// </summary>
	public void InvalidateTilePositionWarpTo(FixVector3 position, FixQuaternion rotation)
	{
		DCPathingObstacleDecorator obstacle = LeaveTiles();
		GameEntity.Warp(position, rotation);
		if (obstacle != null)
		{
			obstacle.UpdateWalkabilityTo(false);
		}
	}

	/// <summary>
	/// Frees the tiles the building covered (it has no root tile any more) and, for a pathing
	/// obstacle, the nodes under it; returns the obstacle (null for none).
	/// </summary>
	private DCPathingObstacleDecorator LeaveTiles()
	{
		DCGameState gameState = GameEntity.GameState as DCGameState;
		if (RootTile != null && gameState != null)
		{
			gameState.Grid.SetTilesInAreaEmpty(RootTile, Footprint, true, true);
		}
		RootTile = null;
		DCPathingObstacleDecorator obstacle;
		if (GameEntity.TryLookupDecorator(out obstacle))
		{
			obstacle.UpdateWalkabilityTo(true);
		}
		return obstacle;
	}
}
