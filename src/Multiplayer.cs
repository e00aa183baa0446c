using System;
using System.Collections.Generic;
using UnityEngine;

namespace Multiplayer
{
	/// <summary>
	/// The player's session with the game server, passed with every request. The server keeps one
	/// player's save, so the session carries nothing more yet.
	/// </summary>
	public class Session
	{
	}

	/// <summary>
	/// The game server's calls. Each hands its request to the server and calls back with the
	/// reply on a later frame, as a reply over the network would come: whether the call succeeded
	/// and the reply's data ("updated_resources", "building_upgrade_job"; on failure "error" and
	/// "error_code"). Each reply's "server_time" sets the client's <see cref="TFUtils.ServerTime"/>.
	/// </summary>
	public static class Multiplayer
	{
		/// <summary>
		/// Pays the next level's costs (the missing part in hard currency when
		/// allowPartialResources) and starts the building's upgrade.
		/// </summary>
		public static void BeginUpgradeBuilding_V2(Session session, string entityId, bool allowPartialResources, MessageCallback callback)
		{
			Send(callback, GameServer.Server.Instance.BeginUpgradeBuilding(entityId, allowPartialResources));
		}

		/// <summary>
		/// Finishes a running upgrade for the hard currency its remaining time costs.
		/// </summary>
		public static void RushUpgradeBuilding(Session session, string entityId, MessageCallback callback)
		{
			Send(callback, GameServer.Server.Instance.RushUpgradeBuilding(entityId));
		}

		/// <summary>
		/// Stops a running upgrade; half its costs come back.
		/// </summary>
		public static void CancelUpgradeBuilding(Session session, string entityId, MessageCallback callback)
		{
			Send(callback, GameServer.Server.Instance.CancelUpgradeBuilding(entityId));
		}

		/// <summary>
		/// Upgrades a building at once for its instant price in hard currency.
		/// </summary>
		public static void InstantUpgradeBuilding(Session session, string entityId, MessageCallback callback)
		{
			Send(callback, GameServer.Server.Instance.InstantUpgradeBuilding(entityId));
		}

		/// <summary>
		/// The building's upgrade job; the server finishes it first when its time has passed.
		/// </summary>
		public static void QueryUpgradeBuilding(Session session, string entityId, MessageCallback callback)
		{
			Send(callback, GameServer.Server.Instance.QueryUpgradeBuilding(entityId));
		}

		/// <summary>
		/// Adds amount of the resource to the player's.
		/// </summary>
		public static void AddResource(Session session, string resource, int amount, MessageCallback callback)
		{
			Send(callback, GameServer.Server.Instance.AddResource(resource, amount));
		}

		/// <summary>
		/// Logs the player in: the reply holds the player's id ("user_id") and data ("player").
		/// </summary>
		public static void Login(Session session, MessageCallback callback)
		{
			Send(callback, GameServer.Server.Instance.Login());
		}

		/// <summary>
		/// Starts (or scouts) a battle against another player's outpost: the reply holds the stake
		/// paid ("updated_resources") and the outpost ("outpost_layout").
		/// </summary>
		public static void StartPVPBattle_V2(Session session, string userId, bool isScouting, bool allowPartialResources, MessageCallback callback, bool isLeaderboard)
		{
			Send(callback, GameServer.Server.Instance.StartPVPBattle(userId, isScouting, allowPartialResources));
		}

		/// <summary>
		/// Starts (or scouts) a battle against a local map, paying its stake.
		/// </summary>
		public static void StartPVEBattle_V2(Session session, bool isScouting, bool allowPartialResources, MessageCallback callback)
		{
			Send(callback, GameServer.Server.Instance.StartPVEBattle(isScouting, allowPartialResources));
		}

		/// <summary>
		/// Ends the battle started; a victory wins the opponent's rewards ("rewards",
		/// "updated_resources").
		/// </summary>
		public static void EndBattle(Session session, Dictionary<string, object> battleData, MessageCallback callback)
		{
			Send(callback, GameServer.Server.Instance.EndBattle(battleData));
		}

		/// <summary>
		/// Gives the rewards of the levels reached since they were last collected.
		/// </summary>
		public static void CollectPlayerLevelUpRewards(Session session, MessageCallback callback)
		{
			Send(callback, GameServer.Server.Instance.CollectPlayerLevelUpRewards());
		}

