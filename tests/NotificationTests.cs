/*
 * Tests the pending-event queue that runs notifications, together with the screens those
 * notifications open, against the full engine and a reset server. Start begins the game and hooks
 * the debug log into a list, so tests can count logged events. The constructor clears the static
 * audio record so sound checks start empty. Notifications are added to the player's
 * PendingEventLogManager and only run as frames pass, so each step is followed by frames before
 * its effects are checked. The nested Counting class gives a notification whose runs can be
 * counted and whose allowed modes, screens and substates each test sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Screens and the notification queue: the queue's rules, level-up, the notifications, the wait
/// indicator, game messages and prompts.
/// </summary>
public class NotificationTests
{
	/// <summary>
	/// Debug messages captured by the handler that Start attaches. Tests search it for lines ending
	/// in an event name.
	/// </summary>
	readonly List<string> log = new List<string>();

	public NotificationTests()
	{
		Engine.Reset();
		GameServer.Server.Reset();
		// This static list of playing sounds is cleared so the quest test can expect nothing
		// playing at start.
		DarkTonic.MasterAudio.MasterAudio.Playing.Clear();
	}

	/// <summary>A notification that counts its runs; it is done when its action runs.</summary>
	class Counting : CViewNotification
	{
		/// <summary>
		/// How many times DoAction has been called.
		/// </summary>
		public int Runs;

		/// <summary>
		/// The modes are GameModeManager flags, such as TOWN or OUTPOST. The queue test expects a
		/// notification not to run while its mode flags don't include the current mode.
		/// </summary>
		public Counting(int modes) : base(0)
		{
			ActiveInGameModeFlags = modes;
		}

		/// <summary>
		/// Returning true lets the queue finish with it. The queue test expects it then to be
		/// removed and passed to onActionRecordHandled.
		/// </summary>
		public override bool DoAction()
		{
			Runs++;
			return true;
		}
	}

	/// <summary>
	/// Ten frames let start-up finish before the log handler is attached, so start-up messages are
	/// not captured.
	/// </summary>
	DCGameManager Start()
	{
		DCGameManager gm = TestUtil.StartGame();
		Frames(10);
		Debug.MessageLogged += (type, text) => log.Add(text);
		return gm;
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.RunFrame();
	}

	/// <summary>
	/// Looks a screen up by id whether or not it is on top, such as the hidden wait indicator.
	/// </summary>
	static T Screen<T>(string id) where T : CUIScreen
	{
		return DCGameManager.Instance.UIManager.GetScreen<T>(id);
	}

	/// <summary>
	/// Sends OnClick as a tap would. No frames run here, so callers step frames themselves.
	/// </summary>
	static void Click(UIButton button)
	{
		button.SendMessage("OnClick");
	}

	[Fact]
	public void QueueRunsOneNotificationAtATimeInItsModesScreensAndSubstates()
	{
		DCGameManager gm = Start();
		PendingEventLogManager queue = gm.Player.PendingEventLogManager;
		List<CActionRecord> dropped = new List<CActionRecord>();
		queue.onActionRecordHandled += dropped.Add;

		// They are queued as outpost, inEdit, first, second. After one frame only first has run:
		// outpost is in the wrong mode and inEdit needs the outpost edit substate, so both are
		// passed over without blocking. Second runs on the next frame, one notification per frame.
		// A third frame still leaves the two skipped ones unrun.
		Counting first = new Counting(GameModeManager.TOWN), second = new Counting(GameModeManager.TOWN), outpost = new Counting(GameModeManager.OUTPOST);
		Counting onHUD = new Counting(GameModeManager.TOWN), inEdit = new Counting(GameModeManager.TOWN);
		onHUD.OnlyRunDuringScreens.Add(DCUIScreen.TownHUD);
		inEdit.OnlyRunDuringSubstate.Add(typeof(DCOutpostMode.DCOutpostModeEdit));
		foreach (Counting n in new[] { outpost, inEdit, first, second }) queue.AddActionRecord(n);
		Frames(1);
		Assert.Equal(new[] { 0, 0, 1, 0 }, new[] { outpost.Runs, inEdit.Runs, first.Runs, second.Runs });
		Assert.Equal(new CActionRecord[] { first }, dropped);
		Frames(1);
		Assert.Equal(1, second.Runs);
		Frames(1);
		Assert.Equal(0, outpost.Runs + inEdit.Runs);

		// Not while another screen is on top.
		Singleton<SimplePopupController>.Instance.ShowPrompt("Title", "Body", null);
		Frames(1);
		// onHUD is queued while the prompt covers the HUD and does not run in two frames. Once
		// cancel closes the prompt, it runs within two more frames.
		queue.AddActionRecord(onHUD);
		Frames(2);
		Assert.Equal(0, onHUD.Runs);
		Click(Screen<SimplePopupScreen>(SimplePopupScreen.UI_SCREEN_ID).cancelButton);
		Frames(2);
		Assert.Equal(1, onHUD.Runs);

		queue.AddActionRecord(new DCTrainRepairedNotification());
		queue.AddActionRecord(new DCTrainRepairedNotification());
		// Marking both train-repaired notifications handled by type leaves none of that type.
		// After a frame, only the outpost and edit notifications are still waiting.
		queue.SetHandledEventsOfType<DCTrainRepairedNotification>();
		Assert.Empty(queue.GetAllEventsOfType<DCTrainRepairedNotification>());
		Frames(1);
		Assert.Equal(2, queue.CopyOfActionRecords().FindAll(r => r == outpost || r == inEdit).Count);
		Assert.Equal(2, queue.CopyOfActionRecords().Count);
	}

	[Fact]
	public void XPPastALevelAnimatesShowsThePopupAndOKCollectsItsRewards()
	{
		DCGameManager gm = Start();
		DCPlayer player = gm.Player;
		// The reply's updated resources are fed back to the resource manager. The loop then runs
		// at most 120 frames, stopping once the level-up popup is in the stack.
		Multiplayer.Multiplayer.AddResource(SessionManager.Instance.theSession, "XP", 200,
			(success, data) => player.ResourceManager.UpdateResourcesFromDict(TFUtils.TryLoadDict(data, "updated_resources")));
		for (int i = 0; i < 120 && !gm.UIManager.ScreenInStack(DCUILevelUpPopupScreen.LEVEL_LAYER_USER_FACING_ID); i++) Frames(1);

		DCUILevelUpPopup popup = Screen<DCUILevelUpPopup>(DCUILevelUpPopupScreen.LEVEL_LAYER_USER_FACING_ID);
		Assert.Same(popup, gm.UIManager.TopScreen());
		Assert.Equal("3", popup.transform.Find("LevelBadge/Level").GetComponent<UILabel>().text);
		List<string> rewards = new List<string>();
		// Reward items are read from both grids in child order, each as its name plus its Amount
		// label.
		foreach (Transform grid in new[] { popup.transform.Find("BuildingRewards"), popup.transform.Find("ResourceRewards") })
			foreach (Transform item in grid) rewards.Add(item.name + " " + item.Find("Amount").GetComponent<UILabel>().text);
		Assert.Equal(new[] { "Building Reward Nest +1", "Building Reward Trap +1", "Building Reward gatehealth +300", "Resource Reward HARD_1 10", "Resource Reward SOFT_1 500" }, rewards);
		// Levelling up is also expected to queue exactly one outpost points notification.
		Assert.Single(player.PendingEventLogManager.GetAllEventsOfType<DCOutpostPointsChangeNotification>());
		// After fifty frames every reward item is expected at full alpha, its appear animation
		// done.
		Frames(50);
		foreach (string grid in new[] { "BuildingRewards", "ResourceRewards" })
			foreach (Transform item in popup.transform.Find(grid)) Assert.Equal(1f, item.GetComponent<UIWidget>().alpha);

		// After OK and seventy frames, the popup is gone and the 10 HARD_1 reward has taken HARD_1
		// to 110. The outpost badge counts the building rewards: nest 1 + trap 1 + gate health 300
		// = 302.
		Click(popup.transform.Find("Window/OK").GetComponent<UIButton>());
		Frames(70);
		Assert.Equal("320", Screen<DCUITownHUD>(DCUIScreen.TownHUD).xpLabel.text);
		Assert.False(gm.UIManager.ScreenInStack(DCUILevelUpPopupScreen.LEVEL_LAYER_USER_FACING_ID));
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(110, player.ResourceManager.GetResource("HARD_1").GetAmount());
		Assert.Equal(3, player.LastAcknowledgedLevel);
		Assert.Equal(1 + 1 + 300, Screen<DCUITownHUD>(DCUIScreen.TownHUD).outpostButtonBadge.Count);
	}

	[Fact]
	public void OutpostPointsRaiseTheLimitsOnTheServerAndShowTheGains()
	{
		DCGameManager gm = Start();
		DCPlayer player = gm.Player;
		// The level is set straight to 3. The outpost button is then pressed so the toast shows on
		// the outpost edit HUD.
		player.ResourceManager.UpdateResourcesFromDict(new Dictionary<string, object> { { "PlayerLevel", 3 } });
		Click(Screen<DCUITownHUD>(DCUIScreen.TownHUD).transform.Find("OutpostButton").GetComponent<UIButton>());
		// Two queued: the second waits while the first's wait indicator shows, and is then handled by it.
		player.PendingEventLogManager.AddActionRecord(new DCOutpostPointsChangeNotification(new Dictionary<string, int>()));
		player.PendingEventLogManager.AddActionRecord(new DCOutpostPointsChangeNotification(new Dictionary<string, int>()));
		// After twelve frames, a single toast lists the gains one per line. It should leave nest
		// points at 2 and trap points at 1, with the wait indicator hidden again.
		Frames(12);

		DCUIMultipurposeToast toast = Screen<DCUIOutpostEditHUD>(DCUIScreen.OutpostEditHUD).GetComponentInChildren<DCUIMultipurposeToast>();
		Assert.Single(Screen<DCUIOutpostEditHUD>(DCUIScreen.OutpostEditHUD).GetComponentsInChildren<DCUIMultipurposeToast>());
		Assert.Equal("Limits Increased!", toast.titleLabel.text);
		Assert.Equal("nest +1\ntrap +1", toast.bodyLabel.text);
		Assert.Equal(2, player.ResourceManager.GetResource(DCPlayer.OUTPOST_POINTS_NEST).GetAmount());
		Assert.Equal(1, player.ResourceManager.GetResource(DCPlayer.OUTPOST_POINTS_TRAP).GetAmount());
		Assert.False(Screen<DCWaitIndicator>("WaitIndicator").gameObject.activeSelf);
	}

	[Fact]
	public void GotAttackedToastOpensTheDefenceLogs()
	{
		DCGameManager gm = Start();
		gm.Player.ResourceManager.UpdateResourcesFromDict(new Dictionary<string, object> { { "FTUE_OutpostIntro", 2 } });
		gm.Player.PendingEventLogManager.AddActionRecord(new DCGotAttackedNotification());
		gm.Player.PendingEventLogManager.AddActionRecord(new DCGotAttackedNotification());
		// The two got-attacked notifications are expected to log GOT_ATTACKED once and show a
		// single toast counting "1 New Logs". The toast is found among all live toasts by its
		// title.
		Frames(2);
		Assert.Single(log.FindAll(line => line.EndsWith("event GOT_ATTACKED")));
		DCUIMultipurposeToast toast = Array.Find(UnityEngine.Object.FindObjectsOfType<DCUIMultipurposeToast>(), t => t.titleLabel.text == "YOU HAVE BEEN ATTACKED!");
		Assert.Equal("1 New Logs", toast.bodyLabel.text);

		Click(toast.button);
		Frames(1);
		Assert.Equal(DCUIBattleLogScreen.Filter.SHOW_DEFENSE, ((DCUIBattleLogScreen)gm.UIManager.TopScreen()).CurrentFilter);
	}

	[Fact]
	public void ShovelsAreExplainedInAPopupAndTheServerIsTold()
	{
		DCGameManager gm = Start();
		// The explanation popup hides cancel. OK sets ShovelExplained on the player and stores
		// shovel_explained as true in the server's player data.
		gm.Player.PendingEventLogManager.AddActionRecord(new DCExplainShovelsNotification());
		Frames(2);
		SimplePopupScreen popup = (SimplePopupScreen)gm.UIManager.TopScreen();
		Assert.Equal("Dig Sites", popup.titleLabel.text);
		Assert.False(popup.cancelButton.gameObject.activeSelf);

		Click(popup.okButton);
		Frames(2);
		Assert.True(gm.Player.ShovelExplained);
		Assert.Equal(true, GameServer.Server.Instance.PlayerData["shovel_explained"]);
		Assert.Same(Screen<DCUITownHUD>(DCUIScreen.TownHUD), gm.UIManager.TopScreen());
	}

	[Fact]
	public void QuestCompletionFromTheSaveWaitsForItsTimeThenPlaysItsSoundOnce()
	{
		// The server clock in epoch seconds times 1000 gives milliseconds; adding 3000 makes the
		// reward due three seconds later. The event is placed in the save before Start, so it is
		// loaded from there.
		long due = TFUtils.EpochTime(GameServer.Server.Instance.Clock()) * 1000L + 3000;
		GameServer.Server.Instance.Save["pending_events"] = new List<object> { new Dictionary<string, object> { { "type", "DCQuestCompletionNotification" }, { "record_id", 2 }, { "reward_time", due }, { "quest_id", "quest_ftue_collect" } } };
		DCGameManager gm = Start();
		// The ten frames run in Start are not enough to reach the due time.
		Assert.Empty(DarkTonic.MasterAudio.MasterAudio.Playing);
		// By the end of ninety frames the reward is due. The sound is expected once, along with
		// one QUEST CLAIM READY log and one shown count.
		Frames(90);
		Assert.Equal(new[] { "SFX_RewardNotification" }, DarkTonic.MasterAudio.MasterAudio.Playing);
		Assert.Single(log.FindAll(line => line.EndsWith("event QUEST CLAIM READY")));
		Assert.Equal(1, gm.QuestManager.QuestCompletionNotificationsShown);
	}

	[Fact]
	public void StarterBundleOffersItsPopupOnceWhenTheHUDIsOnTop()
	{
		DCGameManager gm = Start();
		// The battle log is pushed over the HUD first, so both starter-bundle notifications wait
		// for three frames.
		gm.UIManager.QueuePush("BattleLog", "BattleLog", new CUIScreen.ScreenInfo());
		gm.Player.PendingEventLogManager.AddActionRecord(new DCStarterBundleNotification());
		gm.Player.PendingEventLogManager.AddActionRecord(new DCStarterBundleNotification());
		Frames(3);
		Assert.False(gm.UIManager.ScreenInStack(DCUIBundleOfferPopupScreen.UI_SCREEN_ID));

		// After QueuePopTo the battle log is gone and the HUD is on top. A single offer popup is
		// then expected, with both notifications cleared from the queue.
		gm.UIManager.QueuePopTo("BattleLog", true);
		Frames(3);
		Assert.Same(Screen<DCUIBundleOfferPopupScreen>(DCUIBundleOfferPopupScreen.UI_SCREEN_ID), gm.UIManager.TopScreen());
		Assert.Empty(gm.Player.PendingEventLogManager.GetAllEventsOfType<DCStarterBundleNotification>());
		Click(Screen<DCUIBundleOfferPopupScreen>(DCUIBundleOfferPopupScreen.UI_SCREEN_ID).closeButton);
		Frames(1);
		Assert.Same(Screen<DCUITownHUD>(DCUIScreen.TownHUD), gm.UIManager.TopScreen());
	}

	[Fact]
	public void WaitIndicatorGameMessageAndPromptShowAndCallBack()
	{
		DCGameManager gm = Start();
		// Showing and hiding the wait indicator take effect at once, with no frames run.
		DCWaitIndicator.ShowIndicator();
		Assert.True(Screen<DCWaitIndicator>("WaitIndicator").gameObject.activeSelf);
		DCWaitIndicator.HideIndicator();
		Assert.False(Screen<DCWaitIndicator>("WaitIndicator").gameObject.activeSelf);

		CUIGameMessageScreen messages = Screen<CUIGameMessageScreen>("GameMessage");
		// The label is set at once. Within a hundred frames the message screen hides itself.
		messages.AddMessage("No room here");
		Assert.Equal("No room here", messages.messageLabel.text);
		Frames(100);
		Assert.False(messages.gameObject.activeSelf);

		bool confirmed = false, cancelled = false;
		// OK calls only the confirm callback, and the popup leaves the stack within a frame.
		Singleton<SimplePopupController>.Instance.ShowPrompt("Rush?", "Costs 5 gems", () => confirmed = true, () => cancelled = true);
		Frames(1);
		SimplePopupScreen popup = (SimplePopupScreen)gm.UIManager.TopScreen();
		Assert.Equal("Costs 5 gems", popup.bodyLabel.text);
		Click(popup.okButton);
		Frames(1);
		Assert.True(confirmed);
		Assert.False(cancelled);
		Assert.False(gm.UIManager.ScreenInStack(SimplePopupScreen.UI_SCREEN_ID));
	}
}
