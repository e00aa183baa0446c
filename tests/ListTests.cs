/*
 * Drives the game's list screens through the full engine. The constructor gives each test a fresh
 * engine, server and English language. Each test opens a screen by queueing a push and running
 * frames, reads the labels of the card components under it, and clicks buttons by sending OnClick.
 * The expected names, counts, colours and positions all come from the data that the reset server
 * and TestUtil.StartGame set up, so changing that data changes these assertions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The list screens: leaderboard, battle log, the debug opponent list, map zones, languages and
/// chat.
/// </summary>
public class ListTests
{
	/// <summary>
	/// xUnit builds a new instance of the class for each test, so every test gets its own started
	/// game here.
	/// </summary>
	readonly DCGameManager gm;

	/// <summary>
	/// The engine and server are reset before the game starts so no state carries over from another
	/// test. English is set first because the expected labels are English. Five frames then run
	/// before any test acts.
	/// </summary>
	public ListTests()
	{
		Engine.Reset();
		GameServer.Server.Reset();
		Language.SwitchLanguage(LanguageCode.English);
		gm = TestUtil.StartGame();
		Frames(5);
	}

	/// <summary>
	/// Runs one engine frame per count; a count of zero or less runs none.
	/// </summary>
	static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.RunFrame();
	}

	/// <summary>
	/// The push is only queued, so two frames run before TopScreen is read. The id is passed for
	/// both of the first two arguments. If another type of screen is on top, the cast throws
	/// InvalidCastException.
	/// </summary>
	T Open<T>(string id, CUIScreen.ScreenInfo info = null) where T : CUIScreen
	{
		gm.UIManager.QueuePush(id, id, info);
		Frames(2);
		return (T)gm.UIManager.TopScreen();
	}

	[Fact]
	public void LeaderboardRowsShowThePlayersAndVisitingOneScoutsTheirBase()
	{
		DCUILeaderboardsScreen screen = Open<DCUILeaderboardsScreen>("Leaderboards");
		DCUILeaderboardItemCard[] rows = screen.rows.GetComponentsInChildren<DCUILeaderboardItemCard>();
		// Rows are expected in rank order, with the rank label and name label joined by a space.
		Assert.Equal(new[] { "1. Sable", "2. Marauder" }, rows.Take(2).Select(row => row.rankLabel.text + " " + row.nameLabel.text).ToArray());
		// The player's own row (Ranger) uses the player text colour and hides its visit button.
		// The row of a gone player is faded to alpha 0.1, compared to three decimal places.
		DCUILeaderboardItemCard own = rows.First(row => row.nameLabel.text == "Ranger"), gone = rows.First(row => row.nameLabel.text == "Gone Player");
		Assert.Equal(own.playerTextColor, own.nameLabel.color);
		Assert.False(own.visitButton.gameObject.activeSelf);
		Assert.Equal(0.1f, gone.GetComponent<UIWidget>().alpha, 3);
		Assert.Equal("95", rows[0].actualResourcesLabels[0].text);

		// Visiting the top row selects that server opponent as visit-only. Forty frames then let
		// scout mode load the scouted base, with the town HUD on top and its two towers and gate
		// in the game state.
		rows[0].visitButton.SendMessage("OnClick");
		DCServerOpponentData opponent = (DCServerOpponentData)gm.Player.OpponentManager.LastSelectedOpponent;
		Assert.Equal("player_3", opponent.UserID);
		Assert.True(opponent.VisitOnly);
		Frames(40);
		Assert.IsType<DCScoutMode>(gm.GameModeManager.CurrentGameMode);
		Assert.Same(gm.UIManager.GetScreen<DCUITownHUD>(DCUIScreen.TownHUD), gm.UIManager.TopScreen());
		Assert.Equal(1 << 8, gm.GameModeManager.CurrentModeFlags);
		Assert.Equal(2, gm.GameState.GetEntitiesNamed("bldg_tower").Count);
		Assert.Equal(new FixedMath.FixVector3(8f, 0f, 15f), gm.GameState.GetEntitiesNamed("bldg_gate")[0].Position);
	}

	[Fact]
	public void BattleLogCardShowsTheInvasionAndATapMovesTheCameraToItsNode()
	{
		// The battle log is opened from the town HUD with the defence filter, and one frame puts
		// it on top.
		gm.UIManager.GetScreen<DCUITownHUD>(DCUIScreen.TownHUD).ShowBattleLogs(DCUIBattleLogScreen.Filter.SHOW_DEFENSE);
		Frames(1);
		DCUIInvasionLogCard card = gm.UIManager.TopScreen().GetComponentInChildren<DCUIInvasionLogCard>();
		Assert.Equal(new[] { "BattleLog_PVP", "A rival attacked your town", "Marauder", "2" }, new[] { card.sprite.spriteName, card.resultsLabel.text, card.opponentNameLabel.text, card.LevelLbl.text });
		// The age is whole days followed by optional hours and minutes, so for example "3d 4h"
		// matches.
		Assert.Matches(@"^\d+d( \d+h)?( \d+m)?", card.timeLabel.text);

		// The tap recolours the card's background with its selected colour and, one frame later,
		// moves the camera to (40, 20, 0).
		card.SendMessage("OnClick");
		Frames(1);
		Assert.Equal((Color)card.selectedColor, card.backgroundSprite.color);
		Assert.Equal(new Vector3(40f, 20f, 0f), gm.ActiveCamera.Position);
	}

	[Fact]
	public void OpponentListAttacksALocalOpponentAndShowsTheNodeTemplates()
	{
		DCUIOpponentListScreen list = Open<DCUIOpponentListScreen>("OpponentList");
		// Node cards sit under list.nodes and opponent cards under list.opponents, so each is
		// looked up in its own container.
		DCUIMapNodeCard node = list.nodes.GetComponentInChildren<DCUIMapNodeCard>();
		Assert.Equal(new[] { "node_meadow", "Soft1 Regen Rate: 10" }, new[] { node.nodeLabel.text, node.regenSoft1Label.text });
		DCUILocalOpponentCard local = list.opponents.GetComponentInChildren<DCUILocalOpponentCard>();
		Assert.Equal(new[] { "Raiders' Camp", "A camp of raiders by the river." }, new[] { local.titleLabel.text, local.descriptionLabel.text });

		// Activating the local opponent enters attack mode within three frames, and its map holds
		// a single tower.
		local.activateButton.SendMessage("OnClick");
		Frames(3);
		Assert.IsType<DCAttackMode>(gm.GameModeManager.CurrentGameMode);
		Assert.Single(gm.GameState.GetEntitiesNamed("bldg_tower"));
	}

	[Fact]
	public void ZonesShowTheirLockAndLanguagesSwitchTheGamesTexts()
	{
		DCUIMapZonesScreen zones = Open<DCUIMapZonesScreen>("MapZones");
		DCUIMapZoneItemCard[] rows = zones.zones.GetComponentsInChildren<DCUIMapZoneItemCard>();
		Assert.Equal(new[] { "zone_valley Open", "zone_ridge Locked" }, rows.Select(row => row.zoneLabel.text + " " + row.zoneStatusLabel.text).ToArray());
		// Activate on the locked second row still sets the selected zone, so selection does not
		// wait on the lock.
		rows[1].Activate();
		Assert.Equal("zone_ridge", zones.SelectedZone);

		DCUILanguageSelection languages = Open<DCUILanguageSelection>("LanguageSelection");
		DCUILanguageSelectionItem[] items = languages.languages.GetComponentsInChildren<DCUILanguageSelectionItem>();
		Assert.Equal(new[] { "English", "Spanish" }, items.Select(item => item.langlbl.text).ToArray());
		// The switch takes effect at once, with no frames run. A key without a Spanish text, such
		// as the lumber mill's name, is expected to stay in English.
		items[1].langBtn.SendMessage("OnClick");
		Assert.Equal("Ayuntamiento", LORNETIALocalization.Get("!!BLDG_TOWNHALL_NAME"));
		Assert.Equal("Lumber Mill", LORNETIALocalization.Get("!!BLDG_LUMBERMILL_NAME"));
		languages = Open<DCUILanguageSelection>("LanguageSelection");
		Assert.Equal(new[] { "Inglés", "Español" }, languages.languages.GetComponentsInChildren<DCUILanguageSelectionItem>().Select(item => item.langlbl.text).ToArray());
		// The language choice is static, so English is restored for other tests.
		Language.SwitchLanguage(LanguageCode.English);
	}

	[Fact]
	public void ChatLinesAreColouredBySenderWithTheirLevelAndAge()
	{
		DCUIChatScreen chat = Open<DCUIChatScreen>("Chat");
		long twoHoursAgo = TFUtils.EpochTime(System.DateTime.UtcNow.AddHours(-2));
		// Both messages are published on the chat manager's channel through a new Pubnub client,
		// dated two hours back. The player's own line goes through SendChatMessage and is dated
		// now.
		new PubNubMessaging.Pubnub().Publish(CChatManager.Channel, new CChatEntry { PlayerId = "n/a", Name = "System", Message = "Welcome", UnixTimestamp = twoHoursAgo }.ToDict());
		new PubNubMessaging.Pubnub().Publish(CChatManager.Channel, new CChatEntry { PlayerId = "player_3", Name = "Sable", PlayerLevel = "4", Message = "Hi", UnixTimestamp = twoHoursAgo }.ToDict());
		Singleton<CChatManager>.Instance.SendChatMessage("Hello");
		Frames(1);

		DCUIChatItem[] lines = chat.lines.GetComponentsInChildren<DCUIChatItem>();
		// Lines are expected in arrival order. The system line is red with a lighter red body,
		// another player's name is blue, and the player's own name is gold. The levels are the
		// entry's 4 and the player's 2.
		Assert.Equal("[FF4C4C]System[-] [FF9999]Welcome[-]", lines[0].BodyLabel.text);
		Assert.StartsWith("[80CCFF]Sable:[-]", lines[1].BodyLabel.text);
		Assert.StartsWith("[FFCC00]Ranger:[-]", lines[2].BodyLabel.text);
		Assert.Equal(new[] { "4", "2" }, new[] { lines[1].LevelLabel.text, lines[2].LevelLabel.text });
		Assert.Equal(new[] { "2h Ago", "Just now" }, new[] { lines[1].TimeLabel.text, lines[2].TimeLabel.text });
	}
}
