/// <summary>
/// The town's HUD, the screen under everything else while the player looks at the town; toasts
/// are shown on it.
/// </summary>
public class DCUITownHUD : CUIScreen
{
	public const string UI_SCREEN_ID = DCUIScreen.TownHUD;
}
