// Stand-in for the game's server (absent here; no network): gacha packs, card upgrades and daily rewards, worked out from the save and the tables the game reads (StreamingAssets/Blueprints: db_GachaEvents, db_CardBlueprints, db_DailyRewards, db_UpgradeData).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// A pack ("timed_gacha_jobs" hold each offer's "next_available_time") is the offer's pack for
    /// the dig site's level: it costs its price (nothing when a daily reward opens it) and draws
    /// its cards from its table with the server's own random source, the guaranteed distinct rares
    /// and epics first; each card drawn is one XP of that card in "cards". A card upgrade spends
    /// the level's "UpgradeXP". A daily reward ("daily_reward": "next_collection_index",
    /// "next_reward_time") gives the day's resources (the chosen one of an "OR" day) once it is
    /// due, then the next day is due a day later.
    /// </summary>
    public sealed partial class Server
    {
        readonly Random random = new Random(1);

        /// <summary>The rows of a table file (under its "d" key, or the file's own list).</summary>
        static List<Dictionary<string, object>> Table(string name)
        {
            object table = MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(UnityEngine.Application.streamingAssetsPath, "Blueprints", name)));
            return Rows(table is Dictionary<string, object> ? ((Dictionary<string, object>)table)["d"] : table);
        }

        static List<Dictionary<string, object>> Rows(object list)
        {
            return ((List<object>)list).Cast<Dictionary<string, object>>().ToList();
        }

        public Reply CollectTimedGacha(string offerId, bool isDailyReward)
        {
            Dictionary<string, object> offer = Table("db_GachaEvents.json").FirstOrDefault(o => (string)o["ID"] == offerId);
            if (offer == null) return Fail(BLUEPRINT_NOT_FOUND, "no gacha " + offerId);
            Dictionary<string, object> job = Rows(Save["timed_gacha_jobs"]).FirstOrDefault(j => (string)j["gacha_offer_id"] == offerId);
            if (!isDailyReward && job != null && Convert.ToInt64(job["next_available_time"]) > NowMilliseconds) return Fail(INVALID_INPUT, offerId + " is not available yet");

            Dictionary<string, object> digsite = jobs.FirstOrDefault(j => (string)j["entity_id"] == "bldg_digsite_0");
            int digSiteLevel = digsite != null ? Level(digsite) : 1;
            Dictionary<string, object> pack = Rows(offer["Types"]).Where(t => Convert.ToInt32(t["DigSiteLevel"]) <= digSiteLevel).OrderBy(t => Convert.ToInt32(t["DigSiteLevel"])).LastOrDefault() ?? Rows(offer["Types"])[0];
            string costType = (string)pack["CostType"];
            int cost = isDailyReward ? 0 : Convert.ToInt32(pack["Cost"]);
            if (Amount(costType) < cost) return Fail(NotEnoughCode(costType), "not enough " + costType);
            resources[costType] = Amount(costType) - cost;

            List<string> table = ((List<object>)pack["Cards"]).Cast<string>().ToList();
            Dictionary<string, string> rarity = Table("db_CardBlueprints.json").ToDictionary(c => (string)c["ID"], c => (string)c["Rarity"]);
            List<string> drawn = new List<string>();
            foreach (string guaranteed in new[] { "Rare", "Epic" })
            {
                List<string> pool = table.Where(c => rarity.ContainsKey(c) && rarity[c] == guaranteed).OrderBy(c => random.Next()).ToList();
                drawn.AddRange(pool.Take(pack.ContainsKey("GuaranteedUnique" + guaranteed + "s") ? Convert.ToInt32(pack["GuaranteedUnique" + guaranteed + "s"]) : 0));
            }
            while (drawn.Count < Convert.ToInt32(pack["TotalCards"])) drawn.Add(table[random.Next(table.Count)]);

            List<Dictionary<string, object>> cards = Rows(Save["cards"]);
            foreach (string card in drawn)
            {
                Dictionary<string, object> owned = cards.FirstOrDefault(c => (string)c["id"] == card);
                if (owned != null) owned["xp"] = (owned.ContainsKey("xp") ? Convert.ToInt32(owned["xp"]) : 0) + 1;
            }
            var reply = new Dictionary<string, object>
            {
                { "card_list", drawn.Select(c => (object)new Dictionary<string, object> { { "card_name", c }, { "count", 1 } }).ToList() },
                { "updated_resources", ResourcesCopy() },
                { "rewards", new Dictionary<string, object>() },
            };
            if (job != null)
            {
                if (!isDailyReward) job["next_available_time"] = NowMilliseconds + Convert.ToInt64(offer["Duration"]) * 1000;
                reply["timed_gacha_job"] = new Dictionary<string, object>(job);
            }
            return Answer(true, reply);
        }

        public Reply UpgradeCard(string cardId)
        {
            Dictionary<string, object> card = Rows(Save["cards"]).FirstOrDefault(c => (string)c["id"] == cardId);
            if (card == null) return Fail(BLUEPRINT_NOT_FOUND, "no card " + cardId);
            int level = Convert.ToInt32(card["level"]), xp = card.ContainsKey("xp") ? Convert.ToInt32(card["xp"]) : 0;
            int needed = upgrades.Value(cardId, "UpgradeXP", level);
            if (!upgrades.HasLevel(cardId, level + 1)) return Fail(INCORRECT_BUILDING_LEVEL, cardId + " is at its last level");
            if (xp < needed) return Fail(NOT_ENOUGH_RESOURCES, cardId + " needs " + needed + " XP");
            card["level"] = level + 1;
            card["xp"] = xp - needed;
            return Answer(true, new Dictionary<string, object> { { "card", new Dictionary<string, object>(card) } });
        }

        public Reply CollectDailyReward(string rewardId, string chosenResource)
        {
            var daily = (Dictionary<string, object>)Save["daily_reward"];
            List<Dictionary<string, object>> days = Table("db_DailyRewards.json");
            int index = Convert.ToInt32(daily["next_collection_index"]);
            if ((string)days[index]["ID"] != rewardId) return Fail(INVALID_INPUT, rewardId + " is not today's reward");
            if (Convert.ToInt64(daily["next_reward_time"]) > NowMilliseconds) return Fail(INVALID_INPUT, rewardId + " is not due yet");
            bool either = days[index].ContainsKey("REWARD_CONDITION") && (string)days[index]["REWARD_CONDITION"] == "OR";
            foreach (string resource in new[] { "SOFT_1", "SOFT_2", "SOFT_3", "SOFT_4", "HARD_1", "XP", "SHOVEL" })
            {
                if (!days[index].ContainsKey(resource) || (either && resource != chosenResource)) continue;
                resources[resource] = Amount(resource) + Convert.ToInt32(days[index][resource]);
            }
            daily["next_collection_index"] = (index + 1) % days.Count;
            daily["next_reward_time"] = NowMilliseconds + 24L * 3600 * 1000;
            return Answer(true, new Dictionary<string, object> { { "updated_resources", ResourcesCopy() }, { "daily_reward", new Dictionary<string, object>(daily) } });
        }
    }
}
