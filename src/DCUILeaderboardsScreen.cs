/*
 * Fills the grid with one row for each entry of the server's leaderboard. The old rows are
 * destroyed first, and the new rows are added when the request's callback runs.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The leaderboard ("Leaderboards"): a row for each player of the server's leaderboard, best
/// first.
/// </summary>
public class DCUILeaderboardsScreen : CUIScreen
{
	public const string itemPrefabName = "Leaderboard_ItemCard";

	public UIGrid rows;

	public override void PushScreen(ScreenInfo info, Action<CUIScreen> pushCompleteCallback)
	{
		UnityExtensions.DestroyAllChildren(rows.transform);
		Multiplayer.Multiplayer.GetLeaderboard(SessionManager.Instance.theSession, (success, data) =>
		{
			List<Dictionary<string, object>> entries = TFUtils.LoadList<Dictionary<string, object>>(data, "leaderboard");
			for (int i = 0; i < entries.Count; i++)
			{
				DCLeaderboardData row = new DCLeaderboardData();
				row.LoadFromDict(entries[i]);
				// i is the entry's place in the server's list, so the row for entry 0 gets 0.
				UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab(itemPrefabName), rows.gameObject).GetComponent<DCUILeaderboardItemCard>().Setup(row, this, i);
			}
			rows.repositionNow = true;
		});
		base.PushScreen(info, pushCompleteCallback);
	}
}
