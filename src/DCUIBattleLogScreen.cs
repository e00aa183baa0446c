/// <summary>
/// The player's battle logs, shown as the filter picks.
/// </summary>
public class DCUIBattleLogScreen : CUIScreen
{
	public const string UI_SCREEN_ID = "BattleLog";

	public enum Filter
	{
		SHOW_DEFENSE
	}

	public Filter CurrentFilter { get; private set; }

	public override void PushScreen(ScreenInfo info, System.Action<CUIScreen> pushCompleteCallback)
	{
		CurrentFilter = info.Get<Filter>("filter");
		base.PushScreen(info, pushCompleteCallback);
	}
}
