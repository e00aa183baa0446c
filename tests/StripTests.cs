/*
 * Tests the interact strip that the town HUD shows for a selected building. Select picks an entity
 * and runs a frame; Visible returns the sorted names of the strip's active buttons; Click sends
 * OnClick to a strip button; ConfirmPrompt presses OK on the top SimplePopupScreen and runs frames
 * for the server's reply. Each test starts a new game from a reset server, so buildings begin at
 * their saved levels, such as the mill at 2 and the town hall at 1. Switching to editor mode
 * changes which buttons are shown and what Upgrade does.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The interact strip of a selected building: which buttons show, and what each does.
/// </summary>
public class StripTests
{
	readonly DCGameManager gm;

	public StripTests()
	{
		Engine.Reset();
		GameServer.Server.Reset();
		gm = TestUtil.StartGame();
		Frames(5);
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.RunFrame();
	}

	CGameEntity Entity(string id)
	{
		return gm.GameState.GetEntity(id);
	}

	void Select(string id)
	{
		gm.EntityInteractionController.Select(gm.ViewState.FindViewEntity(Entity(id)));
		Frames(1);
	}

	Transform Strip
	{
		// The strip's buttons are the children of the InteractStrip's first child.
		get { return gm.UIManager.GetScreen<DCUITownHUD>(DCUIScreen.TownHUD).transform.Find("InteractStrip").GetChild(0); }
	}

	string[] Visible()
	{
		// Sorting makes the comparisons independent of the order of the children.
		return Strip.Cast<Transform>().Where(button => button.gameObject.activeSelf).Select(button => button.name).OrderBy(name => name).ToArray();
	}

	void Click(string button)
	{
		Strip.Find(button).SendMessage("OnClick");
		Frames(1);
	}

	void ConfirmPrompt()
	{
		// The cast throws if the top screen is not a SimplePopupScreen.
		SimplePopupScreen popup = (SimplePopupScreen)gm.UIManager.TopScreen();
		popup.okButton.SendMessage("OnClick");
		Frames(3);
	}

	[Fact]
	public void EachBuildingShowsTheButtonsItsStateAllows()
	{
		Select("bldg_lumbermill_0");
		Assert.Equal(new[] { "Info", "Store", "Upgrade" }, Visible());
		gm.Player.BuildingUpgradeManager.BeginUpgrade(Entity("bldg_lumbermill_0"), false);
		Frames(2);
		// While an upgrade runs, Upgrade is replaced by Cancel and Rush.
		Assert.Equal(new[] { "Cancel", "Info", "Rush", "Store" }, Visible());

		Select("bldg_tower_0");
		Assert.Equal(new[] { "DefenderSlot", "Info", "Store", "Upgrade" }, Visible());
		Select("bldg_townhall_0");
		Assert.Equal(new[] { "CardCollection", "Info", "QuestBoard", "Store", "Upgrade" }, Visible());
		Select("bldg_digsite_0");
		Assert.Equal(new[] { "CardGacha", "Info", "Store", "Upgrade" }, Visible());

		// Editor mode shows the editing buttons in place of the town buttons.
		gm.GameModeManager.ChangeGameMode(DCModeType.Editor, null);
		Select("bldg_tower_0");
		Assert.Equal(new[] { "Clone", "CycleLeft", "CycleRight", "DefenderSlot", "Downgrade", "Remove", "Store", "SwapBuilding", "Upgrade" }, Visible());
		// The town hall is the headquarters: never cloned, never removed.
		Select("bldg_townhall_0");
		Assert.DoesNotContain("Clone", Visible());
		Assert.DoesNotContain("Remove", Visible());
	}

	[Fact]
	public void RushAndCancelAskFirstAndRushNeedsTheGems()
	{
		CGameEntity hall = Entity("bldg_townhall_0"), mill = Entity("bldg_lumbermill_0");
		gm.Player.BuildingUpgradeManager.BeginUpgrade(hall, false);
		Frames(2);
		// Five gems, fewer than the 20 the rush costs.
		gm.Player.ResourceManager.UpdateResourcesFromDict(new Dictionary<string, object> { { "HARD_1", 5 } });
		Select(hall.Id);
		Click("Rush");
		Assert.EndsWith("HARD_1: 20", ((SimplePopupScreen)gm.UIManager.TopScreen()).bodyLabel.text);
		ConfirmPrompt();
		// The failed rush shows a message and leaves the hall at level 1.
		Assert.Equal("Not enough gems", gm.UIManager.GetScreen<CUIGameMessageScreen>("GameMessage").messageLabel.text);
		Assert.Equal(1, hall.CurrentUpgradeLevel);

		gm.Player.ResourceManager.UpdateResourcesFromDict(new Dictionary<string, object> { { "HARD_1", 100 } });
		Select(hall.Id);
		Click("Rush");
		ConfirmPrompt();
		Assert.Equal(2, hall.CurrentUpgradeLevel);
		// With 100 gems the rush succeeds, leaving 100 - 20 = 80 gems.
		Assert.Equal(80, gm.Player.ResourceManager.GetResource("HARD_1").GetAmount());

		gm.Player.BuildingUpgradeManager.BeginUpgrade(mill, false);
		Frames(2);
		Select(mill.Id);
		Click("Cancel");
		// The refund of 75 SOFT_1 and 25 SOFT_3 is half of the 150 and 50 the mill's upgrade
		// costs.
		Assert.EndsWith("SOFT_1: +75, SOFT_3: +25", ((SimplePopupScreen)gm.UIManager.TopScreen()).bodyLabel.text);
		ConfirmPrompt();
		Assert.False(gm.Player.BuildingUpgradeManager.GetUpgradeJob(mill.Id).UpgradeInProgress);
		// Confirming the cancel also clears the selection.
		Assert.Null(gm.EntityInteractionController.SelectedEntity);
	}

	[Fact]
	public void ARushedDigSiteOpensItsLevelUpPopupWhichCloses()
	{
		Select("bldg_digsite_0");
		// Upgrade opens the entity info screen; its upgrade button then begins the upgrade.
		Click("Upgrade");
		((DCUIEntityInfoScreen)gm.UIManager.TopScreen()).upgradeButton.SendMessage("OnClick");
		Frames(3);
		Select("bldg_digsite_0");
		Click("Rush");
		ConfirmPrompt();
		// Waits up to 60 frames for the level-up popup to appear.
		for (int i = 0; i < 60 && !gm.UIManager.ScreenInStack("DigsiteLevelUpPopup"); i++) Frames(1);
		CUIPopupScreen popup = (CUIPopupScreen)gm.UIManager.TopScreen();
		Assert.Equal("DigsiteLevelUpPopup", popup.Id);
		popup.closeButton.SendMessage("OnClick");
		Frames(2);
		Assert.False(gm.UIManager.ScreenInStack("DigsiteLevelUpPopup"));
		Assert.Equal(2, Entity("bldg_digsite_0").CurrentUpgradeLevel);
	}

	[Fact]
	public void UpgradeOpensTheUpgradeFormInTownAndLevelsEveryCopyInTheEditor()
	{
		Select("bldg_lumbermill_0");
		Click("Upgrade");
		DCUIEntityInfoScreen info = (DCUIEntityInfoScreen)gm.UIManager.TopScreen();
		Assert.True(info.upgradeForm.activeSelf);
		// The mill's cost to go from level 2 to 3.
		Assert.Equal("SOFT_1: 150, SOFT_3: 50", info.upgradeCostLabel.text);
		info.upgradeButton.SendMessage("OnClick");
		Frames(3);
		Assert.True(gm.Player.BuildingUpgradeManager.GetUpgradeJob("bldg_lumbermill_0").UpgradeInProgress);

		gm.GameModeManager.ChangeGameMode(DCModeType.Editor, null);
		CGameEntity tower = Entity("bldg_tower_0");
		// Adds a second tower at level 1 on tile (1, 1).
		CGameEntity copy = gm.GameState.AddBuildingToGameState("bldg_tower", 1, gm.GameState.Grid.TryGetTile(1, 1), false);
		Select(tower.Id);
		Click("Upgrade");
		// In the editor, Upgrade raises every tower, the copy included, straight to level 2 and
		// marks the editor dirty.
		Assert.Equal(new[] { 2, 2 }, new[] { tower.CurrentUpgradeLevel, copy.CurrentUpgradeLevel });
		Assert.True(((DCEditorMode)gm.GameModeManager.CurrentGameMode).IsDirty);
	}

	[Fact]
	public void TheUpgradeFormPaysTheMissingResourcesOrTheWholeLevelInGemsWhenThePlayerHasThem()
	{
		foreach (string[] spend in new[] { new[] { "SOFT_3", "-990" }, new[] { "HARD_1", "-60" } })
		{
			// Negative amounts spend resources on the server; the callback applies the updated
			// resources to the client.
			Multiplayer.Multiplayer.AddResource(SessionManager.Instance.theSession, spend[0], int.Parse(spend[1]), (ok, data) => gm.Player.ResourceManager.UpdateResourcesFromDict(TFUtils.LoadDict(data, "updated_resources")));
		}
		System.Func<string, DCUIEntityInfoScreen> form = id =>
		{
			Select(id);
			Click("Upgrade");
			return (DCUIEntityInfoScreen)gm.UIManager.TopScreen();
		};

		// 40 of the mill's 50 SOFT_3 are missing: 4 of its 40 gems.
		DCUIEntityInfoScreen info = form("bldg_lumbermill_0");
		Assert.Equal("HARD_1: 4", info.skipCostLabel.text);
		info.upgradeButton.SendMessage("OnClick");
		Frames(3);
		Assert.True(gm.Player.BuildingUpgradeManager.GetUpgradeJob("bldg_lumbermill_0").UpgradeInProgress);
		// SOFT_3 goes down to 0, and 40 - 4 leaves 36 gems.
		Assert.Equal(new[] { 0, 36 }, new[] { "SOFT_3", "HARD_1" }.Select(type => gm.Player.ResourceManager.GetResource(type).GetAmount()));

		info = form("bldg_gate_0");
		// The gate's instant upgrade costs 35 of the 36 gems, leaving 1.
		Assert.Equal("HARD_1: 35", info.instantCostLabel.text);
		info.instantButton.SendMessage("OnClick");
		Frames(3);
		Assert.Equal(2, Entity("bldg_gate_0").CurrentUpgradeLevel);

		// The tower's 40 gems are more than the 1 left: told, and nothing is spent.
		form("bldg_tower_0").instantButton.SendMessage("OnClick");
		Frames(3);
		Assert.Equal("Not enough gems", gm.UIManager.GetScreen<CUIGameMessageScreen>("GameMessage").messageLabel.text);
		Assert.Equal(1, Entity("bldg_tower_0").CurrentUpgradeLevel);
		Assert.Equal(1, gm.Player.ResourceManager.GetResource("HARD_1").GetAmount());
		// The server's saved resources also hold 1 gem.
		Assert.Equal(1L, System.Convert.ToInt64(((Dictionary<string, object>)GameServer.Server.Instance.PlayerData["resources"])["HARD_1"]));
	}

	[Fact]
	public void EditorDowngradesClonesAndRemoves()
	{
		gm.GameModeManager.ChangeGameMode(DCModeType.Editor, null);
		CGameEntity mill = Entity("bldg_lumbermill_0");
		Select(mill.Id);
		Click("Downgrade");
		// Downgrade lowers the mill from 2 to 1; a second Downgrade at level 1 only shows the
		// message.
		Assert.Equal(1, mill.CurrentUpgradeLevel);
		Select(mill.Id);
		Click("Downgrade");
		Assert.Equal("!!BLDG_LUMBERMILL_NAME is already at minimum level", gm.UIManager.GetScreen<CUIGameMessageScreen>("GameMessage").messageLabel.text);

		// The free 2 x 2 spot nearest the middle of the view.
		gm.ActiveCamera.Position = new Vector3(7f, 10f, 7f);
		// The camera looks straight down from (7, 10, 7), so the middle of the view is (7, 0, 7)
		// on the ground.
		gm.ActiveCamera.Rotation = Quaternion.Euler(90f, 0f, 0f);
		Select(mill.Id);
		Click("Clone");
		// The clone takes the next id, and its level matches the downgraded mill.
		CGameEntity clone = Entity("bldg_lumbermill_1");
		Assert.Equal(1, clone.CurrentUpgradeLevel);
		Assert.Equal(new FixedMath.FixVector3(7f, 0f, 7f), clone.Position);

		Select(clone.Id);
		Click("Remove");
		Assert.Null(Entity("bldg_lumbermill_1"));
	}

	[Fact]
	public void DefenderSlotCyclesTheHeroes()
	{
		DCDefenderSlotDecorator slot = Entity("bldg_tower_0").LookupDecorator<DCDefenderSlotDecorator>();
		// Each click moves to the next hero: raptor, then ptera, then empty, then back to raptor.
		Assert.Equal("hero_raptor", slot.ActiveHeroCard.ID);
		Select("bldg_tower_0");
		Click("DefenderSlot");
		Assert.Equal("hero_ptera", slot.ActiveHeroCard.ID);
		Click("DefenderSlot");
		Assert.Null(slot.ActiveHeroCard);
		Click("DefenderSlot");
		Assert.Equal("hero_raptor", slot.ActiveHeroCard.ID);
	}

	[Fact]
	public void InfoAndTheOtherButtonsOpenTheirScreensWithTheirInfo()
	{
		Select("bldg_tower_0");
		Click("Info");
		Frames(1);
		// The tower's Info opens the card info for its card, while the gate's Info opens the
		// entity info with the upgrade form hidden.
		Assert.Equal("bldg_tower", ((DCUICardInfoScreen)gm.UIManager.TopScreen()).Card.ID);
		Select("bldg_gate_0");
		Click("Info");
		Frames(1);
		DCUIEntityInfoScreen info = (DCUIEntityInfoScreen)gm.UIManager.TopScreen();
		Assert.Equal("Gate", info.nameLabel.text);
		Assert.False(info.upgradeForm.activeSelf);

		Select("bldg_townhall_0");
		Click("CardCollection");
		// The screen's Info carries the selected entity's name and level under these keys.
		Assert.Equal("bldg_townhall", gm.UIManager.TopScreen().Info.Get<string>("EntityName"));
		Select("bldg_digsite_0");
		Click("CardGacha");
		Assert.Equal(1, gm.UIManager.TopScreen().Info.Get<int>("Entity Level"));
		foreach (string[] button in new[] { new[] { "bldg_townhall_0", "QuestBoard", "QuestBoard" }, new[] { "bldg_townhall_0", "Store", "Store" }, new[] { "train_car_basic_0", "TrainStation", "TrainStation" } })
		{
			Select(button[0]);
			Click(button[1]);
			Assert.Equal(button[2], gm.UIManager.TopScreen().Id);
		}
	}
}
