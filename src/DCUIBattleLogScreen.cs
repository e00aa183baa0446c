using System;

/// <summary>
/// The player's battle logs ("BattleLog"): a card for each battle fought against the player, as
/// the filter picks; tapping one shows its place on the world map.
/// </summary>
public class DCUIBattleLogScreen : CUIScreen
{
	public const string UI_SCREEN_ID = "BattleLog";
	public const string cardPrefabName = "BattleLog_Card";

	public enum Filter
	{
		SHOW_DEFENSE
	}

	public UIGrid cards;

	public Filter CurrentFilter { get; private set; }

	public override void PushScreen(ScreenInfo info, Action<CUIScreen> pushCompleteCallback)
	{
		CurrentFilter = info.Get<Filter>("filter");
		UnityExtensions.DestroyAllChildren(cards.transform);
		int row = 0;
		foreach (DCInvasionLog log in DCGameManager.Instance.Player.BattleLogManager.RecentDefenseLogs)
		{
			UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab(cardPrefabName), cards.gameObject).GetComponent<DCUIInvasionLogCard>().Setup(log, row++);
		}
		cards.repositionNow = true;
		base.PushScreen(info, pushCompleteCallback);
	}

	/// <summary>
	/// The battle's details are closed: no card stays highlighted.
	/// </summary>
	public void OnClosedBattleDetailsWindow()
	{
		foreach (DCUIInvasionLogCard card in cards.GetComponentsInChildren<DCUIInvasionLogCard>())
		{
			card.ResetBackgroundColor();
		}
	}
}

/// <summary>
/// The details of one battle of the log ("BattleLogDetail").
/// </summary>
public class DCUIBattleLogDetailWindow : CUIScreen
{
}
