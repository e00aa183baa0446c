using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The game server stand-in's upgrade rules that the upgrade flow rests on, through the game's
/// Multiplayer calls (the seed has 2000 SOFT_1 and SOFT_2 and the town hall at level 1; its level 2
/// costs 200 SOFT_1 and 100 SOFT_2 and takes 60 s).
/// </summary>
public class ServerTests
{
	const string TownHall = "bldg_townhall_0";
	DateTime now = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	Multiplayer.Session session = new Multiplayer.Session();
	bool success;
	Dictionary<string, object> reply;

	public ServerTests()
	{
		Engine.Reset();
		GameServer.Server.Reset();
		GameServer.Server.Instance.Clock = () => now;
	}

	void Reply(bool ok, Dictionary<string, object> data)
	{
		success = ok;
		reply = data;
	}

	/// <summary>
	/// The reply comes on a later frame, as over the network.
	/// </summary>
	void Answer()
	{
		reply = null;
		Engine.RunFrame();
		Assert.NotNull(reply);
	}

	int Amount(string resource)
	{
		return TFUtils.LoadInt(TFUtils.LoadDict(reply, "updated_resources"), resource);
	}

	Dictionary<string, object> Job
	{
		get { return TFUtils.LoadDict(reply, "building_upgrade_job"); }
	}

	[Fact]
	public void BeginPaysTheCostsAndStartsTheUpgrade()
	{
		Multiplayer.Multiplayer.BeginUpgradeBuilding_V2(session, TownHall, false, Reply);
		Assert.Null(reply);
		Answer();

		Assert.True(success);
		Assert.Equal(1800, Amount("SOFT_1"));
		Assert.Equal(1900, Amount("SOFT_2"));
		Assert.True(TFUtils.LoadBool(Job, "upgrade_in_progress", false));
		Assert.Equal(TFUtils.EpochTime(now), TFUtils.LoadLong(Job, "upgrade_start_time"));
	}

	[Fact]
	public void BeginRefusesWhenShortAndTakesNothing()
	{
		Multiplayer.Multiplayer.AddResource(session, "SOFT_1", -1900, Reply);
		Multiplayer.Multiplayer.BeginUpgradeBuilding_V2(session, TownHall, false, Reply);
		Answer();

		Assert.False(success);
		Assert.Equal((int)DCMPErrorCode.NOT_ENOUGH_SOFT_1, TFUtils.LoadInt(reply, "error_code"));
		Multiplayer.Multiplayer.QueryUpgradeBuilding(session, TownHall, Reply);
		Answer();
		Assert.Equal(100, Amount("SOFT_1"));
		Assert.Equal(2000, Amount("SOFT_2"));
		Assert.False(TFUtils.LoadBool(Job, "upgrade_in_progress", false));
	}

	[Fact]
	public void CancelRefundsHalfTheCosts()
	{
		Multiplayer.Multiplayer.BeginUpgradeBuilding_V2(session, TownHall, false, Reply);
		Multiplayer.Multiplayer.CancelUpgradeBuilding(session, TownHall, Reply);
		Answer();

		Assert.True(success);
		Assert.Equal(1900, Amount("SOFT_1"));
		Assert.Equal(1950, Amount("SOFT_2"));
		Assert.False(TFUtils.LoadBool(Job, "upgrade_in_progress", false));
		Assert.Equal(1, TFUtils.LoadInt(Job, "current_upgrade_level"));
	}

	[Fact]
	public void QueryFinishesTheUpgradeOnlyOnceItsTimeHasPassed()
	{
		Multiplayer.Multiplayer.BeginUpgradeBuilding_V2(session, TownHall, false, Reply);
		now = now.AddSeconds(59);
		Multiplayer.Multiplayer.QueryUpgradeBuilding(session, TownHall, Reply);
		Answer();
		Assert.True(TFUtils.LoadBool(Job, "upgrade_in_progress", false));
		Assert.Equal(1, TFUtils.LoadInt(Job, "current_upgrade_level"));

		now = now.AddSeconds(1);
		Multiplayer.Multiplayer.QueryUpgradeBuilding(session, TownHall, Reply);
		Answer();
		Assert.False(TFUtils.LoadBool(Job, "upgrade_in_progress", false));
		Assert.Equal(2, TFUtils.LoadInt(Job, "current_upgrade_level"));
		Assert.Equal(20, Amount("XP"));
	}
}
