/// <summary>
/// The ids of the game's screens.
/// </summary>
public static class DCUIScreen
{
	public const string TownHUD = "TownHUD";
	public const string OutpostEditHUD = "OutpostEditHUD";
}
