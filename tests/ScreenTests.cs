/*
 * Drives the screens opened from the town HUD by sending "OnClick" to their buttons and running
 * frames, and checks the UIManager's screen stack afterwards. The constructor resets the engine
 * and server, switches to English, starts a game and runs five frames so that the HUD is up. Click
 * always runs two frames after a click; Open then casts whatever screen is on top. RunUntil waits
 * for a game mode, up to a frame limit, and fails if the mode never arrives.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The screens reached from the town HUD by its buttons, and left by their close buttons.
/// </summary>
public class ScreenTests
{
	readonly DCGameManager gm;

	public ScreenTests()
	{
		Engine.Reset();
		GameServer.Server.Reset();
		// The label texts compared below are English; the Spanish test switches back at its end
		// because Language is shared by all tests.
		Language.SwitchLanguage(LanguageCode.English);
		gm = TestUtil.StartGame();
		Frames(5);
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.RunFrame();
	}

	static void Click(Component button)
	{
		// SendMessage calls the OnClick method of the scripts on the button's GameObject.
		button.SendMessage("OnClick");
		Frames(2);
	}

	DCUITownHUD Hud
	{
		get { return gm.UIManager.GetScreen<DCUITownHUD>(DCUIScreen.TownHUD); }
	}

	/// <summary>Clicks the HUD's button of that name and returns the screen it opened.</summary>
	T Open<T>(string button) where T : CUIScreen
	{
		Click(Hud.transform.Find(button));
		// The cast throws if the top screen is of another type.
		return (T)gm.UIManager.TopScreen();
	}

	void Select(string id)
	{
		// Selection goes through the view entity matching the game entity.
		gm.EntityInteractionController.Select(gm.ViewState.FindViewEntity(gm.GameState.GetEntity(id)));
		Frames(1);
	}

	void RunUntil<T>(int frames) where T : CGameMode
	{
		// The loop stops early once the mode is T; the assert fails if the frame limit ran out
		// first.
		for (int i = 0; i < frames && !(gm.GameModeManager.CurrentGameMode is T); i++) Engine.RunFrame();
		Assert.IsType<T>(gm.GameModeManager.CurrentGameMode);
	}

	[Fact]
	public void ALeaderboardRowsAttackLeavesNoLeaderboardInTheBattleAndReturnsToTheHUD()
	{
		// This debug setting allows attacks to be started from leaderboard rows.
		DCGlobals.Settings.Debug_AllowLeaderboardAttacks = true;
		DCUILeaderboardsScreen board = Open<DCUILeaderboardsScreen>("Leaderboards");
		Click(board.rows.GetComponentInChildren<DCUILeaderboardItemCard>().visitButton);
		// Visiting first enters scout mode, which shows no screen on top.
		RunUntil<DCScoutMode>(100);
		Frames(2);
		Assert.Null(gm.UIManager.TopScreen());
		RunUntil<DCAttackMode>(100);
		// The battle may run for up to 4000 frames before the game returns to town mode.
		RunUntil<DCTownMode>(4000);
		Frames(2);
		Assert.Same(Hud, gm.UIManager.TopScreen());
	}

	[Fact]
	public void TheOpponentListStartsABattleFromALocalMap()
	{
		DCUIOpponentListScreen list = Open<DCUIOpponentListScreen>("OpponentList");
		// The first local opponent card's activate button starts the battle.
		Click(list.opponents.GetComponentInChildren<DCUILocalOpponentCard>().activateButton);
		RunUntil<DCAttackMode>(100);
		Frames(2);
		// The town HUD's buttons, the opponent list's among them, are gone until the battle ends.
		Assert.False(gm.UIManager.ScreenInStack(DCUIScreen.TownHUD));
	}

	[Fact]
	public void AZoneTappedListsItsNodesInTheMapNodeTable()
	{
		DCUIMapZonesScreen zones = Open<DCUIMapZonesScreen>("MapZones");
		// Picks the row by its label text, so the order of the rows does not matter.
		Click(zones.zones.GetComponentsInChildren<DCUIMapZoneItemCard>().First(row => row.zoneLabel.text == "zone_valley"));
		Click(zones.transform.Find("Close"));
		DCUIOpponentListScreen list = Open<DCUIOpponentListScreen>("OpponentList");
		// The opponent list, opened after the zone was picked, shows that zone's two nodes in this
		// order.
		Assert.Equal(new[] { "node_meadow", "node_quarry" }, list.nodes.GetComponentsInChildren<DCUIMapNodeCard>().Select(node => node.nodeLabel.text).ToArray());
	}

	[Fact]
	public void PickingSpanishChangesTheTextsAndClosesTheLanguages()
	{
		DCUILanguageSelection languages = Open<DCUILanguageSelection>("LanguageSelection");
		// Picking a language returns to the HUD.
		Click(languages.languages.GetComponentsInChildren<DCUILanguageSelectionItem>().First(row => row.langlbl.text == "Spanish").langBtn);
		Assert.Same(Hud, gm.UIManager.TopScreen());
		DCUIMapZonesScreen zones = Open<DCUIMapZonesScreen>("MapZones");
		// The zone status label is now in Spanish.
		Assert.Equal("Abierta", zones.zones.GetComponentInChildren<DCUIMapZoneItemCard>().zoneStatusLabel.text);
		// Restores English, since Language is global and is shared with other tests.
		Language.SwitchLanguage(LanguageCode.English);
	}

	[Fact]
	public void TwoMessagesSentShowAsThePlayersLines()
	{
		DCUIChatScreen chat = Open<DCUIChatScreen>("Chat");
		foreach (string text in new[] { "Hello", "Anyone?" })
		{
			chat.input.value = text;
			Click(chat.transform.Find("Send"));
		}
		// The input field is cleared after each send.
		Assert.Equal("", chat.input.value);
		// Each line wraps the nickname and the message in colour tags.
		Assert.Equal(new[] { "[FFCC00]Ranger:[-] [FFFFFF]Hello[-]", "[FFCC00]Ranger:[-] [FFFFFF]Anyone?[-]" }, chat.lines.GetComponentsInChildren<DCUIChatItem>().Select(line => line.BodyLabel.text).ToArray());
		Click(chat.transform.Find("Close"));
		Assert.Same(Hud, gm.UIManager.TopScreen());
	}

	[Fact]
	public void EachScreenClosesWithItsButtonLeavingTheHUDOnTop()
	{
		// Each pair names the entity to select, or null for a HUD button, and the button to click.
		string[][] openers = { new[] { "bldg_tower_0", "Info" }, new[] { "bldg_gate_0", "Info" }, new[] { "bldg_townhall_0", "CardCollection" }, new[] { "bldg_digsite_0", "CardGacha" },
			new[] { "bldg_townhall_0", "Store" }, new[] { "bldg_townhall_0", "QuestBoard" }, new[] { "train_car_basic_0", "TrainStation" }, new[] { null, "BattleLog" },
			new[] { null, "Leaderboards" }, new[] { null, "OpponentList" }, new[] { null, "MapZones" }, new[] { null, "LanguageSelection" }, new[] { null, "Chat" } };
		string[] closed = openers.Select(opener =>
		{
			if (opener[1] == "BattleLog")
			{
				// The battle log is opened by calling ShowBattleLogs with the defence filter, not
				// by clicking a button.
				Hud.ShowBattleLogs(DCUIBattleLogScreen.Filter.SHOW_DEFENSE);
				Frames(2);
			}
			else if (opener[0] != null)
			{
				Select(opener[0]);
				// Buttons for a selected entity sit in the first child of the InteractStrip.
				Click(Hud.transform.Find("InteractStrip").GetChild(0).Find(opener[1]));
			}
			else
			{
				Click(Hud.transform.Find(opener[1]));
			}
			CUIScreen screen = gm.UIManager.TopScreen();
			// Every screen has a child named Close, and closing it must leave the HUD on top.
			Click(screen.transform.Find("Close"));
			Assert.Same(Hud, gm.UIManager.TopScreen());
			return screen.Id;
		}).ToArray();
		// Ids in opening order: the tower's Info opens CardInfo, while the gate's Info opens
		// EntityInfo.
		Assert.Equal(new[] { "CardInfo", "EntityInfo", "CardCollection", "CardGacha", "Store", "QuestBoard", "TrainStation", "BattleLog", "Leaderboards", "OpponentList", "MapZones", "LanguageSelection", "Chat" }, closed);
	}
}
