/*
 * Tests how the opponent manager loads the server's opponent list, and runs a battle against each
 * opponent kind through the reset game server. Entry builds the fields shared by every kind. The
 * first test adds kind-specific keys, feeds the list to a fresh DCOpponentManager, then saves
 * opponents to dictionaries and reloads them. The battle tests use opponents the started game
 * already holds. They check amounts through Amount, which reads the client's copy updated from
 * server replies, so a frame follows each server call.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The opponents: the list the server sends, and battles against each kind through the server.
/// </summary>
public class OpponentTests
{
	/// <summary>
	/// Debug messages captured once the first test attaches its handler, used to find the
	/// unknown-kind warning.
	/// </summary>
	readonly List<string> log = new List<string>();

	public OpponentTests()
	{
		Engine.Reset();
		GameServer.Server.Reset();
	}

	/// <summary>
	/// With a null type, OpponentType is left out, and such an entry loads as a server opponent.
	/// The display name follows the node, for example "Opponent n2".
	/// </summary>
	static Dictionary<string, object> Entry(string type, string nodeId)
	{
		Dictionary<string, object> entry = new Dictionary<string, object> { { "DisplayName", "Opponent " + nodeId }, { "OpponentLevel", 3 }, { "MedalAmount", 7 }, { "nodeId", nodeId } };
		if (type != null) entry["OpponentType"] = type;
		return entry;
	}

	/// <summary>The player's amount as the client last heard it from the server.</summary>
	static int Amount(string resource)
	{
		return DCGameManager.Instance.Player.ResourceManager.GetResource(resource).GetAmount();
	}

	[Fact]
	public void OpponentListLoadsEachKindSkipsUnknownAndKeepsItWithoutTheKey()
	{
		TestUtil.StartGame();
		Dictionary<string, object> pvp = Entry(null, "n1");
		pvp["UserID"] = "player_9";
		// An expiration time of 1000 is expected to make the opponent expired.
		pvp["ExpirationTime"] = 1000L;
		pvp["Soft1RewardAmount"] = 40;
		Dictionary<string, object> pve = Entry("pve", "n2");
		pve["map"] = "raiders_camp.json";
		DCOpponentManager manager = new DCOpponentManager();
		int changes = 0;
		manager.onOpponentListChanged += () => changes++;
		Debug.MessageLogged += (type, text) => log.Add(text);

		// The entry without a type becomes a server opponent. The "pve" entry becomes a local
		// opponent whose description comes from its map. The "pvz" entry is skipped with a
		// warning, so two opponents remain.
		manager.LoadFromDict(new Dictionary<string, object> { { "opponents", new List<object> { pvp, pve, Entry("pvz", "n3") } } });
		DCServerOpponentData server = Assert.IsType<DCServerOpponentData>(manager.OpponentList[0]);
		Assert.Equal("player_9", server.UserID);
		Assert.True(server.IsExpired);
		Assert.Equal(40, server.Rewards.GetAmount("SOFT_1"));
		DCLocalOpponentData local = Assert.IsType<DCLocalOpponentData>(manager.OpponentList[1]);
		Assert.Equal("Opponent n2", local.PlayerDisplayName);
		Assert.Equal("A camp of raiders by the river.", local.Description);
		Assert.Equal(2, manager.OpponentList.Count);
		Assert.Contains(log, line => line.StartsWith("WARNING!! Unexpected opponent definition"));
		Assert.Same(local, manager.FindOpponentByNodeID("n2"));

		// A dictionary without an opponents key leaves the list as it was and raises no change;
		// the count stays at the single earlier load.
		manager.TryLoadFromDict(new Dictionary<string, object>());
		Assert.Equal(2, manager.OpponentList.Count);
		Assert.Equal(1, changes);
		manager.LastSelectedOpponent = local;
		Assert.Same(local, manager.LastSelectedOpponent);

		// A server opponent saved comes back as it was.
		Dictionary<string, object> savedServer = new Dictionary<string, object>();
		server.SaveToDict(savedServer);
		// Loading the saved dictionary replaces the whole list with the one reloaded opponent.
		manager.LoadFromDict(new Dictionary<string, object> { { "opponents", new List<object> { savedServer } } });
		DCServerOpponentData reloaded = Assert.IsType<DCServerOpponentData>(Assert.Single(manager.OpponentList));
		Assert.Equal(new object[] { "player_9", server.ExpirationTime, "Opponent n1", 40 }, new object[] { reloaded.UserID, reloaded.ExpirationTime, reloaded.PlayerDisplayName, reloaded.Rewards.GetAmount("SOFT_1") });

		DCMapLayoutDictionaryOpponentData layout = new DCMapLayoutDictionaryOpponentData("Sparring", new Dictionary<string, object> { { "environment", "Outpost" } });
		Dictionary<string, object> saved = new Dictionary<string, object>();
		layout.SaveToDict(saved);
		// A reward added to the saved dictionary as Soft2RewardAmount loads as SOFT_2. With no
		// SOFT_1 key, TryGetAmount fails for it.
		saved["Soft2RewardAmount"] = 9;
		DCMapLayoutDictionaryOpponentData loaded = new DCMapLayoutDictionaryOpponentData();
		loaded.LoadFromDict(saved);
		Assert.Equal("Sparring", loaded.PlayerDisplayName);
		Assert.Equal("Outpost", loaded.Environment);
		Assert.Equal(9, loaded.Rewards.GetAmount("SOFT_2"));
		Assert.False(loaded.Rewards.TryGetAmount("SOFT_1", out int none));
	}

	[Fact]
	public void EachOpponentKindBattlesThroughTheServer()
	{
		DCPlayer player = TestUtil.StartGame().Player;
		DCOpponentData pvp = player.OpponentManager.OpponentList[0], pve = player.OpponentManager.OpponentList[1];
		DCOpponentData inMemory = new DCMapLayoutDictionaryOpponentData("Sparring", new Dictionary<string, object> { { "environment", "Outpost" } });
		List<Dictionary<string, object>> replies = new List<Dictionary<string, object>>();
		foreach (DCOpponentData opponent in new[] { pvp, pve, inMemory })
		{
			// Both delegates append to one list, so replies 0 to 5 are the start and end replies
			// of pvp, pve and then inMemory.
			opponent.onStartBattleCompletedDelegate = (success, data) => { Assert.True(success); replies.Add(data); };
			opponent.onEndBattleCompletedDelegate = (success, data) => { Assert.True(success); replies.Add(data); };
		}

		// Level 2 stakes 20 SOFT_1; winning pays the opponent's rewards and medals.
		pvp.StartBattle(false, false, false);
		Engine.RunFrame();
		// The starting 2000 SOFT_1 minus the 20 stake.
		Assert.Equal(2000 - 20, Amount("SOFT_1"));
		Assert.Equal("Outpost", pvp.Environment);
		pvp.EndBattle(new Dictionary<string, object> { { "victory", true } });
		Engine.RunFrame();
		Assert.Equal(300, TFUtils.LoadInt(TFUtils.LoadDict(replies[1], "rewards"), "SOFT_1"));
		Assert.Equal(12, TFUtils.LoadInt(TFUtils.LoadDict(replies[1], "updated_resources"), "Medal"));

		pve.StartBattle(false, false, false);
		Engine.RunFrame();
		// The pve start also stakes 20, so 2000 - 20 - 20 + 300 from the pvp win.
		Assert.Equal(2000 - 40 + 300, Amount("SOFT_1"));
		Assert.Equal("Outpost", pve.Environment);
		pve.EndBattle(new Dictionary<string, object> { { "victory", "1" } });
		Engine.RunFrame();
		// A "1" victory value counts as a win. The pve reward of 100 takes the total to 2000 - 40
		// + 400.
		Assert.Equal(2000 - 40 + 400, TFUtils.LoadInt(TFUtils.LoadDict(replies[3], "updated_resources"), "SOFT_1"));

		// The in-memory layout starts at once, and its end wins nothing.
		inMemory.StartBattle(false, false, false);
		// Its start delegate is called at once, with no frame run, and with null data.
		Assert.Null(replies[4]);
		inMemory.EndBattle(new Dictionary<string, object> { { "victory", true } });
		Engine.RunFrame();
		// Six replies in all: two per opponent.
		Assert.Empty((Dictionary<string, object>)replies[5]["rewards"]);
		Assert.Equal(6, replies.Count);
	}

	[Fact]
	public void BattleStartWithoutTheStakeIsRefusedUnlessPartlyPaidInHardCurrency()
	{
		DCPlayer player = TestUtil.StartGame().Player;
		// Adding 15 - 2000 leaves 15 SOFT_1, below the 20 stake, so the first start is refused
		// with NOT_ENOUGH_SOFT_1 and gives no map layout.
		GameServer.Server.Instance.AddResource("SOFT_1", 15 - 2000);
		DCOpponentData pvp = player.OpponentManager.OpponentList[0];
		bool? started = null;
		Dictionary<string, object> reply = null;
		pvp.onStartBattleCompletedDelegate = (success, data) => { started = success; reply = data; };

		pvp.StartBattle(false, false, false);
		Engine.RunFrame();
		Assert.False(started);
		Assert.Equal((int)DCMPErrorCode.NOT_ENOUGH_SOFT_1, TFUtils.LoadInt(reply, "error_code"));
		Assert.Null(pvp.RetrieveMapLayout());

		// With the second flag set, the 15 SOFT_1 is spent and 1 HARD_1 covers the missing 5,
		// leaving 0 and 99.
		pvp.StartBattle(false, true, false);
		Engine.RunFrame();
		Assert.True(started);
		Assert.Equal(0, Amount("SOFT_1"));
		Assert.Equal(100 - 1, Amount("HARD_1"));
	}
}
