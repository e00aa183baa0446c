using System.Collections.Generic;
using FixedMath;
using Pathfinding;
using UnityEngine;
using Xunit;

/// <summary>
/// The world the start builds: game modes, the loaders, the grid, pathfinding and the cameras.
/// </summary>
public class WorldTests
{
	public WorldTests()
	{
		// xUnit builds a new instance for each test, so every test starts from a reset engine.
		Engine.Reset();
	}

	static DCGameManager StartGame()
	{
		DCGameManager gm = TestUtil.StartGame();
		// Every test relies on the start ending in town mode.
		Assert.True(gm.InTownMode);
		return gm;
	}

	static Dictionary<string, object> Entry(string entityName, int? column, int? row)
	{
		Dictionary<string, object> entry = new Dictionary<string, object>();
		entry["entity_name"] = entityName;
		entry["current_upgrade_level"] = 1;
		if (column.HasValue)
		{
			entry["column"] = column.Value;
			// A column without a row throws here; an entry without a column writes neither key.
			entry["row"] = row.Value;
		}
		return entry;
	}

	static Dictionary<string, object> Layout(params Dictionary<string, object>[] buildings)
	{
		Dictionary<string, object> layout = new Dictionary<string, object>();
		layout["version"] = 21;
		layout["buildings"] = new List<object>(buildings);
		return layout;
	}

	/// <summary>
	/// A 16 × 16 battlefield with its gate at (8, 0, 15) and one enhancer of radius 4.
	/// </summary>
	static AttackSceneData Battlefield()
	{
		AttackSceneData data = ScriptableObject.CreateInstance<AttackSceneData>();
		data.grid.width = 16;
		data.grid.length = 16;
		data.gate.name = "bldg_gate";
		data.gate.position = new FixVector3(8f, 0f, 15f);
		GroupedEnhancerModels enhancer = new GroupedEnhancerModels();
		enhancer.entityModel.name = "bldg_enhancer";
		enhancer.entityModel.position = new FixVector3(3f, 0f, 3f);
		// The radius is set through the private field; it comes back as the enhancer's trigger
		// radius of 4.
		TestUtil.Set(enhancer.enhancerModel, "m_radius", 4f);
		data.enhancers = new GroupedEnhancerModels[] { enhancer };
		return data;
	}

	static CGameEntity Single(string entityName)
	{
		// Fails unless exactly one entity has the name.
		return Assert.Single(DCGameManager.Instance.GameState.GetEntitiesNamed(entityName));
	}

	/// <summary>
	/// The node of the grid graph whose square holds the point.
	/// </summary>
	static GridNode Node(GridGraph graph, Vector3 point)
	{
		foreach (GridNode node in graph.nodes)
		{
			// A strict half-node test: a point exactly on a node border matches no node.
			if (Mathf.Abs(node.position.x - point.x) < graph.nodeSize * 0.5f && Mathf.Abs(node.position.z - point.z) < graph.nodeSize * 0.5f)
			{
				return node;
			}
		}
		// Callers read Walkable at once, so a point off the graph fails with a null reference.
		return null;
	}

	static bool Has(CGameEntity entity, uint flag)
	{
		// True when any bit of the flag is set.
		return (entity.Flags & flag) != 0;
	}

	[Fact]
	public void StartBuildsTheTownFromItsLayoutAndTicksTheWorld()
	{
		DCGameManager gm = StartGame();
		DCGameState state = gm.GameState;

		CGameEntity hall = Single("bldg_townhall");
		DCBuildingDecorator building = hall.LookupDecorator<DCBuildingDecorator>();
		Assert.Same(state.Grid.TryGetTile(10, 10), building.RootTile);
		// Root tile (10, 10) plus half of a three-tile footprint gives 11.5 on both axes.
		Assert.Equal(new FixVector3(11.5f, 0f, 11.5f), hall.Position);
		Assert.False(state.Grid.TryGetTile(12, 12).IsEmpty);
		Assert.True(state.Grid.TryGetTile(13, 10).IsEmpty);
		Assert.NotNull(hall.LookupDecorator<CRushDecorator>());
		Assert.NotNull(gm.ViewState.FindViewEntity(hall));

		// The train in the saved layout is dropped: the loader makes the train itself.
		Assert.Same(Single("train_car_basic"), Assert.Single(state.FriendlyTrain));

		Assert.False(state.Grid.TryGetTile(21, 21).IsEmpty);
		Assert.Single(state.LineOfSightBlockers);
		Assert.Single(state.TarPits);
		Assert.Equal(DCGridTile.TileFlags.Restrict_Nest, state.Grid.TryGetTile(21, 2).Flags);

		Fix64 time = gm.Simulation.Time;
		Engine.RunFrame();
		// One frame advances the simulation by exactly one timestep.
		Assert.Equal(time + gm.Simulation.Timestep, gm.Simulation.Time);
	}

