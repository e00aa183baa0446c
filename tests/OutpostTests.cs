/*
 * Tests moving between town and the player's outpost through the HUD buttons, editing outpost
 * buildings, collecting outpost resources, and the map editor, against a reset server. Buttons are
 * clicked by their path under a screen, followed by three frames. Building actions tap the
 * building, then click a button on the interact strip's first child. Results are checked in the
 * game state, the player's outpost layout, and the server's saved layouts, which ServerLayout
 * reads as entity names.
 */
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

	/// <summary>
	/// The button is a transform path under the screen. Three frames after the click let its
	/// effects show before callers check.
	/// </summary>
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
		// The strip's first child is looked up only after the tap, since the tapped building's
		// buttons sit under it.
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
		// Reads the saved layout under the given key, such as "outpost_layout" or "map_layout",
		// and yields each building's entity_name in saved order.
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
		// The interact strip is empty on entry, and the outpost's entities get an outpost_ prefix
		// numbered per name.
		Assert.Equal(0, hud.transform.Find("InteractStrip").childCount);
		Assert.True(gm.InOutpostMode);
		Assert.Equal(new[] { "outpost_bldg_gate_0", "outpost_bldg_lumbermill_0", "outpost_bldg_tower_0", "outpost_bldg_tower_1" }, gm.GameState.Entities.Select(e => e.Id).OrderBy(id => id));
		Assert.Equal(new FixedMath.FixVector3(8f, 0f, 15f), gm.GameState.GetEntity("outpost_bldg_gate_0").Position);
		Assert.False(gm.UIManager.ScreenInStack(DCUIScreen.TownHUD));
		// The outpost's buildings have no upgrade jobs: the town tower's job is not theirs.
		TestUtil.Tap(gm, new Vector3(8f, 0f, 8f));
		Frames(1);
		// Only the active strip buttons are compared, sorted by name; Upgrade is not expected
		// among them.
		Assert.Equal(new[] { "DefenderSlot", "Info", "Remove", "Store" }, hud.transform.Find("InteractStrip").GetChild(0).Cast<Transform>().Where(b => b.gameObject.activeSelf).Select(b => b.name).OrderBy(n => n));

		Click(hud, "TownButton");
		Assert.True(gm.InTownMode);
		Assert.Same(TownHUD, gm.UIManager.TopScreen());
		Assert.NotNull(gm.GameState.GetEntity("bldg_townhall_0"));
		// A layout without a gate gets the player's gate.
		((List<object>)gm.Player.OutpostLayout["buildings"]).RemoveAt(3);
		// Entering again rebuilds the outpost from OutpostLayout, so the removed entry takes
		// effect.
		EnterOutpost();
		Assert.Equal(new FixedMath.FixVector3(8f, 0f, 15f), gm.GameState.GetEntitiesNamed("bldg_gate")[0].Position);
	}

	[Fact]
	public void EachTowerRemovedInTheOutpostLeavesBothItsLayoutsAndStaysGone()
	{
		DCUIOutpostEditHUD hud = EnterOutpost();
		ClickStrip(hud, new Vector3(8f, 0f, 8f), "Remove");
		ClickStrip(hud, new Vector3(12f, 0f, 10f), "Remove");
		Assert.Empty(gm.GameState.GetEntitiesNamed("bldg_tower"));
		// Removals reach the server's outpost layout and the player's copy, while the town's
		// map_layout keeps its tower.
		Assert.Equal(new[] { "bldg_lumbermill", "bldg_gate" }, ServerLayout("outpost_layout"));
		Assert.Equal(2, ((List<object>)gm.Player.OutpostLayout["buildings"]).Count);
		Assert.Contains("bldg_tower", ServerLayout("map_layout"));

		Click(hud, "TownButton");
		// Leaving and re-entering reloads the outpost, and the towers stay removed.
		EnterOutpost();
		Assert.Empty(gm.GameState.GetEntitiesNamed("bldg_tower"));
	}

	[Fact]
	public void CollectingInTheOutpostCreditsTheDropsOnce()
	{
		DCUIOutpostEditHUD hud = EnterOutpost();
		int before = Amount("SOFT_2");
		TestUtil.Tap(gm, new Vector3(4f, 0f, 5f));
		Frames(15);
		// The tap on the mill at (4, 0, 5) drops 50 + 50 + 20 = 120 SOFT_2. That amount is
		// credited and shown on the HUD's resource label.
		Assert.Equal(new[] { 50, 50, 20 }, gm.Simulation.DropManager.Dropped.ConvertAll(d => ((DCOutpostResourceDrop)d).Amount));
		Assert.True(hud.resourcesDisplay.gameObject.activeSelf);
		Assert.Equal(before + 120, Amount("SOFT_2"));
		Assert.Equal((before + 120).ToString(), hud.transform.Find("Resources/SOFT_2").GetComponent<UILabel>().text);

		TestUtil.Tap(gm, new Vector3(4f, 0f, 5f));
		Frames(15);
		// A second tap makes no new drops and credits nothing more.
		Assert.Equal(3, gm.Simulation.DropManager.Dropped.Count);
		Assert.Equal(before + 120, Amount("SOFT_2"));
		// The town's mill keeps its own job.
		Assert.Equal(1765000000000L, System.Convert.ToInt64(((Dictionary<string, object>)((List<object>)GameServer.Server.Instance.Save["resource_collection_jobs"])[0])["last_collection_time"]));
	}

	[Fact]
	public void TheMapEditorButtonEditsTheTownsMapAndReturnsToTown()
	{
		// The same button enters and leaves the editor.
		Click(TownHUD, "MapEditorButton");
		Assert.True(gm.InEditorMode);
		CGameEntity tower = gm.GameState.GetEntity("bldg_tower_0");
		Vector3 at = new Vector3(16f, 0f, 7f);
		ClickStrip(TownHUD, at, "Upgrade");
		// Upgrade raises the tower to 2 and downgrade brings it back to 1. The defender slot fills
		// with hero_ptera, and the clone appears as bldg_tower_1 at level 1.
		Assert.Equal(2, tower.CurrentUpgradeLevel);
		ClickStrip(TownHUD, at, "Downgrade");
		Assert.Equal(1, tower.CurrentUpgradeLevel);
		ClickStrip(TownHUD, at, "DefenderSlot");
		Assert.Equal("hero_ptera", tower.LookupDecorator<DCDefenderSlotDecorator>().ActiveHeroCard.ID);
		ClickStrip(TownHUD, at, "Clone");
		Assert.Equal(1, gm.GameState.GetEntity("bldg_tower_1").CurrentUpgradeLevel);

		// At level 1 the downgrade is refused.
		ClickStrip(TownHUD, at, "Downgrade");
		// The refusal message names the tower by its raw key, !!BLDG_TOWER_NAME.
		Assert.Equal("!!BLDG_TOWER_NAME is already at minimum level", gm.UIManager.GetScreen<CUIGameMessageScreen>("GameMessage").messageLabel.text);
		Assert.Equal(1, tower.CurrentUpgradeLevel);

		Click(TownHUD, "MapEditorButton");
		Assert.True(gm.InTownMode);
		// Back in town, the editor's clone is absent from the game state.
		Assert.Null(gm.GameState.GetEntity("bldg_tower_1"));
	}
}
