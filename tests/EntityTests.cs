/*
 * Tests the entity system in a started game. Test entities are built from blueprints added at run
 * time, and each carries TestFlag OR'd with a team flag, so queries filtered on that bit see only
 * them. Decorators come from a blueprint's Decorators list through CDecoratorFactory, or are built
 * directly on a view entity. The tests then run frames and check positions, colours, child objects
 * and destruction.
 */
using System;
using System.Collections.Generic;
using FixedMath;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 5: the entity system, from the start: the decorator factory, the quad tree, the parent,
/// sprite and debug decorators, attach points and the egg.
/// </summary>
public class EntityTests
{
	/// <summary>
	/// Bit the test entities carry, which the town's entities do not.
	/// </summary>
	const int TestFlag = CGlobals.EntityFlag_GameSpecific_7;

	public EntityTests()
	{
		Engine.Reset();
	}

	/// <summary>
	/// Its attribute limits it to outpost mode, so the factory leaves it off an entity made in the
	/// town.
	/// </summary>
	[ValidGameModes(GameMode.OUTPOST)]
	public class OutpostOnlyDecorator : CGameEntityDecorator
	{
		public OutpostOnlyDecorator(CGameEntity toDecorate) : base(toDecorate)
		{
		}
	}

	static DCGameState StartGame()
	{
		return TestUtil.StartGame().GameState;
	}

	/// <summary>
	/// Registers a blueprint whose only datum is its list of decorator names. An empty list gives a
	/// bare entity.
	/// </summary>
	static void AddBlueprint(string name, params string[] decorators)
	{
		CBlueprint bp = new CBlueprint();
		bp.AddDatum("Decorators", new List<string>(decorators));
		DCGameManager.Instance.BlueprintManager.AddBlueprint(name, bp);
	}

	/// <summary>
	/// The flags combine TestFlag with the team. The float coordinates become a fixed-point vector.
	/// </summary>
	static CGameEntity Create(string name, float x, float z, uint team)
	{
		return DCGameManager.Instance.GameState.CreateNewEntity(TestFlag | (int)team, name, new FixVector3(x, 0f, z), FixQuaternion.identity, 1);
	}

