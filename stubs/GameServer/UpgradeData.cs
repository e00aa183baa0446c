// Stand-in for the game's server (absent here): the upgrade data it reads, from the same table the game reads (StreamingAssets/Blueprints/db_UpgradeData.json).
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    /// <summary>
    /// The upgrade table's rows by "name@level": "UpgradeDuration" (seconds), "Costs" and "Rewards"
    /// (resource type → amount), and the hard-currency prices, each for upgrading to that level.
    /// </summary>
    sealed class UpgradeData
    {
        readonly Dictionary<string, Dictionary<string, object>> rows = new Dictionary<string, Dictionary<string, object>>();

        public UpgradeData()
        {
            string path = Path.Combine(UnityEngine.Application.streamingAssetsPath, "Blueprints", "db_UpgradeData.json");
            foreach (object row in (List<object>)MiniJSON.Json.Deserialize(File.ReadAllText(path)))
            {
                var dict = (Dictionary<string, object>)row;
                rows[(string)dict["ID"]] = dict;
            }
        }

        public bool HasLevel(string entityName, int level) { return rows.ContainsKey(entityName + "@" + level); }

        /// <summary>The number under key for the level; 0 when the row does not give it.</summary>
        public int Value(string entityName, string key, int level)
        {
            object value;
            return rows[entityName + "@" + level].TryGetValue(key, out value) ? Convert.ToInt32(value) : 0;
        }

        public Dictionary<string, int> Costs(string entityName, int level) { return Resources(entityName, "Costs", level); }

        public Dictionary<string, int> Rewards(string entityName, int level) { return Resources(entityName, "Rewards", level); }

        Dictionary<string, int> Resources(string entityName, string key, int level)
        {
            var amounts = new Dictionary<string, int>();
            object value;
            if (rows[entityName + "@" + level].TryGetValue(key, out value) && value is Dictionary<string, object>)
                foreach (var pair in (Dictionary<string, object>)value)
                    amounts[pair.Key] = Convert.ToInt32(pair.Value);
            return amounts;
        }
    }
}