		/// <summary>
		/// Records whether the player was told what shovels are for.
		/// </summary>
		public static void ShovelExplainedChange(Session session, bool explained, MessageCallback callback)
		{
			Send(callback, GameServer.Server.Instance.ShovelExplainedChange(explained));
		}

		/// <summary>
		/// Collects what the building has produced ("updated_resources", "resource_collection_job",
		/// "collected"); without credit the job only starts again.
		/// </summary>
		public static void CollectResource(Session session, string entityId, bool credit, MessageCallback callback)
		{
			Send(callback, GameServer.Server.Instance.CollectResource(entityId, credit));
		}

		/// <summary>
		/// Removes the building (told by its root tile) from the player's town, or from the outpost
		/// while the player is there, and once the server has, from the layout the player's client
		/// builds it from.
		/// </summary>
		public static void RemoveBuilding(Session session, string entityId, MessageCallback callback)
		{
			bool fromOutpost = DCGameManager.Instance.InOutpostMode;
			DCGridTile tile = DCGameManager.Instance.GameState.GetEntity(entityId).LookupDecorator<DCBuildingDecorator>().RootTile;
			GameServer.Reply reply = GameServer.Server.Instance.RemoveBuilding(entityId, (int)tile.Column, (int)tile.Row, fromOutpost);
			if (reply.Success)
			{
				DCGameManager.Instance.Player.RemoveFromLayout((int)tile.Column, (int)tile.Row, fromOutpost);
			}
			Send(callback, reply);
		}

		/// <summary>
		/// Opens a pack of the gacha offer (free when a daily reward opens it): "card_list" (each
		/// "card_name" and "count"), "updated_resources", "rewards", "timed_gacha_job".
		/// </summary>
		public static void CollectTimedGacha(Session session, string gachaOfferId, MessageCallback callback, bool isDailyReward)
		{
			Send(callback, GameServer.Server.Instance.CollectTimedGacha(gachaOfferId, isDailyReward));
		}

		/// <summary>
		/// Upgrades the card with its XP: the reply's "card" is the card after it.
		/// </summary>
		public static void UpgradeCard(Session session, string cardId, MessageCallback callback)
		{
			Send(callback, GameServer.Server.Instance.UpgradeCard(cardId));
		}

		/// <summary>
		/// Collects today's daily reward (chosenResource for a day that gives one of its rewards):
		/// "updated_resources", "daily_reward".
		/// </summary>
		public static void CollectDailyReward(Session session, string rewardId, string chosenResource, MessageCallback callback)
		{
			Send(callback, GameServer.Server.Instance.CollectDailyReward(rewardId, chosenResource));
		}

		/// <summary>
		/// The leaderboard ("leaderboard": a row per player, best first).
		/// </summary>
		public static void GetLeaderboard(Session session, MessageCallback callback)
		{
			Send(callback, GameServer.Server.Instance.GetLeaderboard());
		}

		private static MultiplayerReplies replies;

		private static void Send(MessageCallback callback, GameServer.Reply reply)
		{
			if (callback == null)
			{
				return;
			}
			if (replies == null)
			{
				GameObject go = new GameObject("Multiplayer");
				UnityEngine.Object.DontDestroyOnLoad(go);
				replies = go.AddComponent<MultiplayerReplies>();
			}
			replies.Add(callback, reply);
		}
	}

	/// <summary>
	/// Hands the server's replies to their callbacks in its Update, never inside the request.
	/// </summary>
	public class MultiplayerReplies : MonoBehaviour
	{
		private List<KeyValuePair<MessageCallback, GameServer.Reply>> pending = new List<KeyValuePair<MessageCallback, GameServer.Reply>>();

		public void Add(MessageCallback callback, GameServer.Reply reply)
		{
			pending.Add(new KeyValuePair<MessageCallback, GameServer.Reply>(callback, reply));
		}

		private void Update()
		{
			// Requests sent from these callbacks are answered on the next frame.
			List<KeyValuePair<MessageCallback, GameServer.Reply>> due = pending;
			pending = new List<KeyValuePair<MessageCallback, GameServer.Reply>>();
			foreach (KeyValuePair<MessageCallback, GameServer.Reply> reply in due)
			{
				TFUtils.SetServerTime(TFUtils.LoadLong(reply.Value.Data, "server_time"));
				reply.Key(reply.Value.Success, reply.Value.Data);
			}
		}
	}
}
