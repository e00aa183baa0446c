/// <summary>
/// The game modes by id, as the game numbers them (the attack mode is 4, and 8 is the scout mode
/// a leaderboard visit or attack starts in); each id is the index of its bit in a mode flag mask
/// (see DCModeFlagsUtil), so every value stays below 32.
/// </summary>
public enum DCModeType
{
	DefenderCombat = 1,
	DefenderTutorial = 2,
	Replay = 3,
	AttackerCombat = 4,
	Outpost = 5,
	Editor = 6,
	Town = 7,
	Scout = 8
}
