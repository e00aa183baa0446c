using System.Collections.Generic;
using FixedMath;
using UnityEngine;

/// <summary>
/// The building grid of a battlefield or town: Width × Length square tiles of TileSize, tile
/// (0, 0) at the world origin, column along x and row along z. A building's footprint covers
/// Width columns and Length rows starting at its root tile.
/// </summary>
public class DCGrid
{
	/// <summary>
	/// The tiles a building covers, in columns (Width) and rows (Length).
	/// </summary>
	public class Footprint
	{
		public int Width = 1;
		public int Length = 1;

		public Footprint()
		{
		}

		public Footprint(int width, int length)
		{
			Width = width;
			Length = length;
		}
	}

	public static readonly Fix64 TileSize = Fix64.One;

	private DCGridTile[,] tiles = new DCGridTile[0, 0];

	public uint Width { get; private set; }
	public uint Length { get; private set; }

	/// <summary>
	/// Replaces every tile with an empty, unflagged one.
	/// </summary>
	public void Setup(int width, int length)
	{
		Width = (uint)width;
		Length = (uint)length;
		tiles = new DCGridTile[width, length];
		for (uint column = 0; column < Width; column++)
		{
			for (uint row = 0; row < Length; row++)
			{
				tiles[column, row] = new DCGridTile(column, row);
			}
		}
	}

	/// <summary>
	/// The tile at column and row, or null off the grid.
	/// </summary>
	public DCGridTile TryGetTile(uint column, uint row)
	{
		if (column >= Width || row >= Length)
		{
			return null;
		}
		return tiles[column, row];
	}

	/// <summary>
	/// Marks the footprint's tiles from rootTile empty or occupied. Tiles past the grid's edge are
	/// an error unless clipToGrid is set, in which case they are skipped quietly.
	/// </summary>
	public void SetTilesInAreaEmpty(DCGridTile rootTile, Footprint footprint, bool isEmpty, bool clipToGrid)
	{
		foreach (DCGridTile tile in GetTilesInArea(rootTile, footprint, clipToGrid))
		{
			tile.IsEmpty = isEmpty;
		}
	}

	/// <summary>
	/// Marks every tile whose centre lies in a blocker's bounds empty or occupied.
	/// </summary>
	public void SetTilesInBlockers(DCSceneDataModelBlocker[] blockers, bool isEmpty)
	{
		foreach (DCGridTile tile in GetTilesInBlockers(blockers))
		{
			tile.IsEmpty = isEmpty;
		}
	}

	/// <summary>
	/// Adds the flags to every tile whose centre lies in a blocker's bounds.
	/// </summary>
	public void AddFlagsToTilesInBlockers(DCSceneDataModelBlocker[] blockers, DCGridTile.TileFlags flags)
	{
		foreach (DCGridTile tile in GetTilesInBlockers(blockers))
		{
			tile.Flags |= flags;
		}
	}

	/// <summary>
	/// From the centre of a footprint's root tile to the middle of the footprint.
	/// </summary>
	public static FixVector3 MiddleOffset(Footprint footprint)
	{
		return new FixVector3((Fix64)(long)(footprint.Width - 1), Fix64.Zero, (Fix64)(long)(footprint.Length - 1)) * (TileSize * Fix64.Half);
	}

	/// <summary>
	/// The root tile, nearest to position by the middle of the footprint, from which the footprint
	/// lies on the grid on empty tiles that are valid for the entity (a nest stands on no
	/// Restrict_Nest tile); null when the footprint fits nowhere.
	/// </summary>
	public DCGridTile GetClosestEmptyValidTile(FixVector3 position, Footprint footprint, CGameEntity entity)
	{
		bool isNest = DCBuildingCategoryUtil.GetFromEntity(entity) == DCBuildingCategory.Nest;
		FixVector3 toMiddle = MiddleOffset(footprint);
		DCGridTile closest = null;
		Fix64 closestDistance = Fix64.Zero;
		foreach (DCGridTile root in tiles)
		{
			if (root.Column + footprint.Width > Width || root.Row + footprint.Length > Length)
			{
				continue;
			}
			if (!GetTilesInArea(root, footprint, true).TrueForAll(tile => tile.IsEmpty && !(isNest && (tile.Flags & DCGridTile.TileFlags.Restrict_Nest) != 0)))
			{
				continue;
			}
			FixVector3 offset = root.Center + toMiddle - position;
			Fix64 distance = offset.x * offset.x + offset.z * offset.z;
			if (closest == null || distance < closestDistance)
			{
				closest = root;
				closestDistance = distance;
			}
		}
		return closest;
	}

	private List<DCGridTile> GetTilesInArea(DCGridTile rootTile, Footprint footprint, bool clipToGrid)
	{
		List<DCGridTile> area = new List<DCGridTile>();
		for (int column = 0; column < footprint.Width; column++)
		{
			for (int row = 0; row < footprint.Length; row++)
			{
				DCGridTile tile = TryGetTile(rootTile.Column + (uint)column, rootTile.Row + (uint)row);
				if (tile != null)
				{
					area.Add(tile);
				}
				else if (!clipToGrid)
				{
					Debug.LogError("Footprint leaves the grid at column " + (rootTile.Column + column) + ", row " + (rootTile.Row + row));
				}
			}
		}
		return area;
	}

	private List<DCGridTile> GetTilesInBlockers(DCSceneDataModelBlocker[] blockers)
	{
		List<DCGridTile> inside = new List<DCGridTile>();
		foreach (DCGridTile tile in tiles)
		{
			foreach (DCSceneDataModelBlocker blocker in blockers)
			{
				if (blocker.ContainsOnGround(tile.Center))
				{
					inside.Add(tile);
					break;
				}
			}
		}
		return inside;
	}
}
