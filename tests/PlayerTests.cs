using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 4 (cards): the card blueprints at start, card unlocking by the digsite level and a
/// building upgrade against the server stand-in.
/// </summary>
public class PlayerTests
{
	readonly List<string> log = new List<string>();

	public PlayerTests()
	{
		Engine.Reset();
		GameServer.Server.Reset();
	}

	DCGameManager StartGame()
	{
		return TestUtil.StartGame(log);
	}

	static Dictionary<string, object> Jobs(params Dictionary<string, object>[] jobs)
	{
		return new Dictionary<string, object> { { "town_upgrade_data", new List<object>(jobs) } };
	}

	static Dictionary<string, object> Job(string entityId, int level)
	{
		return new Dictionary<string, object> { { "entity_id", entityId }, { "current_upgrade_level", level } };
	}

	[Fact]
	public void StartLoadsTheCardsAndPostProcessesOnceAfterBothBlueprintManagers()
	{
		CBlueprintManager bm = StartGame().BlueprintManager;
		List<string> postProcessed = log.FindAll(line => line.StartsWith("Blueprints post-processed"));
		Assert.Single(postProcessed);
		Assert.EndsWith("from 2 data managers", postProcessed[0]);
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
		DCCardIdentity tower = new DCCardIdentity("bldg_tower", 1, null);
		DCCardIdentity boulder = new DCCardIdentity("gadget_boulder", 1, null);

		upgrades.LoadFromDict(Jobs(Job("bldg_digsite_0", 1)));
		Assert.True(DCCardBlueprintData.IsUnlocked(tower));
		Assert.False(DCCardBlueprintData.IsUnlocked(boulder));

		upgrades.LoadFromDict(Jobs(Job("bldg_digsite_0", 2)));
		Assert.True(DCCardBlueprintData.IsUnlocked(boulder));
	}

	[Fact]
	public void UpgradeRunsFromBeginToTheLevelAndTheToast()
	{
		DCGameManager gm = StartGame();
		DateTime serverNow = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		GameServer.Server.Instance.Clock = () => serverNow;
		CBuildingUpgradeManager upgrades = gm.Player.BuildingUpgradeManager;
		upgrades.LoadFromDict(GameServer.Server.Instance.PlayerData);
		CGameEntity mill = gm.GameState.GetEntity("bldg_lumbermill_0");
		Assert.Equal(2, mill.CurrentUpgradeLevel);

		Assert.True(upgrades.BeginUpgrade(mill, false));
		Engine.RunFrame();
		Engine.RunFrame();
		Assert.True(upgrades.GetUpgradeJob("bldg_lumbermill_0").UpgradeInProgress);
		Assert.Equal(2000 - 150, gm.Player.ResourceManager.GetResource("SOFT_1").GetAmount());
		Assert.Single(gm.Player.PendingEventLogManager.GetAllEventsOfType<DCBuildingUpgradedQuery>());

		// The upgrade to level 3 takes one second of the server's clock; the client's follows the
		// game's time from the last reply.
		serverNow = serverNow.AddSeconds(2);
		for (int i = 0; i < 90 && UnityEngine.Object.FindObjectOfType<DCUIMultipurposeToast>() == null; i++)
		{
			Engine.RunFrame();
		}
		Assert.Equal(3, mill.CurrentUpgradeLevel);
		Assert.False(upgrades.GetUpgradeJob("bldg_lumbermill_0").UpgradeInProgress);
		DCUIMultipurposeToast toast = UnityEngine.Object.FindObjectOfType<DCUIMultipurposeToast>();
		Assert.NotNull(toast);
		Assert.Equal("Lumber Mill Level 3", toast.bodyLabel.text);
		Assert.Same(gm.UIManager.GetScreen<DCUITownHUD>(DCUIScreen.TownHUD).transform, toast.transform.parent);
		Assert.Empty(gm.Player.PendingEventLogManager.GetAllEventsOfType<DCBuildingUpgradedNotification>());
	}
}
