// Stand-in for the game's server (absent here; no network): the player's level, which follows the XP, its rewards and the player's flags, from the same level table the game reads (StreamingAssets/Blueprints/db_PlayerLevels.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// The save's "PlayerLevel" is the highest level whose "XP" the player's XP reaches, set
    /// before every reply; "LastPlayerLevel" is the last level whose rewards were collected.
    /// </summary>
    public sealed partial class Server
    {
        List<Dictionary<string, object>> levels;

        List<Dictionary<string, object>> Levels
        {
            get
            {
                if (levels == null)
                {
                    string path = Path.Combine(UnityEngine.Application.streamingAssetsPath, "Blueprints", "db_PlayerLevels.json");
                    var table = (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(path));
                    levels = ((List<object>)table["d"]).Cast<Dictionary<string, object>>().ToList();
                }
                return levels;
            }
        }

        void SetLevelFromXP()
        {
            resources["PlayerLevel"] = Levels.Where(l => Amount("XP") >= Convert.ToInt32(l["XP"])).Select(l => Convert.ToInt32(l["Level"])).DefaultIfEmpty(1).Max();
        }

        /// <summary>Gives the rewards of every level above "LastPlayerLevel" up to the player's level.</summary>
        public Reply CollectPlayerLevelUpRewards()
        {
            SetLevelFromXP();
            foreach (var level in Levels.Where(l => Convert.ToInt32(l["Level"]) > Amount("LastPlayerLevel") && Convert.ToInt32(l["Level"]) <= Amount("PlayerLevel")))
            {
                object rewards;
                if (!level.TryGetValue("LevelUpRewards", out rewards)) continue;
                foreach (Dictionary<string, object> reward in (List<object>)rewards)
                    resources[(string)reward["Resource"]] = Amount((string)reward["Resource"]) + Convert.ToInt32(reward["Amount"]);
            }
            resources["LastPlayerLevel"] = Amount("PlayerLevel");
            return Answer(true, new Dictionary<string, object> { { "updated_resources", ResourcesCopy() } });
        }

        public Reply ShovelExplainedChange(bool explained)
        {
            Save["shovel_explained"] = explained;
            return Answer(true, new Dictionary<string, object> { { "shovel_explained", explained } });
        }
    }
}
