// Stand-in for the game's server (absent here; no network): login and the battles against the player's opponents, worked out from the save.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// The save's "opponents" are the client's opponent entries ("OpponentType", "UserID" of a
    /// player, "DisplayName", the rewards "Soft1RewardAmount"... and "MedalAmount"), and
    /// "opponent_layouts" the other players' outposts by user id (any of them may be battled). A battle start stakes
    /// <see cref="BattleCostPerLevel"/> SOFT_1 a player level (none to scout; with partial
    /// resources the missing SOFT_1 is paid in HARD_1, one per ten, rounded up); a battle ended
    /// with "victory" wins the opponent's rewards and medals ("Medal"); a battle against a layout
    /// that is not in the save wins nothing.
    /// </summary>
    public sealed partial class Server
    {
        public const int BattleCostPerLevel = 10;

        /// <summary>The player's data; each pending event goes out with one login only.</summary>
        public Reply Login()
        {
            Dictionary<string, object> player = PlayerData;
            Save["pending_events"] = new List<object>();
            return Answer(true, new Dictionary<string, object> { { "user_id", Save["user_id"] }, { "player", player } });
        }

        public Reply StartPVPBattle(string userId, bool isScouting, bool allowPartialResources)
        {
            object layout;
            if (userId == null || !((Dictionary<string, object>)Save["opponent_layouts"]).TryGetValue(userId, out layout))
                return Fail(PLAYER_NOT_FOUND, "no player " + userId);
            Reply error = Stake(isScouting, allowPartialResources);
            if (error != null) return error;
            return Answer(true, new Dictionary<string, object> { { "updated_resources", ResourcesCopy() }, { "outpost_layout", MiniJSON.Json.Deserialize(MiniJSON.Json.Serialize(layout)) } });
        }

        public Reply StartPVEBattle(bool isScouting, bool allowPartialResources)
        {
            Reply error = Stake(isScouting, allowPartialResources);
            return error ?? Answer(true, new Dictionary<string, object> { { "updated_resources", ResourcesCopy() } });
        }

        /// <summary>
        /// battleData: "map_id" (a PvP opponent's user id, or the MD5 of a PvE map's title),
        /// "is_pvp" ("1" or "0") and "victory" (true or "1" when the player won).
        /// </summary>
        public Reply EndBattle(Dictionary<string, object> battleData)
        {
            string isPvp = Convert.ToString(battleData["is_pvp"]);
            var rewards = new Dictionary<string, object>();
            object victory;
            if (battleData.TryGetValue("victory", out victory) && (Convert.ToString(victory) == "1" || true.Equals(victory)))
            {
                string mapId = Convert.ToString(battleData["map_id"]);
                Dictionary<string, object> opponent = Opponents().FirstOrDefault(o => isPvp == "1"
                    ? mapId.Equals(o.ContainsKey("UserID") ? o["UserID"] : null)
                    : o.ContainsKey("DisplayName") && Md5(Convert.ToString(o["DisplayName"])) == mapId);
                if (opponent != null)
                {
                    foreach (var key in new[] { "SOFT_1", "SOFT_2", "SOFT_3", "SOFT_4", "Medal" })
                    {
                        string rewardKey = key == "Medal" ? "MedalAmount" : "Soft" + key.Substring(5) + "RewardAmount";
                        int amount = opponent.ContainsKey(rewardKey) ? Math.Max(Convert.ToInt32(opponent[rewardKey]), 0) : 0;
                        if (amount == 0) continue;
                        resources[key] = Amount(key) + amount;
                        rewards[key] = amount;
                    }
                }
            }
            return Answer(true, new Dictionary<string, object> { { "updated_resources", ResourcesCopy() }, { "rewards", rewards } });
        }

        /// <summary>
        /// The player and the other players ("leaderboard_players", each "player_id",
        /// "player_name", "player_level", "player_medal_count", "player_medal_reward"), most medals
        /// first, ranked from 1.
        /// </summary>
        public Reply GetLeaderboard()
        {
            var rows = ((List<object>)Save["leaderboard_players"]).Cast<Dictionary<string, object>>().Select(p => new Dictionary<string, object>(p)).ToList();
            rows.Add(new Dictionary<string, object> { { "player_id", Save["user_id"] }, { "player_name", Save["nickname"] }, { "player_level", Amount("PlayerLevel").ToString() }, { "player_medal_count", Amount("Medal") }, { "player_medal_reward", 0 } });
            rows = rows.OrderByDescending(r => Convert.ToInt32(r["player_medal_count"])).ToList();
            for (int i = 0; i < rows.Count; i++) rows[i]["player_rank"] = (i + 1).ToString();
            return Answer(true, new Dictionary<string, object> { { "leaderboard", rows.Cast<object>().ToList() } });
        }

        IEnumerable<Dictionary<string, object>> Opponents()
        {
            return ((List<object>)Save["opponents"]).OfType<Dictionary<string, object>>();
        }

        Reply Stake(bool isScouting, bool allowPartialResources)
        {
            if (isScouting) return null;
            int cost = BattleCostPerLevel * Math.Max(Amount("PlayerLevel"), 1);
            int missing = Math.Max(cost - Amount("SOFT_1"), 0);
            if (missing > 0 && !allowPartialResources) return Fail(NotEnoughCode("SOFT_1"), "not enough SOFT_1");
            int hard = (missing + 9) / 10;
            if (Amount(Hard) < hard) return Fail(NOT_ENOUGH_HARD_1, "not enough " + Hard);
            resources["SOFT_1"] = Amount("SOFT_1") - (cost - missing);
            resources[Hard] = Amount(Hard) - hard;
            return null;
        }

        static string Md5(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return string.Concat(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }
    }
}
