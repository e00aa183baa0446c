// Stand-in for the game's server (absent here; no network): the resource collection and building removal of the town and the outpost, worked out from the save.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// A collection job ("resource_collection_jobs") produces "production_rate" a second of its
    /// "resource_name" since "last_collection_time" (milliseconds since 1970), up to
    /// "capacity"; collecting gives what the player's "storage_limit" has room for (nothing
    /// without credit: the job only starts again).
    /// </summary>
    public sealed partial class Server
    {
        public Reply CollectResource(string entityId, bool credit)
        {
            Dictionary<string, object> job = CollectionJobs().FirstOrDefault(j => (string)j["entity_id"] == entityId);
            if (job == null) return Fail(BLUEPRINT_NOT_FOUND, "no collection job for " + entityId);
            string resource = (string)job["resource_name"];
            double seconds = (NowMilliseconds - Convert.ToInt64(job["last_collection_time"])) / 1000.0;
            int produced = Math.Min((int)Math.Floor(Convert.ToDouble(job["production_rate"]) * seconds), Convert.ToInt32(job["capacity"]));
            int collected = credit ? Math.Max(Math.Min(produced, Convert.ToInt32(job["storage_limit"]) - Amount(resource)), 0) : 0;
            resources[resource] = Amount(resource) + collected;
            job["last_collection_time"] = NowMilliseconds;
            return Answer(true, new Dictionary<string, object>
            {
                { "updated_resources", ResourcesCopy() },
                { "resource_collection_job", new Dictionary<string, object>(job) },
                { "collected", collected },
            });
        }

        /// <summary>
        /// Removes the building whose root tile is at column, row (one building a tile): from the
        /// town with its upgrade jobs, or from the player's outpost ("outpost_layout"), with the
        /// entity's collection jobs.
        /// </summary>
        public Reply RemoveBuilding(string entityId, int column, int row, bool fromOutpost)
        {
            var buildings = (List<object>)((Dictionary<string, object>)Save[fromOutpost ? "outpost_layout" : "map_layout"])["buildings"];
            object building = buildings.Cast<Dictionary<string, object>>().FirstOrDefault(b => Tile(b, "column") == column && Tile(b, "row") == row);
            if (building == null) return Fail(BLUEPRINT_NOT_FOUND, "no building " + entityId + " at " + column + ", " + row);
            buildings.Remove(building);
            if (!fromOutpost)
            {
                jobs.RemoveAll(j => (string)j["entity_id"] == entityId);
                ((List<object>)Save["town_upgrade_data"]).RemoveAll(j => (string)((Dictionary<string, object>)j)["entity_id"] == entityId);
            }
            ((List<object>)Save["resource_collection_jobs"]).RemoveAll(j => (string)((Dictionary<string, object>)j)["entity_id"] == entityId);
            return Answer(true, new Dictionary<string, object> { { "removed_entity_id", entityId } });
        }

        static int Tile(Dictionary<string, object> building, string key)
        {
            object value;
            return building.TryGetValue(key, out value) ? Convert.ToInt32(value) : -1;
        }

        IEnumerable<Dictionary<string, object>> CollectionJobs()
        {
            return ((List<object>)Save["resource_collection_jobs"]).Cast<Dictionary<string, object>>();
        }
    }
}
