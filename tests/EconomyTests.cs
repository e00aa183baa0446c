/*
 * Tests building upgrades and resource collection against the test game server. The server's clock
 * is the serverNow field, so a test can move server time on its own while frames move the
 * client's. The constructor resets engine and server, installs the clock, starts the game and runs
 * five frames. Only then does it start collecting log messages, so startup output stays out of the
 * log. Helpers read a resource from the client's manager or from the server's stored player data,
 * which lets tests confirm that both sides agree.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The town's economy from the player's save: upgrades begun, rushed, cancelled, bought and
/// completed, a job's figures, building removal and resource collection.
/// </summary>
public class EconomyTests
{
	readonly List<string> log = new List<string>();
	/// <summary>
	/// The clock delegate reads this field on every server call, so assigning a later value makes
	/// time pass for the server alone.
	/// </summary>
	DateTime serverNow = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	DCGameManager gm;

	public EconomyTests()
	{
		Engine.Reset();
		GameServer.Server.Reset();
		GameServer.Server.Instance.Clock = () => serverNow;
		gm = TestUtil.StartGame();
		Frames(5);
		Debug.MessageLogged += (type, text) => log.Add(text);
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.RunFrame();
	}

	int Amount(string resource)
	{
		return gm.Player.ResourceManager.GetResource(resource).GetAmount();
	}

	static int ServerAmount(string resource)
	{
		// The server keeps resources in a plain dictionary of boxed values, hence the cast and
		// Convert.ToInt32.
		return Convert.ToInt32(((Dictionary<string, object>)GameServer.Server.Instance.PlayerData["resources"])[resource]);
	}

	CGameEntity Entity(string id)
	{
		return gm.GameState.GetEntity(id);
	}

	CUICountdownWidget Countdown(string id)
	{
		// The true flag includes inactive children, so a hidden countdown is still found and its
		// activeSelf can be checked.
		return gm.ViewState.FindViewEntity(Entity(id)).RootGameObject.GetComponentInChildren<CUICountdownWidget>(true);
	}

	[Fact]
	public void BeginSpendsTheCostsFiresTheStartedEventsAndShowsTheCountdown()
	{
		CGameEntity mill = Entity("bldg_lumbermill_0");
		int entityStarted = 0, managerStarted = 0;
		mill.onUpgradeStarted += level => entityStarted++;
		gm.Player.BuildingUpgradeManager.onUpgradeStarted += entity => managerStarted++;

		gm.Player.BuildingUpgradeManager.BeginUpgrade(mill, false);
		// The wait indicator is up while the request is outstanding and down after the two frames
		// the server reply takes.
		Assert.True(gm.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").gameObject.activeSelf);
		Frames(2);
		Assert.False(gm.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").gameObject.activeSelf);
		// SOFT_1 is checked on the server and SOFT_3 on the client, covering both copies of the
		// spend.
		Assert.Equal(2000 - 150, ServerAmount("SOFT_1"));
		Assert.Equal(1000 - 50, Amount("SOFT_3"));
		Assert.True(gm.Player.BuildingUpgradeManager.GetUpgradeJob(mill.Id).UpgradeInProgress);
		Assert.Equal(new[] { 1, 1 }, new[] { entityStarted, managerStarted });
		Assert.True(Countdown(mill.Id).gameObject.activeSelf);
		// The lumber mill's next level lasts 1 s, so the label starts at 1s.
		Assert.Equal("1s", Countdown(mill.Id).timeLabel.text);
	}

	[Fact]
	public void RushPaysTheRestCancelRefundsHalfInstantLevelsUpAndEachIsRefusedWithoutTheGems()
	{
		CBuildingUpgradeManager upgrades = gm.Player.BuildingUpgradeManager;
		CGameEntity hall = Entity("bldg_townhall_0"), tower = Entity("bldg_tower_0"), gate = Entity("bldg_gate_0");

		// Rush a 60 s upgrade with 30 s left: half of 20 gems.
		upgrades.BeginUpgrade(hall, false);
		Frames(2);
		serverNow = serverNow.AddSeconds(30);
		upgrades.RushUpgrade(hall);
		Frames(2);
		Assert.Equal(2, hall.CurrentUpgradeLevel);
		Assert.Equal(100 - 10, Amount("HARD_1"));
		Assert.Single(gm.Player.PendingEventLogManager.GetAllEventsOfType<DCBuildingUpgradedNotification>());

		upgrades.BeginUpgrade(tower, false);
		Frames(2);
		Assert.Equal(500 - 50, Amount("SOFT_4"));
		upgrades.CancelUpgrade(tower);
		Frames(2);
		Assert.False(upgrades.GetUpgradeJob(tower.Id).UpgradeInProgress);
		// Cancelling returns half of the 50 SOFT_4 paid: 450 + 25.
		Assert.Equal(500 - 50 + 25, Amount("SOFT_4"));
		Assert.False(Countdown(tower.Id).gameObject.activeSelf);

		upgrades.InstantUpgrade(gate);
		Frames(2);
		Assert.Equal(2, gate.CurrentUpgradeLevel);
		// The gate's instant upgrade costs 35 gems: 90 - 35 leaves 55.
		Assert.Equal(100 - 10 - 35, Amount("HARD_1"));

		// 55 gems left: the tower's instant price is 40, then nothing is left for another.
		upgrades.InstantUpgrade(tower);
		Frames(2);
		upgrades.BeginUpgrade(gate, false);
		Frames(2);
		// This rush and the town hall's instant upgrade below are both refused for want of gems,
		// leaving 15. The two NOT_ENOUGH_HARD_1 lines in the log show the refusals, and every
		// level stays 2.
		upgrades.RushUpgrade(gate);
		upgrades.InstantUpgrade(hall);
		Frames(3);
		Assert.Equal(new[] { 2, 2, 2 }, new[] { hall.CurrentUpgradeLevel, tower.CurrentUpgradeLevel, gate.CurrentUpgradeLevel });
		Assert.Equal(15, Amount("HARD_1"));
		Assert.Equal(2, log.FindAll(line => line.Contains("\"error_code\":" + (int)DCMPErrorCode.NOT_ENOUGH_HARD_1)).Count);
	}

	[Fact]
	public void CompletionAsksAgainWhileTheServerRunsThenRaisesTheLevelAndRebuildsTheView()
	{
		CGameEntity mill = Entity("bldg_lumbermill_0");
		CViewEntity view = gm.ViewState.FindViewEntity(mill);
		gm.Player.BuildingUpgradeManager.BeginUpgrade(mill, false);
		// 45 frames is 1.5 s on the client, past the mill's 1 s, so the client asks for
		// completion. The server's clock has not moved, so it answers that the job is still
		// running and the level stays 2.
		Frames(45);
		Assert.Contains(log, line => line.StartsWith("Returned job wasn't upgraded (still running)"));
		Assert.Equal(2, mill.CurrentUpgradeLevel);

		// Two more server seconds end the job. The next request raises the level, and a new view
		// entity replaces the old one.
		serverNow = serverNow.AddSeconds(2);
		Frames(5);
		Assert.Equal(3, mill.CurrentUpgradeLevel);
		Assert.NotSame(view, gm.ViewState.FindViewEntity(mill));
		Assert.Contains(log, line => line == "DCUIMultipurposeToast: Building Upgrade Is Done! Lumber Mill Level 3");
	}

	[Fact]
	public void AJobGivesItsNextLevelsFigures()
	{
		CBuildingUpgradeJob job = gm.Player.BuildingUpgradeManager.GetUpgradeJob("bldg_lumbermill_0");
		Assert.Equal(150, job.UpgradeCosts.GetAmount("SOFT_1"));
		Assert.Equal(15, job.UpgradeRewards.GetAmount("XP"));
		Assert.Equal(new[] { 1, 12, 10 }, new[] { job.UpgradeDuration, job.InstantCost, job.RemainingRushCost });
		ResourceGob have = new ResourceGob();
		have.AddAmount("SOFT_1", 75);
		have.AddAmount("SOFT_3", 50);
		// Holding 75 of the 150 SOFT_1 and the 50 SOFT_3 needed, the skip costs 3 gems.
		Assert.Equal(3, job.GetResourceSkipCost(have));

		// 45 of the town hall's 60 s pass on the client's clock.
		gm.Player.BuildingUpgradeManager.BeginUpgrade(Entity("bldg_townhall_0"), false);
		// Two frames cover the server reply, then 45 s pass at 30 frames per second. With 15 of 60
		// s left, the rush cost is a quarter of 20, or 5, in line with the 10 charged at half time
		// in the rush test.
		Frames(2 + 45 * 30);
		job = gm.Player.BuildingUpgradeManager.GetUpgradeJob("bldg_townhall_0");
		Assert.Equal(5, job.RemainingRushCost);
	}

	[Fact]
	public void RemovingABuildingTakesItFromTheTownAndTheServersLayout()
	{
		Entity("bldg_tower_0").LookupDecorator<CRemoveDecorator>().RemoveImmediately();
		// In the town the removal is checked after a frame. In the editor below, the entity is
		// gone at once.
		Frames(1);
		Assert.Null(Entity("bldg_tower_0"));
		Assert.Null(gm.ViewState.FindViewEntity(Entity("bldg_tower_0")));
		List<object> layout = (List<object>)((Dictionary<string, object>)GameServer.Server.Instance.PlayerData["map_layout"])["buildings"];
		Assert.DoesNotContain(layout, b => (string)((Dictionary<string, object>)b)["entity_name"] == "bldg_tower");
		Assert.True(gm.GameState.Grid.TryGetTile(15, 6).IsEmpty);
		// Re-entering town mode does not bring the tower back, so the removal holds across a mode
		// change.
		gm.GameModeManager.ChangeGameMode(DCModeType.Town, null);
		Assert.Null(Entity("bldg_tower_0"));

		gm.GameModeManager.ChangeGameMode(DCModeType.Editor, null);
		CGameEntity mill = Entity("bldg_lumbermill_0");
		mill.LookupDecorator<CRemoveDecorator>().RemoveImmediately();
		Assert.Null(Entity("bldg_lumbermill_0"));
		Assert.True(gm.GameState.Grid.TryGetTile(4, 12).IsEmpty);
		Assert.Equal(6, ((List<object>)((Dictionary<string, object>)GameServer.Server.Instance.PlayerData["map_layout"])["buildings"]).Count);
	}

	[Fact]
	public void TappingAReadyBuildingCollectsItsResourcesOnce()
	{
		CResourceCollectionViewDecorator collection = gm.ViewState.FindViewEntity(Entity("bldg_lumbermill_0")).LookupDecorator<CResourceCollectionViewDecorator>();
		List<string> drops = new List<string>();
		gm.Simulation.DropManager.onResourceDrop += (resource, amount) => drops.Add(resource + " " + amount);
		int collected = 0;
		collection.onResourceCollected += () => collected++;
		Assert.True(collection.iconObject.activeSelf);

		// Too full: the storage holds no more.
		gm.Player.ResourceManager.UpdateResourcesFromDict(new Dictionary<string, object> { { "SOFT_2", 5000 } });
		// The tap point lies on the lumber mill. With 5000 SOFT_2 stored, the tap drops nothing.
		TestUtil.Tap(gm, new Vector3(5f, 0f, 13f));
		Assert.Empty(drops);
		// Lowering the stored amount to 2000 leaves room, so the next tap on the same point
		// collects.
		gm.Player.ResourceManager.UpdateResourcesFromDict(new Dictionary<string, object> { { "SOFT_2", 2000 } });

		TestUtil.Tap(gm, new Vector3(5f, 0f, 13f));
		// One drop of 120 SOFT_2 fires the collected event once. The client amount only reaches
		// 2120 after two frames.
		Assert.Equal(new[] { "SOFT_2 120" }, drops);
		Assert.Equal(1, collected);
		Assert.Equal(8, gm.UIManager.GetScreen<DCUITownHUD>(DCUIScreen.TownHUD).resourcesDisplay.GetComponentsInChildren<DCUIResourceGatherItem>().Length);
		Frames(2);
		Assert.Equal(2120, Amount("SOFT_2"));
		Assert.False(collection.iconObject.activeSelf);

		// Not ready: a tap does nothing.
		TestUtil.Tap(gm, new Vector3(5f, 0f, 13f));
		Assert.Single(drops);
	}
}