	static void RunFrames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.RunFrame();
		}
	}

	[Fact]
	public void FactoryBuildsRegisteredDecoratorsOnlyInTheirModes()
	{
		StartGame();
		CDecoratorFactory.AddDecorators(new Dictionary<string, Type> { { "GameD_OutpostOnly", typeof(OutpostOnlyDecorator) } });
		AddBlueprint("test_ent", "GameD_Rush", "GameD_OutpostOnly");

		CGameEntity entity = Create("test_ent", 0f, 0f, CGameEntity.EntityFlags.Friendly);

		Assert.True(entity.HasDecorator<CRushDecorator>());
		Assert.False(entity.HasDecorator<OutpostOnlyDecorator>());
		Assert.False(CDecoratorFactory.DecoratorAllowedInModes("GameD_OutpostOnly", GameModeManager.TOWN));
		Assert.True(CDecoratorFactory.DecoratorAllowedInModes("GameD_OutpostOnly", GameModeManager.OUTPOST));
		Exception e = Assert.Throws<Exception>(() => CDecoratorFactory.NewDecorator("GameD_Nope", entity));
		Assert.Contains("GameD_Nope", e.Message);
	}

	[Fact]
	public void QuadTreeFindsEntitiesInRadiusBoundsNearPointAndClosest()
	{
		DCGameState state = StartGame();
		AddBlueprint("test_qt");
		AddBlueprint("test_qt_enemy");
		CGameEntity a = Create("test_qt", 0f, 0f, CGameEntity.EntityFlags.Friendly);
		CGameEntity b = Create("test_qt", 3f, 0f, CGameEntity.EntityFlags.Friendly);
		CGameEntity c = Create("test_qt_enemy", 1f, 1f, CGameEntity.EntityFlags.Enemy);
		CGameEntity d = Create("test_qt", 20f, 20f, CGameEntity.EntityFlags.Friendly);
		RunFrames(1);
		CQuadTree tree = state.EntityQuadTree;

		// Within 2 of the origin: a at distance 0 and c at about 1.41. b, at 3, is outside.
		Assert.Equal(new[] { a, c }, tree.GetEntitiesInRadius(FixVector3.zero, (Fix64)2, TestFlag));
		// The box centred on b holds only b.
		Assert.Equal(new[] { b }, tree.GetEntitesInBounds(new FixBounds(new FixVector3(3f, 0f, 0f), new FixVector3(2f, 2f, 2f)), TestFlag, CQuadTree.CollisionType.Position));
		// Rotated 45 degrees about y, the box's long axis runs along the line x = z, through a and
		// c. b lies about 2.12 off that line, and d, though on it, is about 28 along, beyond the
		// box's length.
		FixOrientedBounds diagonal = new FixOrientedBounds(FixVector3.zero, new FixVector3(0.5f, 2f, 10f), (FixQuaternion)Quaternion.Euler(0f, 45f, 0f));
		Assert.Equal(new[] { a, c }, tree.GetEntitesInBounds(diagonal, TestFlag, CQuadTree.CollisionType.Position));
		Assert.Contains(d, tree.GetNearbyEntities(new FixVector3(20f, 0f, 20f), TestFlag));
		// c is closer to a than b is (about 1.41 against 3), but it is only returned once its
		// blueprint name is in the set.
		Assert.Same(b, tree.FindClosestEntity(a, new HashSet<string> { "test_qt" }, TestFlag));
		Assert.Same(c, tree.FindClosestEntity(a, new HashSet<string> { "test_qt", "test_qt_enemy" }, TestFlag));
	}

	[Fact]
	public void ParentKeepsItsChildAtTheOffsetAndDestroysIt()
	{
		DCGameState state = StartGame();
		AddBlueprint("test_parent", "GameD_ParentEntity");
		AddBlueprint("test_child");
		CGameEntity parent = Create("test_parent", 1f, 1f, CGameEntity.EntityFlags.Friendly);
		CParentEntityDecorator decorator = parent.LookupDecorator<CParentEntityDecorator>();

		decorator.CreateChildEntity(TestFlag, "test_child", 1);
		// The offset is set after the child exists. Moving the parent then places the child at
		// parent plus offset: (5,0,2) + (0,1,0).
		decorator.ChildPositionOffset = new FixVector3(0f, 1f, 0f);
		parent.Position = new FixVector3(5f, 0f, 2f);
		CGameEntity child = decorator.Child;
		Assert.Equal(new FixVector3(5f, 1f, 2f), child.Position);

		// Destroying the parent destroys its child too, and both are gone from the game state
		// after a frame.
		parent.Destroy();
		RunFrames(1);
		Assert.True(child.Destroyed);
		Assert.Null(state.GetEntity(child.Id));
		Assert.Null(state.GetEntity(parent.Id));
	}

	[Fact]
	public void SpriteFadesInAndOutOnItsTimers()
	{
		StartGame();
		AddBlueprint("test_sprite");
		CGameEntity entity = Create("test_sprite", 0f, 0f, CGameEntity.EntityFlags.Friendly);
		CViewEntity view = DCGameManager.Instance.ViewState.FindViewEntity(entity);
		SpriteRenderer sprite = new GameObject("sprite").AddComponent<SpriteRenderer>();
		// The decorator's fades show on the colour of this sprite under the view's game object.
		sprite.transform.SetParent(view.GameObject.transform, false);
		CBlueprint bp = new CBlueprint();
		bp.AddDatum("SpriteColor", new Color32(255, 0, 0, 255));
		bp.AddDatum("FadeInStart", 0f);
		bp.AddDatum("FadeInLength", 1f);
		bp.AddDatum("FadeOutStart", 2f);
		bp.AddDatum("FadeOutLength", 1f);
		CSpriteDecorator decorator = new CSpriteDecorator(view);
		decorator.LoadFromBlueprint(bp);
		view.AddDecorator(decorator);

		// At 30 frames per second, 15 frames is 0.5 s, halfway up the fade in. The next 30 bring
		// the total to 1.5 s, fully shown between the fades. The last 60 reach 3.5 s, past the end
		// of the fade out at 3 s.
		RunFrames(15);
		Assert.InRange(sprite.color.a, 0.3f, 0.7f);
		RunFrames(30);
		Assert.Equal(1f, sprite.color.a);
		// The Color32 channel of 255 comes back as 1 in the float colour.
		Assert.Equal(1f, sprite.color.r);
		RunFrames(60);
		Assert.Equal(0f, sprite.color.a);
	}

	[Fact]
	public void DebugVisualizerShowsItsSphereUntilTheEntityGoes()
	{
		StartGame();
		AddBlueprint("test_debug");
		CGameEntity entity = Create("test_debug", 0f, 0f, CGameEntity.EntityFlags.Friendly);
		CViewEntity view = DCGameManager.Instance.ViewState.FindViewEntity(entity);

		// Constructing the decorator on the view is enough to add the debug_health sphere under
		// its root.
		new CDebugVisualizerDecorator(view);
		Transform sphere = view.RootGameObject.transform.Find("debug_health");
		Assert.NotNull(sphere);
		Assert.Equal(new Vector3(0f, 2f, 0f), sphere.localPosition);
		Assert.Equal(Color.black, sphere.GetComponent<Renderer>().material.GetColor("_Color"));

		entity.Destroy();
		RunFrames(1);
		// Unity's overloaded equality makes a destroyed object compare equal to null, which a
		// plain reference check would not see.
		Assert.True(sphere.gameObject == null);
	}

	[Fact]
	public void AttachPointsAreFoundByNameAndType()
	{
		StartGame();
		AddBlueprint("test_attach");
		CGameEntity entity = Create("test_attach", 3f, 4f, CGameEntity.EntityFlags.Friendly);
		CViewEntity view = DCGameManager.Instance.ViewState.FindViewEntity(entity);
		DCAttachPoint health = new GameObject("HealthBarPoint").AddComponent<DCAttachPoint>();
		health.type = DCAttachPoint.Type.HealthBar;
		health.transform.SetParent(view.GameObject.transform, false);
		health.transform.localPosition = new Vector3(0f, 2f, 0f);

		AttachPointInfo info;
		// The attach point is a child of the view's game object, found both by its GameObject name
		// and by its type.
		Assert.True(DCAttachPoint.TryGetAttach(view, "HealthBarPoint", out info));
		Assert.Equal(new Vector3(0f, 2f, 0f), info.localPoint);
		Assert.True(DCAttachPoint.TryGetAttach(view, DCAttachPoint.Type.HealthBar, out info));
		Assert.Equal(new Vector3(0f, 2f, 0f), info.localPoint);
		Assert.False(DCAttachPoint.Exists(view, DCAttachPoint.Type.Label));
	}

	[Fact]
	public void EggShakesHatchesAndGrowsAfterItsDelayInSimulationTime()
	{
		StartGame();
		GameObject go = new GameObject("egg");
		Animator animator = go.AddComponent<Animator>();
		DCEgg egg = go.AddComponent<DCEgg>();
		// The shell starts hidden so that Shake's showing of it can be checked.
		egg.eggObj = new GameObject("shell");
		egg.eggObj.SetActive(false);
		egg.hatchParticle = new GameObject("hatch").AddComponent<ParticleSystem>();
		// The grow delay is in seconds of simulation time. 20 frames (about 0.67 s at 30 frames
		// per second) is too early, and 40 (about 1.33 s) is past it.
		egg.growDelay = 1f;

		egg.Shake();
		Assert.True(egg.eggObj.activeSelf);
		Assert.True(animator.IsTriggerSet(DCEgg.AnimHash_Shake));

		egg.Hatch();
		Assert.False(egg.eggObj.activeSelf);
		Assert.True(egg.hatchParticle.isPlaying);
		RunFrames(20);
		Assert.False(egg.eggObj.activeSelf);
		RunFrames(20);
		Assert.True(egg.eggObj.activeSelf);
		Assert.True(animator.IsTriggerSet(DCEgg.AnimHash_Grow));
	}
}
