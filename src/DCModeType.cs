/// <summary>
/// The game modes, each the index of its bit in a mode flag mask (see DCModeFlagsUtil), so every
/// value stays below 32.
/// </summary>
public enum DCModeType
{
	AttackerCombat,
	DefenderCombat,
	DefenderTutorial,
	Replay,
	Scout,
	Outpost,
	Editor,
	Town
}