	[Fact]
	public void OutpostLoaderPlacesTheLayoutMovesTheGateAndAddsEnhancers()
	{
		DCGameManager gm = StartGame();
		DCEnvironment environment = new DCEnvironment(Battlefield());

		new DCOutpostGameStateLoader().Load(gm.GameState, environment,
			Layout(Entry("bldg_tower", 2, 3), Entry("bldg_gate", 6, 6), Entry("bldg_trainingfield", null, null)));

		CGameEntity tower = Single("bldg_tower");
		// Column 2, row 3 in the layout is expected to land at (3, 0, 4).
		Assert.Equal(new FixVector3(3f, 0f, 4f), tower.Position);
		Assert.True(Has(tower, CGameEntity.EntityFlags.Friendly));
		// An entry without column and row gets no tile and stays at the origin.
		Assert.Equal(FixVector3.zero, Single("bldg_trainingfield").Position);

		CGameEntity gate = Single("bldg_gate");
		// The gate ignores its layout tile (6, 6) and takes the battlefield's gate position,
		// holding no tile.
		Assert.Equal(new FixVector3(8f, 0f, 15f), gate.Position);
		Assert.Null(gate.LookupDecorator<DCBuildingDecorator>().RootTile);
		Assert.True(gm.GameState.Grid.TryGetTile(6, 6).IsEmpty);
		Assert.Equal("bldg_gate", gm.GameState.GateEntityName);

		CGameEntity enhancer = Single("bldg_enhancer");
		Assert.Equal((Fix64)4, enhancer.LookupDecorator<DCTriggerRadiusDecorator>().Radius);
		Assert.True(Has(enhancer, CGameEntity.EntityFlags.Friendly));
		Assert.Empty(gm.GameState.GetEntitiesNamed("train_car_basic"));
	}

	[Fact]
	public void ReplayLoaderMakesTheSavedBaseTheEnemy()
	{
		DCGameManager gm = StartGame();
		gm.GameModeManager.ChangeGameMode(DCModeType.Replay, null);
		((DCReplayMode)gm.GameModeManager.CurrentGameMode).CachedReplayData.loadout = new DCLoadout();

		new DCReplayGameStateLoader().Load(gm.GameState, new DCEnvironment(Battlefield()),
			Layout(Entry("bldg_tower", 2, 3), Entry("bldg_gate", 6, 6)));

		CGameEntity tower = Single("bldg_tower");
		Assert.True(Has(tower, CGameEntity.EntityFlags.Enemy));
		Assert.False(Has(tower, CGameEntity.EntityFlags.Friendly));
		Assert.True(Has(Single("bldg_enhancer"), CGameEntity.EntityFlags.Enemy));
		// The saved base turns enemy while the attacking train stays friendly.
		Assert.True(Has(Single("train_car_basic"), CGameEntity.EntityFlags.Friendly));
		Assert.Equal(new FixVector3(8f, 0f, 15f), Single("bldg_gate").Position);
	}

	[Fact]
	public void SimpleLoaderMakesTheGateFromThePlayersGateCard()
	{
		DCGameManager gm = StartGame();
		DCGateCardIdentity gateCard = new DCGateCardIdentity("gate_basic", 2,
			new DCCardIdentity.SpawnEntityInfo[] { new DCCardIdentity.SpawnEntityInfo("bldg_gate", 2) });
		gm.Player.Inventory.Add(gateCard);
		gm.Player.GateCardID = "gate_basic";
		AttackSceneData data = Battlefield();
		// The scene's level 3 is expected to win over the card's level 2.
		data.gate.level = 3;

		new DCSimpleGameStateLoader().Load(gm.GameState, new DCEnvironment(data), null);

		CGameEntity gate = Single("bldg_gate");
		Assert.Equal(new FixVector3(8f, 0f, 15f), gate.Position);
		Assert.Equal(3, gate.CurrentUpgradeLevel);
		Assert.Same(gateCard, gm.GameState.GateCard);
		// Unlike the outpost loader, this loader leaves the gate entity name unset.
		Assert.Null(gm.GameState.GateEntityName);
		Assert.Single(gm.GameState.FriendlyTrain);
	}

