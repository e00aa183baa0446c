using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's outpost, entered by the town HUD's outpost button, and the developers' map editor.
/// </summary>
public class OutpostTests
{
	readonly DCGameManager gm;

	public OutpostTests()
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

	static void Click(CUIScreen screen, string button)
	{
		screen.transform.Find(button).SendMessage("OnClick");
		Frames(3);
	}

	/// <summary>A tap on the building at the point, then on its strip's button.</summary>
	void ClickStrip(CUIScreen screen, Vector3 building, string button)
	{
		TestUtil.Tap(gm, building);
		Frames(1);
		Click(screen, "InteractStrip/" + screen.transform.Find("InteractStrip").GetChild(0).name + "/" + button);
	}

	DCUITownHUD TownHUD
	{
		get { return gm.UIManager.GetScreen<DCUITownHUD>(DCUIScreen.TownHUD); }
	}

	DCUIOutpostEditHUD EnterOutpost()
	{
		Click(TownHUD, "OutpostButton");
		return (DCUIOutpostEditHUD)gm.UIManager.TopScreen();
	}

	static IEnumerable<string> ServerLayout(string layout)
	{
		return ((List<object>)((Dictionary<string, object>)GameServer.Server.Instance.Save[layout])["buildings"]).Select(b => (string)((Dictionary<string, object>)b)["entity_name"]);
	}

	int Amount(string resource)
	{
		return gm.Player.ResourceManager.GetResource(resource).GetAmount();
	}

	[Fact]
	public void TheOutpostButtonLoadsTheOutpostAndBackReturnsToTown()
	{
		// The town's tower selected: the selection goes with the town.
		TestUtil.Tap(gm, new Vector3(16f, 0f, 7f));
		DCUIOutpostEditHUD hud = EnterOutpost();
		Assert.Equal(0, hud.transform.Find("InteractStrip").childCount);
		Assert.True(gm.InOutpostMode);
		Assert.Equal(new[] { "bldg_gate_0", "bldg_lumbermill_0", "bldg_tower_0" }, gm.GameState.Entities.Select(e => e.Id).OrderBy(id => id));
		Assert.Equal(new FixedMath.FixVector3(8f, 0f, 15f), gm.GameState.GetEntity("bldg_gate_0").Position);
		Assert.False(gm.UIManager.ScreenInStack(DCUIScreen.TownHUD));

		Click(hud, "TownButton");
		Assert.True(gm.InTownMode);
		Assert.Same(TownHUD, gm.UIManager.TopScreen());
		Assert.NotNull(gm.GameState.GetEntity("bldg_townhall_0"));
	}

	[Fact]
	public void RemovingTheLumberMillInTheOutpostTakesItFromTheServersOutpost()
	{
		DCUIOutpostEditHUD hud = EnterOutpost();
		ClickStrip(hud, new Vector3(4f, 0f, 5f), "Remove");
		Assert.Null(gm.GameState.GetEntity("bldg_lumbermill_0"));
		Assert.Equal(new[] { "bldg_tower", "bldg_gate" }, ServerLayout("outpost_layout"));
		Assert.Contains("bldg_lumbermill", ServerLayout("map_layout"));
	}

	[Fact]
	public void CollectingInTheOutpostCreditsTheDropsOnce()
	{
		DCUIOutpostEditHUD hud = EnterOutpost();
		int before = Amount("SOFT_2");
		TestUtil.Tap(gm, new Vector3(4f, 0f, 5f));
		Frames(15);
		Assert.Equal(new[] { 50, 50, 20 }, gm.Simulation.DropManager.Dropped.ConvertAll(d => ((DCOutpostResourceDrop)d).Amount));
		Assert.True(hud.resourcesDisplay.gameObject.activeSelf);
		Assert.Equal(before + 120, Amount("SOFT_2"));

		TestUtil.Tap(gm, new Vector3(4f, 0f, 5f));
		Frames(15);
		Assert.Equal(3, gm.Simulation.DropManager.Dropped.Count);
		Assert.Equal(before + 120, Amount("SOFT_2"));
	}

	[Fact]
	public void TheMapEditorButtonEditsTheTownsMapAndReturnsToTown()
	{
		Click(TownHUD, "MapEditorButton");
		Assert.True(gm.InEditorMode);
		CGameEntity tower = gm.GameState.GetEntity("bldg_tower_0");
		Vector3 at = new Vector3(16f, 0f, 7f);
		ClickStrip(TownHUD, at, "Upgrade");
		Assert.Equal(2, tower.CurrentUpgradeLevel);
		ClickStrip(TownHUD, at, "Downgrade");
		Assert.Equal(1, tower.CurrentUpgradeLevel);
		ClickStrip(TownHUD, at, "DefenderSlot");
		Assert.Equal("hero_ptera", tower.LookupDecorator<DCDefenderSlotDecorator>().ActiveHeroCard.ID);
		ClickStrip(TownHUD, at, "Clone");
		Assert.Equal(1, gm.GameState.GetEntity("bldg_tower_1").CurrentUpgradeLevel);

		// At level 1 the downgrade is refused.
		ClickStrip(TownHUD, at, "Downgrade");
		Assert.Equal("!!BLDG_TOWER_NAME is already at minimum level", gm.UIManager.GetScreen<CUIGameMessageScreen>("GameMessage").messageLabel.text);
		Assert.Equal(1, tower.CurrentUpgradeLevel);

		Click(TownHUD, "MapEditorButton");
		Assert.True(gm.InTownMode);
		Assert.Null(gm.GameState.GetEntity("bldg_tower_1"));
	}
}
