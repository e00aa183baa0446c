using System;

/// <summary>
/// Sets of game modes as mode flag masks, one bit per DCModeType (as GameModeManager's flags), so
/// they combine with |.
/// </summary>
[Flags]
public enum GameMode
{
	/// <summary>
	/// The town, the base that gets sieged.
	/// </summary>
	SIEGE = 1 << (int)DCModeType.Town,
	OUTPOST = 1 << (int)DCModeType.Outpost,
	ANY = CGlobals.ModeFlags_All
}
