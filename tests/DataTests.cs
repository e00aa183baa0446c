/*
 * Starts the game, then checks the data managers, the store's package tables, the DCFormat helpers
 * and the dictionary loaders against values the test data holds. Most tests read managers through
 * DCGameManager.Instance.MiscDataManager once loading is done. The formatting and loader tests
 * work on plain values. The constructor resets the engine, and xUnit builds a fresh instance for
 * every test, so each test starts from an empty engine state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FixedMath;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 4: the data managers loaded at start, the store tables, DCFormat and the dictionary loaders.
/// </summary>
public class DataTests
{
	public DataTests()
	{
		Engine.Reset();
	}

	static LoadingManager StartGame()
	{
		TestUtil.StartGame();
		return Singleton<LoadingManager>.Instance;
	}

	/// <summary>
	/// Runs frames until the loading manager reports loaded, giving up after 120. A load that never
	/// finishes then fails on the caller's IsLoaded assertion instead of hanging the run.
	/// </summary>
	static LoadingManager WaitForData()
	{
		LoadingManager loading = Singleton<LoadingManager>.Instance;
		for (int i = 0; i < 120 && !loading.IsLoaded; i++)
		{
			Engine.RunFrame();
		}
		return loading;
	}

	[Fact]
	public void StartLoadsEveryDataManagerAndTheStoreWaitsForResourceTypes()
	{
		// Only one frame runs first. By then the resource types are loaded but the store is not,
		// which shows the store's load waits on the resource types.
		Program.LoadFirstScene();
		Engine.RunFrame();
		MiscDataManager misc = DCGameManager.Instance.MiscDataManager;
		Assert.True(misc.GetDataManager<DCResourceTypesDataManager>().IsLoaded);
		Assert.False(misc.GetDataManager<StoreDataManager>().IsLoaded);

		LoadingManager loading = WaitForData();
		Assert.True(loading.IsLoaded);
		Assert.All(loading.DataManagers, manager => Assert.True(manager.IsLoaded));
		Assert.Equal("Gems", misc.GetDataManager<StoreDataManager>().GetData("gems_small").GetBenefitCurrencyName());
		Assert.Equal(7, misc.GetDataManager<DCDailyRewardsTemplateManager>().GetData("DAY_7").DayNumber);
		Assert.Equal(new Color(0.6f, 0.15f, 0.15f, 1f), misc.GetDataManager<DCBattleLogCardTemplateDataManager>().GetData("InvasionPVP").BackgroundColor);
		Assert.Equal(6, misc.GetDataManager<DCFTUEStageDataVersion3_0>().GetDatabase().Length);
		Assert.Equal(new[] { "SOFT_1", "SOFT_2", "SOFT_3", "SOFT_4" }, misc.GetDataManager<DCResourceTypesDataManager>().SoftResourceTypes);
		Assert.Equal(3, misc.GetDataManager<PlayerLevelDataManager>().GetPlayerLevelForXP(450));
		Assert.Equal("bldg_townhall", DCGlobals.Settings.Headquarters_Name);
		Assert.NotNull(DCGameManager.Instance.BlueprintManager.GetBlueprint("bldg_townhall"));
	}

	[Fact]
	public void StoreFindsPackagesAndListsActiveCurrencyPackagesWithReplacements()
	{
		StartGame();
		StoreDataManager store = DCGameManager.Instance.MiscDataManager.GetDataManager<StoreDataManager>();
		// The same package is found by its short id and, with Application.identifier prefixed, by
		// its full product id. With both flags true, the starter pack is not returned.
		Assert.Equal("gems_large", store.GetDataByProductID("gems_large", false, true).ID);
		Assert.Equal("starter_pack", store.GetDataByProductID(Application.identifier + ".starter_pack").ID);
		Assert.Null(store.GetDataByProductID("starter_pack", true, true));

		List<StoreData> active = store.GetActiveDataForCurrencyStore(new DateTime(2024, 1, 1));
		// The sale takes the hidden medium pack's place; the bonus chest is listed beside the chest
		// it replaces; the weekend pack has ended and the starter pack is not in the currency store.
		Assert.Equal(new[] { "gems_small", "gems_medium_sale", "gems_large", "gems_large_bonus", "wood_crate" }, active.ConvertAll(data => data.ID));
	}

	[Fact]
	public void DCFormatFormatsNumbersDurationsAndCurrency()
	{
		// The invariant culture fixes the group and decimal separators the expected strings are
		// written with.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// 1234.9 gives 1,234, so the fraction is dropped rather than rounded up. 123456 gives
		// 123.4K whether 4 or 3 digits are asked for.
		Assert.Equal("1,234", DCFormat.FormatQuantity(1234.9));
		Assert.Equal("123.4K", DCFormat.FormatQuantity(123456, 4));
		Assert.Equal("123.4K", DCFormat.FormatQuantity(123456, 3));
		Assert.Equal("12.34M", DCFormat.FormatAmountSignificantDigitsToString(12345678));
		Assert.Equal("999", DCFormat.FormatAmountSignificantDigitsToString(999));
		Assert.Equal("12.5%", DCFormat.FormatPercentage(0.125f, 1));
		// 3725 s is 1 h 2 m 5 s. The plain duration keeps two units, and the true flag keeps only
		// the hours.
		Assert.Equal("1h 2m", DCFormat.FormatDuration(3725));
		Assert.Equal("2m 5s", DCFormat.GetFormattedTimeToTwoPlaces(125));
		Assert.Equal("1h", DCFormat.FormatDuration(3725, true));
		Assert.Equal("45s", DCFormat.GetMiniTime(45));
		// A zero price formats as the word Free. Parsing back accepts a leading currency sign and
		// a group separator.
		Assert.Equal("Free", DCFormat.FormatCurrency(0f));
		Assert.Equal("4.99", DCFormat.FormatCurrency(4.99f));
		Assert.Equal(1234.50m, DCFormat.ToDecimalFromCurrency("$1,234.50"));
	}

	[Fact]
	public void CombatTimingAndLeaderboardRowsLoadFromDictionaries()
	{
		// One dictionary feeds three loaders. Each returns its stages in the order stage_0,
		// stage_1, and both integer and fractional JSON numbers reach the Fix64 fields.
		var stages = (Dictionary<string, object>)MiniJSON.Json.Deserialize(
			"{\"stage_0\": {\"round_time\": 30, \"seconds_per_energy\": 1.5, \"energy_max\": 10, \"nest_time_bonus\": 5, \"time_left\": 10, \"message\": \"!!TEN_SECONDS\"}," +
			" \"stage_1\": {\"round_time\": 20.5, \"seconds_per_energy\": 1, \"energy_max\": 12, \"nest_time_bonus\": 2.5, \"time_left\": 5, \"message\": \"!!FIVE_SECONDS\"}}");
		AttackerCombatStage[] attacker = AttackerCombatStage.LoadAllFromDict(stages);
		Assert.Equal(2, attacker.Length);
		Assert.Equal((Fix64)1.5m, attacker[0].secondsPerEnergy);
		Assert.Equal(12, attacker[1].energyMax);
		Assert.Equal((Fix64)20.5m, attacker[1].roundTime);
		Assert.Equal((Fix64)2.5m, DefenderCombatStage.LoadAllFromDict(stages)[1].nestTimeBonus);
		Assert.Equal("!!FIVE_SECONDS", TimerWarning.LoadAllFromDict(stages)[1].displayMessage);

		var row = new DCLeaderboardData();
		// The row mixes a numeric level with a string rank and a string reward. Level comes back
		// as the string 12 and MedalReward as the number 40.
		row.LoadFromDict((Dictionary<string, object>)MiniJSON.Json.Deserialize(
			"{\"player_name\": \"Rex\", \"player_id\": \"p1\", \"player_level\": 12, \"player_rank\": \"3\", \"player_medal_count\": 250," +
			" \"player_medal_reward\": \"40\", \"player_notexist\": true, \"player_soft2\": 700, \"reward_soft1\": 50}"));
		Assert.Equal("12", row.Level);
		Assert.Equal(40, row.MedalReward);
		Assert.True(row.nonexistplayer);
		Assert.False(row.playerData);
		Assert.Equal(700, row.soft2);
		// player_soft1 is absent, so soft1 stays 0 even though reward_soft1 is set. The two keys
		// fill different fields.
		Assert.Equal(0, row.soft1);
		Assert.Equal(50, row.rewardSoft1);
	}
}
