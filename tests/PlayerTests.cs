/*
 * Tests for the player and its managers, run against the in-process GameServer and the Engine
 * frame loop. The constructor resets both before each test, so any server state a test sets up
 * before StartGame is what the login then loads. StartGame passes the shared log list to
 * TestUtil.StartGame, and later assertions search that list for the lines written during startup.
 * Jobs and Job build the dictionary shape that CBuildingUpgradeManager.LoadFromDict reads, which
 * lets a test set a building's level directly.
 */
using System;
using System.Collections.Generic;
using FixedMath;
using UnityEngine;
using Xunit;

/// <summary>
/// The player: login and the player's data at start, the card blueprints, card unlocking by the
/// digsite level, a building upgrade against the server stand-in and the collection jobs.
/// </summary>
public class PlayerTests
{
	/// <summary>
	/// Receives the lines written during StartGame; assertions look here for the login line and the
	/// blueprint post-processing line.
	/// </summary>
	readonly List<string> log = new List<string>();

	public PlayerTests()
	{
		// xUnit creates a new instance for each test, so these resets run before every test.
		Engine.Reset();
		GameServer.Server.Reset();
	}

	DCGameManager StartGame()
	{
		return TestUtil.StartGame(log);
	}

	static Dictionary<string, object> Jobs(params Dictionary<string, object>[] jobs)
	{
		// Wraps each Job record in a list under "town_upgrade_data"; passing a single Job gives a
		// one-element list.
		return new Dictionary<string, object> { { "town_upgrade_data", new List<object>(jobs) } };
	}

	static Dictionary<string, object> Job(string entityId, int level)
	{
		// One upgrade record, which sets the entity's current level to the given number.
		return new Dictionary<string, object> { { "entity_id", entityId }, { "current_upgrade_level", level } };
	}

	[Fact]
	public void StartLogsInAndLoadsThePlayerFromTheServersSave()
	{
		// The server begins this upgrade before login, so the save the client loads already has it
		// running; this is why SOFT_1 below is 2000 less the 150 the upgrade costs.
		GameServer.Server.Instance.BeginUpgradeBuilding("bldg_lumbermill_0", false);
		DCPlayer player = StartGame().Player;

		Assert.Contains("DCGameManager: logged in as player_1", log);
		Assert.Equal("Ranger", player.Nickname);
		Assert.Equal(2000 - 150, player.ResourceManager.GetResource("SOFT_1").GetAmount());
		Assert.Equal(120, player.XP);
		Assert.Equal(2, player.Level);
		Assert.IsType<DCHeroCardIdentity>(player.Inventory.GetId("hero_raptor"));
		// The gate card is looked up by the player's GateCardID, and the first of its spawn infos
		// names the building it places.
		Assert.Equal("bldg_gate", player.Inventory.GetId<DCGateCardIdentity>(player.GateCardID).GetSpawnInfos()[0].name);
		// ConvertAll keeps the list's order, so the opponents must arrive in exactly this order.
		Assert.Equal(new[] { "Marauder", "Raiders' Camp" }, player.OpponentManager.OpponentList.ConvertAll(o => o.PlayerDisplayName));
		Assert.IsType<CNormalResourceTributeCollectionJob>(player.ResourceCollectionManager.GetCollectionJob("bldg_lumbermill_0"));
		Assert.Equal(new FixVector3(5f, 0f, 13f), DCGameManager.Instance.GameState.GetEntity("bldg_lumbermill_0").Position);
		// The running upgrade's completion is queried.
		Assert.True(player.BuildingUpgradeManager.GetUpgradeJob("bldg_lumbermill_0").UpgradeInProgress);
		// Assert.Single fails on zero events or on several, so login must queue the query exactly
		// once.
		Assert.Single(player.PendingEventLogManager.GetAllEventsOfType<DCBuildingUpgradedQuery>());
	}

	[Fact]
	public void NicknameFiresItsEventAndXPAndLevelsReadTheResources()
	{
		// A bare DCPlayer, not created through StartGame, starts at level 1.
		DCPlayer player = new DCPlayer();
		Assert.Equal(1, player.Level);
		string named = null;
		player.onNameChanged += name => named = name;
		player.Nickname = "Scout";
		Assert.Equal("Scout", named);

		// XP, Level and LastAcknowledgedLevel are read from these three resources and not set on
		// the player directly.
		player.ResourceManager.UpdateResourcesFromDict(new Dictionary<string, object> { { "XP", 350 }, { "PlayerLevel", 3 }, { "LastPlayerLevel", 2 } });
		Assert.Equal(350, player.XP);
		Assert.Equal(3, player.Level);
		Assert.Equal(2, player.LastAcknowledgedLevel);
	}

	[Fact]
	public void CollectionJobIsMadeByItsHandlerAndSharesTheRateAmongItsClaims()
	{
		// Creates the manager on its own, with no game started.
		CResourceCollectionManager manager = new CResourceCollectionManager();
		// Three records: two use the "normal_tribute" handler and one uses a handler name that has
		// no match.
		manager.LoadFromDict(new Dictionary<string, object> { { "resource_collection_jobs", new List<object>
		{
			new Dictionary<string, object> { { "handler", "normal_tribute" }, { "entity_id", "a" }, { "resource_name", "SOFT_2" }, { "production_rate", 10.0 }, { "claims", 4 }, { "last_collection_time", 0L }, { "capacity", 100 }, { "storage_limit", 100 } },
			new Dictionary<string, object> { { "handler", "normal_tribute" }, { "entity_id", "b" }, { "resource_name", "SOFT_1" }, { "production_rate", 3.0 }, { "claims", 0 }, { "last_collection_time", 0L }, { "capacity", 100 }, { "storage_limit", 100 } },
			new Dictionary<string, object> { { "handler", "unknown" }, { "entity_id", "c" }, { "resource_name", "SOFT_1" } },
		} } });

		// Record a has a production_rate of 10 shared among 4 claims, so the node produces 10 / 4
		// = 2.5 per second.
		CNormalResourceTributeCollectionJob job = Assert.IsType<CNormalResourceTributeCollectionJob>(manager.GetCollectionJob("a"));
		Assert.Equal("SOFT_2", job.ResourceName);
		Assert.Equal((Fix64)2.5f, job.NodeProductionRatePerSecond);
		// Record b has 0 claims, and its rate of 3 is left undivided.
		Assert.Equal((Fix64)3, ((CResourceTributeCollectionJob)manager.GetCollectionJob("b")).NodeProductionRatePerSecond);
		// The record with an unknown handler produces no job, so looking it up returns null.
		Assert.Null(manager.GetCollectionJob("c"));
	}

