using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The town's HUD, the screen under everything else while the player looks at the town: the XP
/// bar, the outpost button's badge and the overlay panel that toasts and flying rewards use.
/// </summary>
public class DCUITownHUD : CUIScreen
{
	public const string UI_SCREEN_ID = DCUIScreen.TownHUD;

	public UIPanel overlayPanel;
	public DCUIResourcesDisplay resourcesDisplay;
	public DCUIDailyRewardButton dailyRewardButtons;
	public DCUINotificationBadge outpostButtonBadge;
	/// <summary>
	/// The share of the current level's XP reached.
	/// </summary>
	public UIProgressBar xpBar;
	public UILabel xpLabel;
	public float xpAnimDuration = 1f;

	private int shownXP;

	public override void Setup()
	{
		ShowXP(DCGameManager.Instance.Player.XP);
		resourcesDisplay.Init();
	}

	/// <summary>
	/// Animates the XP bar from the XP shown to newXP over xpAnimDuration, then calls back.
	/// </summary>
	public void HandleXPUpdated(int newXP, Action callback)
	{
		StartCoroutine(AnimateXP(shownXP, newXP, callback));
	}

	private IEnumerator AnimateXP(int fromXP, int newXP, Action callback)
	{
		for (float time = 0f; time < xpAnimDuration; time += Time.deltaTime)
		{
			ShowXP(fromXP + Mathf.RoundToInt((newXP - fromXP) * time / xpAnimDuration));
			yield return null;
		}
		ShowXP(newXP);
		callback();
	}

	private void ShowXP(int xp)
	{
		PlayerLevelDataManager levels = DCGameManager.Instance.Player.PlayerLevelDataManager;
		DCPlayerLevelData level = levels.GetDataForPlayerLevel(levels.GetPlayerLevelForXP(xp));
		DCPlayerLevelData next = levels.GetDataForPlayerLevel(level.Level + 1);
		shownXP = xp;
		xpBar.value = next == null ? 1f : (float)(xp - level.XP) / (next.XP - level.XP);
		xpLabel.text = xp.ToString();
	}

	/// <summary>
	/// The daily reward button's badge shows whether a reward is ready.
	/// </summary>
	public void UpdateDailyRewardBadge()
	{
		dailyRewardButtons.badge.SetActive(DCGameManager.Instance.Player.DailyRewardManager.isDailyRewardReady);
	}

	/// <summary>
	/// Opens the battle logs, showing those the filter picks.
	/// </summary>
	public void ShowBattleLogs(DCUIBattleLogScreen.Filter filter)
	{
		CUIScreen.ScreenInfo info = new CUIScreen.ScreenInfo();
		info.Add("filter", filter);
		DCGameManager.Instance.UIManager.QueuePush(DCUIBattleLogScreen.UI_SCREEN_ID, DCUIBattleLogScreen.UI_SCREEN_ID, info);
	}

	/// <summary>
	/// Opens the leaderboard (the HUD's Leaderboards button).
	/// </summary>
	public void ShowLeaderboards()
	{
		DCGameManager.Instance.UIManager.QueuePush("Leaderboards", "Leaderboards", null);
	}

	/// <summary>
	/// Opens the chat (the HUD's Chat button).
	/// </summary>
	public void ShowChat()
	{
		DCGameManager.Instance.UIManager.QueuePush("Chat", "Chat", null);
	}

	/// <summary>
	/// Opens the language selection (the HUD's LanguageSelection button).
	/// </summary>
	public void ShowLanguageSelection()
	{
		DCGameManager.Instance.UIManager.QueuePush("LanguageSelection", "LanguageSelection", null);
	}

	/// <summary>
	/// Opens the world map's zones (the HUD's MapZones button).
	/// </summary>
	public void ShowMapZones()
	{
		DCGameManager.Instance.UIManager.QueuePush("MapZones", "MapZones", null);
	}

	/// <summary>
	/// Opens the developers' opponent list (the HUD's OpponentList button).
	/// </summary>
	public void ShowOpponentList()
	{
		DCGameManager.Instance.UIManager.QueuePush("OpponentList", "OpponentList", null);
	}

	/// <summary>
	/// The outpost button: the player's outpost.
	/// </summary>
	public void ShowOutpost()
	{
		DCGameManager.Instance.GameModeManager.ChangeGameMode(DCModeType.Outpost, null);
	}

	/// <summary>
	/// The developers' map editor button: the editor on the town's map, and from the editor back
	/// to town.
	/// </summary>
	public void ToggleMapEditor()
	{
		DCGameManager.Instance.GameModeManager.ChangeGameMode(DCGameManager.Instance.InEditorMode ? DCModeType.Town : DCModeType.Editor, null);
	}
}
