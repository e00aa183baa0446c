/*
 * Checks how the game loads and serves its blueprints, prefabs and pooled view instances, and how
 * it classifies entities. Each test resets the Engine in the constructor and starts a game through
 * TestUtil, passing log so the startup messages can be inspected; the server is not reset here.
 * Tests then call the blueprint manager, CPrefabs and ComponentCache directly, comparing objects
 * by identity where caching is what is being checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 4: blueprints, the prefab registry, the component cache and entity kinds, from the start.
/// </summary>
public class BlueprintTests
{
	/// <summary>
	/// StartGame fills this with the game's log lines; the removal test also adds Debug messages to
	/// it.
	/// </summary>
	readonly List<string> log = new List<string>();

	public BlueprintTests()
	{
		Engine.Reset();
	}

	CBlueprintManager StartGame()
	{
		return TestUtil.StartGame(log).BlueprintManager;
	}

	[Fact]
	public void StartRegistersTheBlueprintsAndPostProcessesThemOnce()
	{
		CBlueprintManager bm = StartGame();
		// Exactly one post-processing line must appear, so startup must not post-process twice.
		Assert.Single(log.FindAll(line => line.StartsWith("Blueprints post-processed")));
		foreach (string name in new[] { "bldg_townhall", "bldg_lumbermill", "bldg_tower", "bldg_gate", "train_car_basic", "hero_raptor", "enemy_compy" })
		{
			Assert.NotNull(bm.GetBlueprint(name));
			Assert.NotNull(bm.GetBlueprint(name + "_view"));
		}
		// The resident raptor has only the combat decorator and reuses the base raptor's view
		// prefab.
		Assert.Equal(new List<string> { "GameD_Combat" }, bm.GetBlueprint("hero_raptor_resident").GetDatum<List<string>>("Decorators"));
		Assert.Equal("hero_raptor_view", bm.GetBlueprint("hero_raptor_resident_view").GetDatum<string>("Prefab"));
		Assert.Equal((FixedMath.Fix64)1.5m, bm.GetBlueprint("bldg_tower").GetDatum<FixedMath.Fix64>("Splash Radius"));
		Assert.Equal(3, bm.GetBlueprint("bldg_tower").GetDatum<int>("Splash Hit Limit"));
		Assert.Equal(new FixedMath.FixVector3(1f, 1f, 2f), bm.GetBlueprint("hero_raptor").GetDatum<FixedMath.FixVector3>("BoundsSize"));
	}

	[Fact]
	public void BlueprintManagerGetsFiltersAddsAndRemoves()
	{
		CBlueprintManager bm = StartGame();
		CBlueprint tower = bm.GetBlueprint("bldg_tower");
		Assert.Equal("!!BLDG_TOWER_NAME", tower.GetDatum<string>("Display Name"));
		// An unknown name gives null rather than throwing, and TryGetBlueprint below sets its out
		// value to null.
		Assert.Null(bm.GetBlueprint("bldg_missing"));

		CBlueprint found;
		Assert.True(bm.TryGetBlueprint("bldg_tower", out found));
		Assert.Same(tower, found);
		Assert.False(bm.TryGetBlueprint("bldg_missing", out found));
		Assert.Null(found);

		// The blueprint is created with its Name datum once; later calls, and calls for an
		// existing name, return the registered object.
		CBlueprint made = bm.GetExistingOrNewBlueprint("bldg_new");
		Assert.Equal("bldg_new", made.GetDatum<string>("Name"));
		Assert.Same(made, bm.GetExistingOrNewBlueprint("bldg_new"));
		Assert.Same(tower, bm.GetExistingOrNewBlueprint("bldg_tower"));

		// Only the tower has a Splash Radius datum.
		Assert.Equal(new[] { tower }, bm.GetBlueprints("Splash Radius"));
		List<CBlueprint> fixedInPlace = bm.GetBlueprints("Player Can Remove", false);
		Assert.Equal(3, fixedInPlace.Count);
		Assert.Contains(bm.GetBlueprint("bldg_townhall"), fixedInPlace);
		Assert.Contains(bm.GetBlueprint("bldg_gate"), fixedInPlace);

		CBlueprint replacement = new CBlueprint();
		// Adding under an existing name replaces the blueprint.
		bm.AddBlueprint("bldg_tower", replacement);
		Assert.Same(replacement, bm.GetBlueprint("bldg_tower"));

		bm.RemoveBlueprint("bldg_tower");
		Assert.Null(bm.GetBlueprint("bldg_tower"));
		// Debug.MessageLogged is static, so the handler is removed right after the call; left
		// attached, it would keep writing later messages into this test's log.
		Action<LogType, string> watch = (type, text) => log.Add(type + ": " + text);
		Debug.MessageLogged += watch;
		bm.RemoveBlueprint("bldg_tower");
		Debug.MessageLogged -= watch;
		Assert.Contains("Error: Tried to remove a blueprint but we can't find it. name: bldg_tower", log);
	}

	[Fact]
	public void PrefabsComeFromTheManifestsAndAreCached()
	{
		StartGame();
		string overridePath = Path.Combine("Test", "prefab_manifest_override.json");
		// The file is written under streamingAssetsPath, while Initialize is given the path
		// relative to it.
		string overrideFile = Path.Combine(Application.streamingAssetsPath, overridePath);
		Directory.CreateDirectory(Path.GetDirectoryName(overrideFile));
		File.WriteAllText(overrideFile, "{ \"BLDG_TOWER_VIEW\": \"Prefabs/Entities/bldg_gate_view\" }");
		try
		{
			CPrefabs.Uninitialize();
			// The base manifest comes first and the override second, and the tower view then
			// resolves to the gate prefab, so the later manifest wins.
			CPrefabs.Initialize(new List<string> { "Prefabs/prefab_manifest.json", overridePath });
		}
		finally
		{
			// The file is deleted even if Initialize throws; the lookups below still use the
			// override after the deletion.
			File.Delete(overrideFile);
		}

		// Lookups ignore letter case, so mixed-case names find the same entries.
		Assert.True(CPrefabs.Exists("BLDG_TownHall_View"));
		Assert.False(CPrefabs.Exists("bldg_missing_view"));
		Assert.Equal("bldg_gate_view", CPrefabs.GetPrefab("Bldg_Tower_View").name);

		GameObject townHall = CPrefabs.GetPrefab("bldg_townhall_view");
		// Clearing Resources' cache shows that the same object comes from CPrefabs' own cache.
		Resources.ClearCache();
		Assert.Same(townHall, CPrefabs.GetPrefab("BLDG_TOWNHALL_VIEW"));
		// The generic form returns a component of the prefab, or null when the prefab has none.
		Assert.True(CPrefabs.GetPrefab<DCEntityInteractionColliders>("bldg_townhall_view").HasValue);
		Assert.Null(CPrefabs.GetPrefab<PersistentObject>("bldg_townhall_view"));

		// Dropping one entry forces a fresh load, which shows up as a different object.
		CPrefabs.RemovePrefab("bldg_townhall_view");
		GameObject reloaded = CPrefabs.GetPrefab("bldg_townhall_view");
		Assert.NotSame(townHall, reloaded);
		// Resources' cache is cleared again because the load above filled it, so the load after
		// RemoveAllPrefabs yields a new object.
		Resources.ClearCache();
		CPrefabs.RemoveAllPrefabs();
		Assert.NotSame(reloaded, CPrefabs.GetPrefab("bldg_townhall_view"));

		CPrefabs.Uninitialize();
		// Reinitialising with the base manifest alone restores the tower's own view.
		CPrefabs.Initialize(new List<string> { "Prefabs/prefab_manifest.json" });
		Assert.Equal("bldg_tower_view", CPrefabs.GetPrefab("bldg_tower_view").name);
	}

	[Fact]
	public void ComponentCacheAllocatesReleasesAndReusesInstances()
	{
		StartGame();
		GameObject template = CPrefabs.GetPrefab("bldg_townhall_view");
		Transform holder = new GameObject("Holder").transform;
		Transform parent = new GameObject("Parent").transform;
		// The callback is attached after Create, so made counts only instances created from here
		// on.
		ComponentCache<DCEntityInteractionColliders> cache = ComponentCache<DCEntityInteractionColliders>.Create(template, holder, 1);
		int made = 0;
		cache.instantiateCallback += item => made++;

		// Allocate names the instance, parents it, sets its local position and activates it.
		DCEntityInteractionColliders a = cache.Allocate("a", parent, new Vector3(1f, 2f, 3f));
		Assert.Equal("a", a.name);
		Assert.Same(parent, a.transform.parent);
		Assert.Equal(new Vector3(1f, 2f, 3f), a.transform.localPosition);
		Assert.True(a.gameObject.activeSelf);
		Assert.True(a.HasValue);
		DCEntityInteractionColliders b = cache.Allocate("b", parent, Vector3.zero);
		Assert.NotSame(a, b);
		Assert.Equal(2, cache.totalCount);

		// Release reparents the instance to the holder and deactivates it, and the next Allocate
		// hands the same instance back.
		cache.Release(a);
		Assert.Equal(1, cache.activeCount);
		Assert.Same(holder, a.transform.parent);
		Assert.False(a.gameObject.activeSelf);
		Assert.Same(a, cache.Allocate("c", parent, Vector3.zero));
		Assert.True(a.gameObject.activeSelf);

		// ReleaseAll returns every active instance but keeps them in the cache; only two instances
		// were ever made for three allocations.
		cache.ReleaseAll();
		Assert.Equal(0, cache.activeCount);
		Assert.Equal(2, cache.totalCount);
		Assert.False(b.gameObject.activeSelf);
		Assert.Same(holder, b.transform.parent);
		Assert.Equal(2, made);
	}

	[Fact]
	public void EntityKindIsInferredFromNameAndDecorators()
	{
		CBlueprintManager bm = StartGame();
		// For the loaded blueprints the tower is a turret, the town hall misc, the raptor a dino
		// and the compy none.
		Assert.Equal(EntityKind.Bldg_Turret, EntityKindHelper.InferEntityKind(bm.GetBlueprint("bldg_tower")));
		Assert.Equal(EntityKind.Bldg_Misc, EntityKindHelper.InferEntityKind(bm.GetBlueprint("bldg_townhall")));
		Assert.Equal(EntityKind.Dino, EntityKindHelper.InferEntityKind(bm.GetBlueprint("hero_raptor")));
		Assert.Equal(EntityKind.None, EntityKindHelper.InferEntityKind(bm.GetBlueprint("enemy_compy")));

		CBlueprint enhancer = bm.GetExistingOrNewBlueprint("bldg_totem");
		// With Enhancer among the decorators the kind is Bldg_Enhancer even though DefenderNest is
		// also present; AddDatum then replaces the list, and without Enhancer the nest decorator
		// gives Bldg_Nest.
		enhancer.AddDatum("Decorators", new List<string> { "GameD_Combat", "GameD_DefenderNest", "GameD_Enhancer" });
		Assert.Equal(EntityKind.Bldg_Enhancer, EntityKindHelper.InferEntityKind(enhancer));
		enhancer.AddDatum("Decorators", new List<string> { "GameD_Combat", "GameD_DefenderNest" });
		Assert.Equal(EntityKind.Bldg_Nest, EntityKindHelper.InferEntityKind(enhancer));
	}
}
