using System;
using FixedMath;

/// <summary>
/// One square of the building grid: its column and row, whether a building or blocker fills it,
/// and its restriction flags.
/// </summary>
public class DCGridTile
{
	[Flags]
	public enum TileFlags
	{
		None = 0,
		/// <summary>
		/// No defender nest may stand here.
		/// </summary>
		Restrict_Nest = 1 << 0
	}

	public uint Column { get; private set; }
	public uint Row { get; private set; }

	/// <summary>
	/// False while a building or a placement blocker covers the tile.
	/// </summary>
	public bool IsEmpty = true;

	public TileFlags Flags = TileFlags.None;

	public DCGridTile(uint column, uint row)
	{
		Column = column;
		Row = row;
	}

	/// <summary>
	/// The world position of the tile's centre, on the ground.
	/// </summary>
	public FixVector3 Center
	{
		get
		{
			return new FixVector3(((Fix64)(long)Column + Fix64.Half) * DCGrid.TileSize, Fix64.Zero, ((Fix64)(long)Row + Fix64.Half) * DCGrid.TileSize);
		}
	}
}