	[Fact]
	public void PathfindingAreasChangeTheWalkabilityOfTheGridGraph()
	{
		DCGameManager gm = StartGame();
		// The first graph is taken as the grid graph; the cast throws if it is another kind.
		GridGraph graph = (GridGraph)Object.FindObjectOfType<AstarPath>().astarData.graphs[0];
		Assert.Equal(24, graph.width);
		Assert.True(Node(graph, new Vector3(5.5f, 0f, 5.5f)).Walkable);

		// The box centred at (5, 1, 5) with size 2 is expected to span x 4 to 6, so the node at
		// 4.5 is blocked and the one at 6.5 is not.
		gm.Pathfinding.UpdateArea(new FixOrientedBounds(new FixVector3(5f, 1f, 5f), new FixVector3(2f, 2f, 2f), FixQuaternion.identity), false);
		Assert.False(Node(graph, new Vector3(4.5f, 0f, 5.5f)).Walkable);
		Assert.True(Node(graph, new Vector3(6.5f, 0f, 5.5f)).Walkable);

		// Only the unit square from 4 to 5 turns walkable again; the node at 5.5 stays blocked by
		// the box above.
		gm.Pathfinding.UpdateArea(new Vector3[] { new Vector3(4f, 0f, 4f), new Vector3(4f, 0f, 5f), new Vector3(5f, 0f, 5f), new Vector3(5f, 0f, 4f) }, true, true);
		Assert.True(Node(graph, new Vector3(4.5f, 0f, 4.5f)).Walkable);
		Assert.False(Node(graph, new Vector3(5.5f, 0f, 5.5f)).Walkable);

		// A convex shape takes its points in any order.
		GraphUpdateShape shape = new GraphUpdateShape();
		shape.convex = true;
		// The corners are listed out of order; the hull still spans 10 to 12, so 11.5 falls inside
		// and 12.5 outside.
		shape.points = new Vector3[] { new Vector3(10f, 0f, 10f), new Vector3(12f, 0f, 12f), new Vector3(10f, 0f, 12f), new Vector3(12f, 0f, 10f) };
		gm.Pathfinding.UpdateArea(shape, false);
		Assert.False(Node(graph, new Vector3(11.5f, 0f, 10.5f)).Walkable);
		Assert.True(Node(graph, new Vector3(12.5f, 0f, 10.5f)).Walkable);
	}

	[Fact]
	public void BuildingsCoverTheirFootprintAndTheMovedGateFreesItsNodes()
	{
		DCGameManager gm = StartGame();
		Engine.RunFrame();
		// The town hall covers columns and rows 10 to 12.
		Assert.Contains(Single("bldg_townhall"), gm.GameState.EntityQuadTree.GetEntitiesInRadius(new FixVector3(12.6f, 0f, 11.5f), (Fix64)0.1f, (int)CGameEntity.EntityFlags.Friendly, CQuadTree.CollisionType.Bounding_Sphere));

		GridGraph graph = (GridGraph)Object.FindObjectOfType<AstarPath>().astarData.graphs[0];
		// The gate blocks the nodes under it from the start.
		CGameEntity gate = Single("bldg_gate");
		// The gate blocks the nodes at 10.5 and 11.5 but not the one at 12.5.
		Assert.False(Node(graph, new Vector3(10.5f, 0f, 1.5f)).Walkable);
		Assert.False(Node(graph, new Vector3(11.5f, 0f, 1.5f)).Walkable);
		Assert.True(Node(graph, new Vector3(12.5f, 0f, 1.5f)).Walkable);

		// Warping releases the old nodes and blocks the nodes at 4.5 and 5.5 around the new spot.
		gate.LookupDecorator<DCBuildingDecorator>().InvalidateTilePositionWarpTo(new FixVector3(5f, 0f, 5.5f), FixQuaternion.identity);
		Assert.True(Node(graph, new Vector3(10.5f, 0f, 1.5f)).Walkable);
		Assert.True(Node(graph, new Vector3(11.5f, 0f, 1.5f)).Walkable);
		Assert.False(Node(graph, new Vector3(4.5f, 0f, 5.5f)).Walkable);
		Assert.False(Node(graph, new Vector3(5.5f, 0f, 5.5f)).Walkable);
	}

