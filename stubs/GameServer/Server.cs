// Stand-in for the game's server (absent here; no network): runs in the same process, keeps one player save seeded from player_seed.json beside it, and answers each call from the save and the game's upgrade data. Login, battles, levels, the town and the cards are in the other files of this folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
    /// <summary>A reply: whether the call succeeded, and its data (on failure "error" and "error_code").</summary>
    public sealed class Reply
    {
        public bool Success;
        public Dictionary<string, object> Data;
    }

    /// <summary>
    /// The server, holding one player's save: the player's data as login sends it, with
    /// "resources" (name → amount) and "town_upgrade_data"
    /// (one job per building: "entity_id" such as "bldg_townhall_0", "current_upgrade_level",
    /// "upgrade_in_progress", "upgrade_start_time" in seconds since 1970). Upgrade costs, rewards,
    /// durations and hard-currency prices are those of the next level, read from the same upgrade
    /// table the game reads; a finished upgrade gives its rewards. Replies carry "updated_resources"
    /// (all of the player's amounts after the call) and, for upgrade calls, "building_upgrade_job"
    /// (the job after the call); every reply carries "server_time".
    /// </summary>
    public sealed partial class Server
    {
        // The client's DCMPErrorCode numbers.
        const int PLAYER_NOT_FOUND = -1, NOT_ENOUGH_BUILDERS = -4, BLUEPRINT_NOT_FOUND = -5, NOT_ENOUGH_HARD_1 = -10,
            NOT_ENOUGH_RESOURCES = -11, INCORRECT_BUILDING_LEVEL = -12, INVALID_INPUT = -34;
        const string Hard = "HARD_1";

        static Server instance;

        /// <summary>The server, seeded from the save file on first use (and after <see cref="Reset"/>).</summary>
        public static Server Instance { get { return instance ?? (instance = new Server()); } }

        /// <summary>Stand-in only: drops the save; the next call starts again from the seed.</summary>
        public static void Reset() { instance = null; }

        /// <summary>Stand-in only: the server's clock, its start time plus the engine's time, as the client counts it (a test may move it).</summary>
        public Func<DateTime> Clock;

        /// <summary>Stand-in only: the live save but for its resources and upgrade jobs (a test may change it).</summary>
        public readonly Dictionary<string, object> Save;
        readonly Dictionary<string, int> resources = new Dictionary<string, int>();
        readonly List<Dictionary<string, object>> jobs = new List<Dictionary<string, object>>();
        readonly UpgradeData upgrades = new UpgradeData();

        Server()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "GameServer", "player_seed.json");
            Save = (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(path));
            // From a whole second, so that the replies of a run hang on its game time alone.
            DateTime start = new DateTime(DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Utc);
            Clock = () => start.AddSeconds(UnityEngine.Time.unscaledTime);
            foreach (var pair in (Dictionary<string, object>)Save["resources"])
                resources[pair.Key] = Convert.ToInt32(pair.Value);
            foreach (object job in (List<object>)Save["town_upgrade_data"])
                jobs.Add((Dictionary<string, object>)job);
        }

        /// <summary>A deep copy of the player's data as the client gets it (the opponents' layouts stay on the server).</summary>
        public Dictionary<string, object> PlayerData
        {
            get
            {
                Save["resources"] = ResourcesCopy();
                var data = (Dictionary<string, object>)MiniJSON.Json.Deserialize(MiniJSON.Json.Serialize(Save));
                data.Remove("opponent_layouts");
                return data;
            }
        }

        long NowMilliseconds { get { return (long)(Clock().ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds; } }

        long Now { get { return NowMilliseconds / 1000; } }

        // ================= calls =================

        public Reply BeginUpgradeBuilding(string entityId, bool allowPartialResources)
        {
            Dictionary<string, object> job;
            Reply error = FindNextLevel(entityId, out job);
            if (error != null) return error;
            if (InProgress(job)) return Fail(INVALID_INPUT, entityId + " is already upgrading");
            if (jobs.Any(InProgress)) return Fail(NOT_ENOUGH_BUILDERS, "another building is upgrading");

            string name = EntityName(job);
            int level = Level(job) + 1;
            Dictionary<string, int> costs = upgrades.Costs(name, level);
            Dictionary<string, int> pay = new Dictionary<string, int>();
            int hardForMissing = 0;
            foreach (var cost in costs)
            {
                int have = Amount(cost.Key);
                if (have >= cost.Value)
                {
                    pay[cost.Key] = cost.Value;
                    continue;
                }
                if (!allowPartialResources || cost.Key == Hard)
                    return Fail(NotEnoughCode(cost.Key), "not enough " + cost.Key);
                // What is there is paid; the missing share is paid at the level's skip price, rounded up.
                pay[cost.Key] = have;
                int skipPrice = upgrades.Value(name, cost.Key + "_Skip_HARD_1", level);
                hardForMissing += (int)Math.Ceiling((double)skipPrice * (cost.Value - have) / cost.Value);
            }
            int hardToPay = (pay.ContainsKey(Hard) ? pay[Hard] : 0) + hardForMissing;
            if (Amount(Hard) < hardToPay) return Fail(NOT_ENOUGH_HARD_1, "not enough " + Hard);
            if (hardForMissing > 0) pay[Hard] = hardToPay;

            foreach (var paid in pay) resources[paid.Key] = Amount(paid.Key) - paid.Value;
            job["upgrade_in_progress"] = true;
            job["upgrade_start_time"] = Now;
            return JobReply(job);
        }

        public Reply RushUpgradeBuilding(string entityId)
        {
            Dictionary<string, object> job;
            Reply error = FindRunning(entityId, out job);
            if (error != null) return error;
            string name = EntityName(job);
            int level = Level(job) + 1;
            // The rush price shrinks with the share of the time left, rounded up.
            int duration = upgrades.Value(name, "UpgradeDuration", level);
            long left = Convert.ToInt64(job["upgrade_start_time"]) + duration - Now;
            int price = left <= 0 ? 0 : (int)Math.Ceiling((double)upgrades.Value(name, "InitialRush_HARD_1", level) * left / Math.Max(duration, 1));
            return PayAndComplete(job, price);
        }

        public Reply InstantUpgradeBuilding(string entityId)
        {
            Dictionary<string, object> job;
            Reply error = FindNextLevel(entityId, out job);
            if (error != null) return error;
            if (InProgress(job)) return Fail(INVALID_INPUT, entityId + " is already upgrading");
            return PayAndComplete(job, upgrades.Value(EntityName(job), "Instant_HARD_1", Level(job) + 1));
        }

        public Reply CancelUpgradeBuilding(string entityId)
        {
            Dictionary<string, object> job;
            Reply error = FindRunning(entityId, out job);
            if (error != null) return error;
            // Half of each cost comes back, rounded down.
            foreach (var cost in upgrades.Costs(EntityName(job), Level(job) + 1))
                resources[cost.Key] = Amount(cost.Key) + cost.Value / 2;
            job["upgrade_in_progress"] = false;
            job["upgrade_start_time"] = 0L;
            return JobReply(job);
        }

        public Reply QueryUpgradeBuilding(string entityId)
        {
            Dictionary<string, object> job = FindJob(entityId);
            if (job == null) return Fail(BLUEPRINT_NOT_FOUND, "no building " + entityId);
            if (InProgress(job))
            {
                int duration = upgrades.Value(EntityName(job), "UpgradeDuration", Level(job) + 1);
                if (Now >= Convert.ToInt64(job["upgrade_start_time"]) + duration) Complete(job);
            }
            return JobReply(job);
        }

        public Reply AddResource(string resource, int amount)
        {
            resources[resource] = Amount(resource) + amount;
            return Answer(true, new Dictionary<string, object> { { "updated_resources", ResourcesCopy() } });
        }

        // ================= rules =================

        Dictionary<string, object> FindJob(string entityId)
        {
            return jobs.FirstOrDefault(j => (string)j["entity_id"] == entityId);
        }

        Reply FindNextLevel(string entityId, out Dictionary<string, object> job)
        {
            job = FindJob(entityId);
            if (job == null) return Fail(BLUEPRINT_NOT_FOUND, "no building " + entityId);
            if (!upgrades.HasLevel(EntityName(job), Level(job) + 1)) return Fail(INCORRECT_BUILDING_LEVEL, entityId + " is at its last level");
            return null;
        }

        Reply FindRunning(string entityId, out Dictionary<string, object> job)
        {
            job = FindJob(entityId);
            if (job == null) return Fail(BLUEPRINT_NOT_FOUND, "no building " + entityId);
            if (!InProgress(job)) return Fail(INVALID_INPUT, entityId + " is not upgrading");
            return null;
        }

        Reply PayAndComplete(Dictionary<string, object> job, int hardPrice)
        {
            if (Amount(Hard) < hardPrice) return Fail(NOT_ENOUGH_HARD_1, "not enough " + Hard);
            resources[Hard] = Amount(Hard) - hardPrice;
            Complete(job);
            return JobReply(job);
        }

        // The building reaches the next level (in its job and the layout) and the player gets that level's rewards.
        void Complete(Dictionary<string, object> job)
        {
            int level = Level(job) + 1;
            foreach (var reward in upgrades.Rewards(EntityName(job), level))
                resources[reward.Key] = Amount(reward.Key) + reward.Value;
            job["current_upgrade_level"] = level;
            Dictionary<string, object> building = LayoutBuilding("map_layout", (string)job["entity_id"]);
            if (building != null) building["current_upgrade_level"] = level;
            job["upgrade_in_progress"] = false;
            job["upgrade_start_time"] = 0L;
        }

        // The building "name_N" of the layout, the N-th of that name (null when there is none).
        Dictionary<string, object> LayoutBuilding(string layout, string entityId)
        {
            int split = entityId.LastIndexOf('_'), index;
            if (split < 0 || !int.TryParse(entityId.Substring(split + 1), out index)) return null;
            var buildings = (List<object>)((Dictionary<string, object>)Save[layout])["buildings"];
            return buildings.Cast<Dictionary<string, object>>().Where(b => (string)b["entity_name"] == entityId.Substring(0, split)).Skip(index).FirstOrDefault();
        }

        static bool InProgress(Dictionary<string, object> job)
        {
            object value;
            return job.TryGetValue("upgrade_in_progress", out value) && Convert.ToBoolean(value);
        }

        static int Level(Dictionary<string, object> job) { return Convert.ToInt32(job["current_upgrade_level"]); }

        // The blueprint name is the entity id without its "_0".
        static string EntityName(Dictionary<string, object> job) { return ((string)job["entity_id"]).Replace("_0", string.Empty); }

        static int NotEnoughCode(string resource)
        {
            switch (resource)
            {
                case "SOFT_1": return -6;
                case "SOFT_2": return -7;
                case "SOFT_3": return -8;
                case "SOFT_4": return -9;
                case Hard: return NOT_ENOUGH_HARD_1;
                default: return NOT_ENOUGH_RESOURCES;
            }
        }

        int Amount(string resource)
        {
            int amount;
            return resources.TryGetValue(resource, out amount) ? amount : 0;
        }

        Dictionary<string, object> ResourcesCopy()
        {
            return resources.ToDictionary(r => r.Key, r => (object)r.Value);
        }

        Reply JobReply(Dictionary<string, object> job)
        {
            return Answer(true, new Dictionary<string, object>
            {
                { "updated_resources", ResourcesCopy() },
                { "building_upgrade_job", new Dictionary<string, object>(job) },
            });
        }

        Reply Fail(int code, string error)
        {
            return Answer(false, new Dictionary<string, object> { { "error_code", code }, { "error", error } });
        }

        // Every reply carries the server's time ("server_time", milliseconds since 1970).
        Reply Answer(bool success, Dictionary<string, object> data)
        {
            SetLevelFromXP();
            if (data.ContainsKey("updated_resources")) data["updated_resources"] = ResourcesCopy();
            data["server_time"] = NowMilliseconds;
            return new Reply { Success = success, Data = data };
        }
    }
}
