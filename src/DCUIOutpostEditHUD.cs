/// <summary>
/// The HUD of the outpost's edit state; toasts of the outpost are shown on it.
/// </summary>
public class DCUIOutpostEditHUD : CUIScreen
{
	public const string UI_SCREEN_ID = DCUIScreen.OutpostEditHUD;

	public DCUIResourcesDisplay resourcesDisplay;

	public override void Setup()
	{
		resourcesDisplay.Init();
	}

	/// <summary>
	/// The back button: the town.
	/// </summary>
	public void ShowTown()
	{
		DCGameManager.Instance.GameModeManager.ChangeGameMode(DCModeType.Town, null);
	}
}
