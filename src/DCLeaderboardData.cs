/*
 * Holds one leaderboard row read from a string-keyed dictionary. LoadFromDict fills every property
 * from fixed keys through TFUtils loaders. Because it is virtual and the setters are protected, a
 * subclass can extend loading and set these values itself.
 */
using System.Collections.Generic;

public class DCLeaderboardData
{
    public string Name { get; protected set; }
    public string Id { get; protected set; }
    public string Level { get; protected set; }
    public string Rank { get; protected set; }
    public int MedalCount { get; protected set; }
    public int MedalReward { get; protected set; }
    public bool playerData { get; protected set; }
    public bool anonymousplayer { get; protected set; }
    public bool nonexistplayer { get; protected set; }
    public int soft1 { get; protected set; }
    public int soft2 { get; protected set; }
    public int soft3 { get; protected set; }
    public int soft4 { get; protected set; }
    public int rewardSoft1 { get; protected set; }
    public int rewardSoft2 { get; protected set; }
    public int rewardSoft3 { get; protected set; }
    public int rewardSoft4 { get; protected set; }

    /// <summary>
    /// Reads each value by its own key. Level and Rank stay strings as given, not numbers.
    /// </summary>
    public virtual void LoadFromDict(Dictionary<string, object> dict)
    {
        Name = TFUtils.LoadString(dict, "player_name");
        Id = TFUtils.LoadString(dict, "player_id");
        Level = TFUtils.LoadString(dict, "player_level");
        Rank = TFUtils.LoadString(dict, "player_rank");

        MedalCount = TFUtils.LoadInt(dict, "player_medal_count");
        MedalReward = TFUtils.LoadInt(dict, "player_medal_reward");

        // The three flags fall back to false when the loader gets no value, so a row without them
        // counts as an ordinary, known, non-anonymous player.
        playerData = TFUtils.LoadBool(dict, "player_data", false);
        anonymousplayer = TFUtils.LoadBool(dict, "player_anonymous", false);
        nonexistplayer = TFUtils.LoadBool(dict, "player_notexist", false);

        // The four player soft amounts and the four reward soft amounts each fall back to 0, so
        // missing keys read as nothing held or earned.
        soft1 = TFUtils.LoadInt(dict, "player_soft1", 0);
        soft2 = TFUtils.LoadInt(dict, "player_soft2", 0);
        soft3 = TFUtils.LoadInt(dict, "player_soft3", 0);
        soft4 = TFUtils.LoadInt(dict, "player_soft4", 0);

        rewardSoft1 = TFUtils.LoadInt(dict, "reward_soft1", 0);
        rewardSoft2 = TFUtils.LoadInt(dict, "reward_soft2", 0);
        rewardSoft3 = TFUtils.LoadInt(dict, "reward_soft3", 0);
        rewardSoft4 = TFUtils.LoadInt(dict, "reward_soft4", 0);
    }
}