	[Fact]
	public void TownBuildingKeepsItsDefender()
	{
		StartGame();
		Assert.Equal("hero_raptor", Single("bldg_tower").LookupDecorator<DCDefenderSlotDecorator>().ActiveHeroCard.ID);
	}

	[Fact]
	public void ActiveByGameModeShowsTheObjectOfTheCurrentMode()
	{
		StartGame();
		DCActiveByGameMode town = new GameObject("Town Only").AddComponent<DCActiveByGameMode>();
		town.mode = DCActiveByGameMode.Mode.Town;
		town.activeGO = new GameObject("Shown");
		town.inactiveGO = new GameObject("Hidden");
		Engine.RunFrame();
		Assert.True(town.activeGO.activeSelf);
		Assert.False(town.inactiveGO.activeSelf);

		// An opponent is selected before attacker combat mode is entered.
		DCGameManager.Instance.Player.OpponentManager.LastSelectedOpponent = DCGameManager.Instance.Player.OpponentManager.OpponentList[0];
		DCGameManager.Instance.GameModeManager.ChangeGameMode(DCModeType.AttackerCombat, null);
		town.mode = DCActiveByGameMode.Mode.Outpost;
		// The mode change is checked without running a frame.
		town.Apply();
		Assert.False(town.activeGO.activeSelf);
		Assert.True(town.inactiveGO.activeSelf);
	}

	[Fact]
	public void ToggleDisplayHidesAndShowsTheUICameras()
	{
		DCGameManager gm = StartGame();
		GameObject game = gm.ActiveCamera.UnityCamera.gameObject, world = gm.WorldUICamera.UnityCamera.gameObject;
		GameObject ui = GameObject.Find("UI Camera");

		// Setting the flag changes the cameras at once, with no frame in between.
		DCToggleDisplay.isUIWorldHidden = true;
		Assert.False(world.activeSelf);
		Assert.True(game.activeSelf && ui.activeSelf);
		DCToggleDisplay.isUIHidden = true;
		Assert.False(ui.activeSelf);
		Assert.True(game.activeSelf);
		DCToggleDisplay.isUIWorldHidden = false;
		// These flags are static and outlive the test, so both are cleared here.
		DCToggleDisplay.isUIHidden = false;
		Assert.True(world.activeSelf && ui.activeSelf);
	}

	[Fact]
	public void MimeCameraFollowsTheGameCameraAndTheBillboardFacesIt()
	{
		DCGameManager gm = StartGame();
		CCamera mime = gm.WorldUICamera;
		gm.ActiveCamera.Position = new Vector3(1f, 20f, -5f);
		gm.ActiveCamera.Rotation = Quaternion.Euler(50f, 30f, 0f);
		gm.ActiveCamera.Zoom = 35f;
		Assert.Equal(gm.ActiveCamera.Position, mime.Position);
		Assert.Equal(35f, mime.Zoom);

		DCUIWorldWidgetBillboard widget = new GameObject("Widget").AddComponent<DCUIWorldWidgetBillboard>();
		Assert.True(Vector3.Distance(mime.Rotation * Vector3.forward, widget.transform.forward) < 1e-4f);
		Assert.True(Vector3.Distance(mime.Rotation * Vector3.up, widget.transform.up) < 1e-4f);
	}

	[Fact]
	public void BlobShadowRegistersWhileEnabled()
	{
		DCGameManager gm = StartGame();
		GameObject view = gm.ViewState.FindViewEntity(Single("bldg_townhall")).GameObject;
		CBlobShadow shadow = new GameObject("Shadow").AddComponent<CBlobShadow>();
		shadow.transform.SetParent(view.transform, false);
		Engine.RunFrame();
		Assert.Equal(1, CBlobShadowManager.ShadowCount);
		Assert.Equal(0, shadow.spriteIndex);
		// The root two is checked to four decimal places.
		Assert.Equal(Mathf.Sqrt(2f), shadow.diagLength, 4);

		// Deactivating the parent unregisters the shadow at once.
		view.SetActive(false);
		Assert.Equal(0, CBlobShadowManager.ShadowCount);
	}
}