	[Fact]
	public void StartLoadsTheCardsAndPostProcessesOnceAfterBothBlueprintManagers()
	{
		CBlueprintManager bm = StartGame().BlueprintManager;
		// Post-processing must happen exactly once, after both data managers have loaded, and not
		// once per manager.
		List<string> postProcessed = log.FindAll(line => line.StartsWith("Blueprints post-processed"));
		Assert.Single(postProcessed);
		Assert.EndsWith("from 2 data managers", postProcessed[0]);
		// GetDatum reads typed values from the same blueprint: a string, an int, a double and,
		// below, an enum.
		Assert.Equal("Card", bm.GetBlueprint("train_car_basic").GetDatum<string>("Type"));
		Assert.Equal(2, bm.GetBlueprint("train_car_basic").GetDatum<int>("Card Slots"));
		Assert.Equal(2.5, bm.GetBlueprint("train_car_basic").GetDatum<double>("Speed"));
		Assert.Equal("bldg_gate", bm.GetBlueprint("gate_basic").GetDatum<string>("Building Name"));
		Assert.Equal(DCAirdropCardIdentity.SpawnType.Gadget, bm.GetBlueprint("gadget_boulder").GetDatum<DCAirdropCardIdentity.SpawnType>("Spawn Type"));
	}

	[Fact]
	public void CardsUnlockWithTheDigsiteLevel()
	{
		CBuildingUpgradeManager upgrades = StartGame().Player.BuildingUpgradeManager;
		// Card identities at level 1, built directly without going through the inventory.
		DCCardIdentity tower = new DCCardIdentity("bldg_tower", 1, null);
		DCCardIdentity boulder = new DCCardIdentity("gadget_boulder", 1, null);

		// Loading a job sets the digsite to level 1; at that level the tower is unlocked and the
		// boulder is not.
		upgrades.LoadFromDict(Jobs(Job("bldg_digsite_0", 1)));
		Assert.True(DCCardBlueprintData.IsUnlocked(tower));
		Assert.False(DCCardBlueprintData.IsUnlocked(boulder));

		// Reloading with the digsite at level 2 unlocks the boulder.
		upgrades.LoadFromDict(Jobs(Job("bldg_digsite_0", 2)));
		Assert.True(DCCardBlueprintData.IsUnlocked(boulder));
	}

	[Fact]
	public void UpgradeRunsFromBeginToTheLevelAndTheToast()
	{
		DCGameManager gm = StartGame();
		DateTime serverNow = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// Clock is a function, so each call reads serverNow as it is then; moving serverNow later
		// moves the server's time.
		GameServer.Server.Instance.Clock = () => serverNow;
		CBuildingUpgradeManager upgrades = gm.Player.BuildingUpgradeManager;
		CGameEntity mill = gm.GameState.GetEntity("bldg_lumbermill_0");
		// The mill starts at level 2, as in the saved game.
		Assert.Equal(2, mill.CurrentUpgradeLevel);

		// BeginUpgrade returns true when the upgrade is accepted; the two frames let the server's
		// reply arrive.
		Assert.True(upgrades.BeginUpgrade(mill, false));
		Engine.RunFrame();
		Engine.RunFrame();
		Assert.True(upgrades.GetUpgradeJob("bldg_lumbermill_0").UpgradeInProgress);
		// The 150 SOFT_1 the upgrade costs has been deducted from the 2000 start.
		Assert.Equal(2000 - 150, gm.Player.ResourceManager.GetResource("SOFT_1").GetAmount());
		Assert.Single(gm.Player.PendingEventLogManager.GetAllEventsOfType<DCBuildingUpgradedQuery>());

		// The upgrade to level 3 takes one second of the server's clock; the client's follows the
		// game's time from the last reply.
		serverNow = serverNow.AddSeconds(2);
		// Polls for up to 90 frames, stopping as soon as a toast with this body text exists.
		DCUIMultipurposeToast toast = null;
		for (int i = 0; i < 90 && toast == null; i++)
		{
			Engine.RunFrame();
			toast = System.Array.Find(UnityEngine.Object.FindObjectsOfType<DCUIMultipurposeToast>(), t => t.bodyLabel.text == "Lumber Mill Level 3");
		}
		Assert.Equal(3, mill.CurrentUpgradeLevel);
		Assert.False(upgrades.GetUpgradeJob("bldg_lumbermill_0").UpgradeInProgress);
		Assert.NotNull(toast);
		// The toast is parented under the town HUD's transform.
		Assert.Same(gm.UIManager.GetScreen<DCUITownHUD>(DCUIScreen.TownHUD).transform, toast.transform.parent);
		// Once the toast is up, no DCBuildingUpgradedNotification remains pending.
		Assert.Empty(gm.Player.PendingEventLogManager.GetAllEventsOfType<DCBuildingUpgradedNotification>());
	}
}
