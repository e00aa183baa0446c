/*
 * Drives the card screens of a started game through the engine's frame loop and asserts on their
 * widgets, the player's resources and the fake server's save. Each test starts from the
 * constructor's reset and calls Start to boot the game. It opens a screen by queueing it and
 * running a frame, presses buttons by sending OnClick, then runs more frames so queued pushes,
 * animations and server replies can land. Resources are read from the player's resource manager,
 * so setting them through UpdateResourcesFromDict changes only the client's copy while the
 * server's save keeps its own values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The card side: gacha offers and their purchase, the card upgrade sequence, card info rows and
/// the collection grid, the daily rewards and the resource gather.
/// </summary>
public class CardTests
{
	/// <summary>
	/// Set by Start; Amount, Open and OpenDailyRewards read it, so they fail with a null reference
	/// if a test calls them before Start.
	/// </summary>
	DCGameManager gm;

	/// <summary>
	/// xUnit builds a new instance for each test, so these resets give every test a fresh engine, a
	/// fresh fake server and an empty list of played sounds.
	/// </summary>
	public CardTests()
	{
		Engine.Reset();
		GameServer.Server.Reset();
		DarkTonic.MasterAudio.MasterAudio.Playing.Clear();
	}

	DCGameManager Start()
	{
		gm = TestUtil.StartGame();
		// Five frames let the started game settle before a test opens screens or reads state.
		Frames(5);
		return gm;
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.RunFrame();
	}

	int Amount(string resource)
	{
		return gm.Player.ResourceManager.GetResource(resource).GetAmount();
	}

	T Open<T>(string id, string prefab, CUIScreen.ScreenInfo info = null) where T : CUIScreen
	{
		// The push is only queued, so one frame must run before TopScreen returns the new screen;
		// the cast throws if some other screen ends up on top.
		gm.UIManager.QueuePush(id, prefab, info);
		Frames(1);
		return (T)gm.UIManager.TopScreen();
	}

	static void Click(Component button)
	{
		// Sends the OnClick message that the UI's buttons handle to the component's GameObject,
		// standing in for a tap.
		button.SendMessage("OnClick");
	}

	[Fact]
	public void GachaOffersShowTheirPacksAndBuyingOneDrawsItsCards()
	{
		Start();
		// Ten gems are fewer than the 30 the premium pack takes later in this test, which is why
		// its buy button is disabled and its cost label red below.
		gm.Player.ResourceManager.UpdateResourcesFromDict(new Dictionary<string, object> { { "FTUE_GemStore", 0 }, { "HARD_1", 10 } });
		DCUICardGachaScreen screen = Open<DCUICardGachaScreen>("CardGacha", "Panel_CardGachaScreen");
		DCUICardGachaItemCard[] offers = screen.GetComponentsInChildren<DCUICardGachaItemCard>();
		// Relies on GetComponentsInChildren returning the offers in hierarchy order, with the
		// basic pack first.
		DCUICardGachaItemCard basic = offers[0], premium = offers[1];
		Assert.Equal(new[] { "Field Dig", "- Tier1", "200", "3" }, new[] { basic.nameLabel.text, basic.tierLabel.text, basic.buttonCostLabel.text, basic.numCardsLabel.text });
		Assert.False(basic.minDiscoveryGroup.activeSelf);
		Assert.Equal("1", premium.minRaresLabel.text);
		Assert.True(basic.buyButton.enabled);
		Assert.False(premium.buyButton.enabled);
		Assert.Equal(Color.red, premium.buttonCostLabel.color);

		// Buying asks for confirmation in a popup; after one frame its OK button is pressed to
		// send the purchase.
		Click(basic.buyButton);
		Frames(1);
		((SimplePopupScreen)gm.UIManager.TopScreen()).okButton.SendMessage("OnClick");
		Frames(3);
		// The player starts with 2000 coins and the basic pack costs 200, as its cost label shows,
		// leaving 1800.
		Assert.Equal(2000 - 200, Amount("SOFT_1"));
		List<DCCardIdentity> cards = gm.Player.Inventory.GetIds<DCCardIdentity>();
		// The expected 11 is the XP summed over every card in the inventory after the draw, so it
		// checks that the drawn cards were added without naming which card got each point.
		Assert.Equal(2 + 5 + 1 + 0 + 0 + 3, cards.Sum(card => card.XP));
		Assert.True(basic.busyGroup.activeSelf);
		// Buying starts the offer's wait, and the label's text begins with 59m right after it.
		Assert.StartsWith("59m", basic.availableTimeLabel.text);
		// One card in the reward grid for each of the three cards the offer's label promised.
		Assert.Equal(3, screen.GetComponentInChildren<DCUIGachaRewardSequence>().cardGrid.transform.childCount);

		// With gems, the premium pack asks first and always gives the rare raptor.
		gm.Player.ResourceManager.UpdateResourcesFromDict(new Dictionary<string, object> { { "HARD_1", 100 } });
		GameServer.Server.Instance.AddResource("HARD_1", 0);
		Click(premium.buyButton);
		Frames(1);
		((SimplePopupScreen)gm.UIManager.TopScreen()).okButton.SendMessage("OnClick");
		Frames(3);
		// 100 − 70: the premium pack took 30 gems.
		Assert.Equal(70, Amount("HARD_1"));
		Assert.True(gm.Player.Inventory.GetId("hero_raptor").XP > 2);
	}

	[Fact]
	public void APackTooDearForTheSoftCurrencyTellsThePlayerAndAsksNothingOfTheServer()
	{
		Start();
		// Only the client's coins drop to 150, below the basic pack's 200; the server's save keeps
		// 2000.
		gm.Player.ResourceManager.UpdateResourcesFromDict(new Dictionary<string, object> { { "SOFT_1", 150 } });
		DCUICardGachaScreen screen = Open<DCUICardGachaScreen>("CardGacha", "Panel_CardGachaScreen");
		Click(screen.GetComponentsInChildren<DCUICardGachaItemCard>()[0].buyButton);
		Frames(2);
		Assert.Equal("Not enough Coins", ((SimplePopupScreen)gm.UIManager.TopScreen()).titleLabel.text);
		// The server's save still holds 2000, which shows that no purchase reached it.
		Assert.Equal(2000, Convert.ToInt32(((Dictionary<string, object>)GameServer.Server.Instance.Save["resources"])["SOFT_1"]));
	}

	[Fact]
	public void UpgradingACardPlaysItsSequenceWhichSkipsToTheEndThenCloses()
	{
		Start();
		DCCardIdentity tower = gm.Player.Inventory.GetId("bldg_tower");
		// The info screen reads its card from the ScreenInfo under the key card.
		DCUICardInfoScreen info = Open<DCUICardInfoScreen>("CardInfo", "Panel_CardInfoScreen", Info("card", tower));
		Assert.True(info.upgradeButton.gameObject.activeSelf);
		Click(info.upgradeButton);
		Frames(1);
		DCUICardUpgradeSequence sequence = info.upgradeSequence;
		Assert.True(sequence.gameObject.activeSelf);
		// The card's level and XP change as soon as the upgrade is clicked, while the sequence
		// still shows the old level and animates toward the new one.
		Assert.Equal(new[] { 2, 1 }, new[] { tower.Level, tower.XP });
		Assert.Equal("Level 1", sequence.transform.Find("Level").GetComponent<UILabel>().text);
		Frames(15);
		DCUIIdentityProgressCard card = sequence.GetComponentInChildren<DCUIIdentityProgressCard>();
		// Fifteen frames in, the progress card's fill is mid-animation, near half.
		Assert.InRange(card.fillSprite.fillAmount, 0.4f, 0.6f);

		// The first Skip jumps straight to the sequence's end state, so the label reads Level 2
		// without waiting.
		sequence.transform.Find("Skip").SendMessage("OnClick");
		Assert.Equal("Level 2", sequence.transform.Find("Level").GetComponent<UILabel>().text);
		Frames(1);
		// After that frame the card shows its end state: MAX LEVEL and a full bar.
		Assert.Equal("MAX LEVEL", card.quantityLabel.text);
		Assert.Equal(1f, card.fillSprite.fillAmount);
		// A second Skip closes the sequence, and the info screen then hides its upgrade button for
		// this card.
		sequence.transform.Find("Skip").SendMessage("OnClick");
		Assert.False(sequence.gameObject.activeSelf);
		Assert.False(info.upgradeButton.gameObject.activeSelf);
	}

	[Fact]
	public void ACardUpgradePlaysToItsEndWithoutASkip()
	{
		Start();
		DCUICardInfoScreen info = Open<DCUICardInfoScreen>("CardInfo", "Panel_CardInfoScreen", Info("card", gm.Player.Inventory.GetId("bldg_tower")));
		Click(info.upgradeButton);
		// Forty frames are enough for the sequence to reach the new level without a skip; another
		// hundred let it close by itself.
		Frames(40);
		Assert.Equal("Level 2", info.upgradeSequence.transform.Find("Level").GetComponent<UILabel>().text);
		Frames(100);
		Assert.False(info.upgradeSequence.gameObject.activeSelf);
		Assert.False(info.upgradeButton.gameObject.activeSelf);
	}

	[Fact]
	public void CardInfoRowsShowTheAttributesAndCountUpAndTheCollectionIsOrdered()
	{
		Start();
		DCUICardInfoScreen info = Open<DCUICardInfoScreen>("CardInfo", "Panel_CardInfoScreen", Info("card", gm.Player.Inventory.GetId("train_car_basic")));
		DCUICardInfoAttribute[] rows = info.attributeGrid.GetComponentsInChildren<DCUICardInfoAttribute>();
		// For a train car the rows come as its level and card count, then its own stats.
		Assert.Equal(new[] { "Level", "Cards Found", "Card Slots", "Speed" }, rows.Select(row => row.nameLabel.text).ToArray());
		Assert.Equal(new[] { "2", "2.5" }, new[] { rows[0].valueLabel.text, rows[3].valueLabel.text });
		Assert.True(rows[1].valueLayout[2].activeSelf);

		// A separate row is built from the attribute prefab to test the count-up apart from the
		// screen's own rows.
		DCUICardInfoAttribute level = UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab("CardInfo_Attribute"), info.gameObject).GetComponent<DCUICardInfoAttribute>();
		level.Setup(new DCUIAttributeInfo { displayName = "!!ATTRIBUTE_LEVEL", valueString = "100", valueUpgradeDeltaString = "+20", isUpgradeAvailable = true }, true);
		Assert.Equal("+20", level.upgradeLabel.text);
		level.PlayUpgradeCountUpSequence();
		Frames(20);
		// The count-up adds the delta to the value: 100 + 20 = 120 after twenty frames.
		Assert.Equal("120", level.valueLabel.text);

		DCUICardCollectionScreen collection = Open<DCUICardCollectionScreen>("CardCollection", "Panel_CardCollection");
		string[] order = collection.grid.GetChildList().Select(child => child.GetComponent<DCUIIdentityProgressCard>().Card.ID).ToArray();
		// Pins the grid's order card by card; any change in how the screen sorts the collection
		// breaks this line.
		Assert.Equal(new[] { "hero_raptor", "gate_basic", "train_car_basic", "bldg_tower", "hero_ptera", "gadget_boulder" }, order);
	}

	/// <summary>
	/// Builds a ScreenInfo holding a single key and value, the form the info screen takes its card
	/// in.
	/// </summary>
	static CUIScreen.ScreenInfo Info(string key, object value)
	{
		CUIScreen.ScreenInfo info = new CUIScreen.ScreenInfo();
		info.Add(key, value);
		return info;
	}

	/// <summary>
	/// Opens the daily rewards the way a player does, through the town HUD's button, then runs one
	/// frame for the queued screen.
	/// </summary>
	DCUIDailyRewardController OpenDailyRewards()
	{
		gm.UIManager.GetScreen<DCUITownHUD>(DCUIScreen.TownHUD).dailyRewardButtons.SendMessage("OnClick");
		Frames(1);
		return (DCUIDailyRewardController)gm.UIManager.TopScreen();
	}

	[Fact]
	public void DailyRewardIsNoticedListsTheDaysAndClaimsToday()
	{
		Start();
		// With the reset server's save a reward is ready at start, so the HUD's badge is on.
		Assert.True(gm.UIManager.GetScreen<DCUITownHUD>(DCUIScreen.TownHUD).dailyRewardButtons.badge.activeSelf);
		DCUIDailyRewardController daily = OpenDailyRewards();
		DCDailyRewardItem[] days = daily.RewardListTbl.GetComponentsInChildren<DCDailyRewardItem>();
		// Index 0 is claimed, 1 the last claimed, 2 today and 3 locked.
		Assert.Equal(new[] { DCDailyRewardItem.ItemStatus.claimed, DCDailyRewardItem.ItemStatus.lastClaimed, DCDailyRewardItem.ItemStatus.today, DCDailyRewardItem.ItemStatus.locked },
			days.Take(4).Select(day => day.Status).ToArray());
		// After 45 frames the list has laid itself out: the today marker sits on day 2, and the
		// seven days take seven distinct positions.
		Frames(45);
		Assert.Equal(days[2].transform.localPosition, daily.TodayGiftIndicator.transform.localPosition);
		Assert.Equal(7, days.Select(day => day.transform.localPosition).Distinct().Count());
		Assert.True(daily.TodayRewardButton.gameObject.activeSelf);

		Click(daily.TodayRewardButton);
		Frames(1);
		// One frame after the claim, the collect animation's icons are already in the resources
		// display.
		Assert.NotEmpty(daily.resourcesDisplay.GetComponentsInChildren<DCUIResourceGatherItem>());
		// The server's answer comes after the collect animations' 2 s: the claim's marks show.
		Frames(60);
		Assert.True(daily.checkMark.gameObject.activeSelf && daily.ClaimedLabel.gameObject.activeSelf);
		Frames(70);
		// Coins go from 2000 to 3000, and the claim shows on both soft currencies.
		Assert.Equal(new[] { 3000, 3000 }, new[] { Amount("SOFT_1"), Amount("SOFT_2") });
		Assert.Equal(DCDailyRewardItem.ItemStatus.lastClaimed, days[2].Status);
		// The statuses move one day on: day 2 becomes the last claimed and day 3 becomes today,
		// behind the lock panel and its timer.
		Assert.Equal(DCDailyRewardItem.ItemStatus.today, days[3].Status);
		Assert.True(daily.TodayRewardLockPanel.activeSelf);
		// The timer text parses as a TimeSpan with no fraction of a second.
		Assert.Equal(0, TimeSpan.Parse(daily.TodayRewardTimerLbl.text).Ticks % TimeSpan.TicksPerSecond);
		Assert.False(gm.Player.DailyRewardManager.isDailyRewardReady);
	}

	[Fact]
	public void ADailyRewardDueLaterInTheRunIsGrantedWhenClaimed()
	{
		// Due 2 s into the run, on the one clock that the server and the client follow.
		GameServer.Server.Instance.Save["daily_reward"] = new Dictionary<string, object> { { "next_collection_index", 2 }, { "next_reward_time", TFUtils.EpochTime(GameServer.Server.Instance.Clock()) * 1000L + 2000 } };
		Start();
		Assert.False(gm.Player.DailyRewardManager.isDailyRewardReady);
		// Opened and closed before it is due, then opened again and claimed.
		Click(OpenDailyRewards().closeButton);
		Frames(75);
		DCUIDailyRewardController daily = OpenDailyRewards();
		Click(daily.TodayRewardButton);
		Frames(70);
		// The engine caught no exception during the reopen and the claim.
		Assert.Empty(Engine.Exceptions);
		Assert.Equal(new[] { 3000, 3000 }, new[] { Amount("SOFT_1"), Amount("SOFT_2") });
		Assert.Equal(DCDailyRewardItem.ItemStatus.lastClaimed, daily.RewardListTbl.GetComponentsInChildren<DCDailyRewardItem>()[2].Status);
		// The next day's notice waits for its time.
		Assert.Single(gm.Player.PendingEventLogManager.GetAllEventsOfType<DCDailyRewardsNotification>());
	}

	[Fact]
	public void AGachaDayOpensItsPackAndAnOrDayGivesTheChosenReward()
	{
		// A next_reward_time of 0 is long past, so the reward is ready at start; index 6 is the
		// last of the seven days.
		GameServer.Server.Instance.Save["daily_reward"] = new Dictionary<string, object> { { "next_collection_index", 6 }, { "next_reward_time", 0L } };
		Start();
		DCUIDailyRewardController daily = OpenDailyRewards();
		Click(daily.TodayRewardButton);
		Frames(20);
		DCUIGachaRewardSequence sequence = daily.GetComponentInChildren<DCUIGachaRewardSequence>();
		// This day opens a pack, and its reward sequence lays out two cards.
		Assert.Equal(2, sequence.cardGrid.transform.childCount);
		// Collecting the pack's cards completes the claim.
		Click(sequence.RewardCollectButton);
		Frames(70);
		Assert.Equal(125, Amount("HARD_1"));
		// After the claim at index 6, the next index wraps to 0.
		Assert.Equal(0, gm.Player.DailyRewardManager.NextCollectionIndex);

		// A second Start in the same test needs the server and engine reset again, as the
		// constructor does.
		GameServer.Server.Reset();
		Engine.Reset();
		GameServer.Server.Instance.Save["daily_reward"] = new Dictionary<string, object> { { "next_collection_index", 5 }, { "next_reward_time", 0L } };
		Start();
		daily = OpenDailyRewards();
		// On this day the today button stays hidden; the reward is taken by choosing one of the
		// offered items instead.
		Assert.False(daily.TodayRewardButton.gameObject.activeSelf);
		DCDailyRewardTodayRewardItem[] choices = daily.TodayRewardIconGrid.GetComponentsInChildren<DCDailyRewardTodayRewardItem>();
		// Picks the offered item by its resource id and presses its own choose button.
		Click(choices.First(choice => choice.Info.ResourceId == "SOFT_4").chooseButton);
		Frames(70);
		Assert.Equal(new[] { 1000, 2000 }, new[] { Amount("SOFT_3"), Amount("SOFT_4") });
	}

	[Fact]
	public void ResourceGatherSendsItsRingOfIconsToTheDestination()
	{
		Start();
		// Play is called on the prefab's component, and the icons it spawns go under the given
		// parent.
		DCUIResourceGather gather = CPrefabs.GetPrefab("UI_ResourceGather").GetComponent<DCUIResourceGather>();
		GameObject parent = new GameObject("Gather");
		float time = gather.Play("SOFT_1", parent.transform, Vector3.zero, new Vector3(100f, 0f, 0f));
		// The expected total works out to 0.79 s, checked to three decimals.
		Assert.Equal(0.2f + 7 * 0.05f + 7 * 0.02f + 0.1f, time, 3);
		DCUIResourceGatherItem[] items = parent.GetComponentsInChildren<DCUIResourceGatherItem>();
		Assert.Equal(8, items.Length);
		Assert.Equal("Icon_SOFT_1", items[0].icon.spriteName);
		Frames(13);
		// Thirteen frames in, the first icon is between 39 and 61 units from the start, about
		// halfway along the 100-unit move.
		Assert.InRange(items[0].transform.position.magnitude, 39f, 61f);
		Frames(40);
		// Forty frames later every icon has been removed from the parent.
		Assert.Equal(0, parent.transform.childCount);
	}
}
