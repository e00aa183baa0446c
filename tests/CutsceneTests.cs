/*
 * Plays the battle's intro and outro in a started game whose simulation is replaced by a prepared
 * attack. It steps the engine to set times after the start, then checks where proxies, train cars
 * and cameras stand and which effects run. StartAttack builds and installs the simulation; Play
 * records the start time, starts the cutscene with a callback that sets done, and finds its
 * instance by the clone name; At runs frames until the given time has passed since that start. The
 * intro and outro tests end by checking that done is set, the cutscene is destroyed and no
 * exception was caught.
 */
using System.Collections.Generic;
using FixedMath;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle's cutscenes: the intro (proxies of the attack's heroes, gate and train, the dinos on
/// their paths, the real train cars, the camera), the demo objects of the selected map, and the
/// outro (the treasure pile and its camera, the train cars on their nodes and the train camera's
/// image effects), each driven by its clips' events.
/// </summary>
public class CutsceneTests
{
	DCGameManager gm;
	/// <summary>
	/// The attack simulation the cutscenes read; StartAttack fills its train, enemy gate and
	/// deployables.
	/// </summary>
	DCAttackSimulation sim;
	/// <summary>
	/// Time.time when the cutscene started; At measures from it.
	/// </summary>
	float startTime;
	/// <summary>
	/// Set by the cutscene's completion callback and never reset, each test getting a fresh
	/// instance.
	/// </summary>
	bool done;

	public CutsceneTests()
	{
		Engine.Reset();
		GameServer.Server.Reset();
	}

	/// <summary>
	/// Starts the game in an attack: a train car and an enemy gate in the game state, and the
	/// attacker's heroes (two small, one large).
	/// </summary>
	void StartAttack()
	{
		gm = TestUtil.StartGame();
		sim = new DCAttackSimulation(new AttackerCombatStage());
		sim.TrainBuildings.Add(gm.GameState.AddBuildingToGameState("train_car_basic", 1, new FixVector3(20f, 0f, 0f), FixQuaternion.identity));
		sim.EnemyHQ = gm.GameState.AddBuildingToGameState("bldg_gate", 2, new FixVector3(0f, 0f, 30f), FixQuaternion.identity);
		foreach (string hero in new[] { "hero_raptor", "enemy_compy", "hero_ptera" })
		{
			DCCardIdentity.SpawnEntityInfo[] spawns = { new DCCardIdentity.SpawnEntityInfo(hero, 1) };
			sim.attackerDeploymentMgr.GetDeployables().Add(new DCDeployable { identity = new DCHeroCardIdentity(hero, 1, spawns) });
		}
		// Simulation has a non-public setter, so reflection installs the prepared simulation on
		// the game manager.
		typeof(CGameManager).GetProperty("Simulation").GetSetMethod(true).Invoke(gm, new object[] { sim });
	}

	GameObject Play(System.Action<System.Action> play, string prefabName)
	{
		startTime = Time.time;
		play(() => done = true);
		// The cutscene's instance is found by the name Unity gives a clone of its prefab.
		return GameObject.Find(prefabName + "(Clone)");
	}

	/// <summary>Runs frames until `seconds` have passed since the cutscene started.</summary>
	void At(float seconds)
	{
		while (Time.time - startTime < seconds) Engine.RunFrame();
	}

	static string Model(GameObject cutscene, string proxy)
	{
		Transform t = cutscene.transform.Find(proxy);
		// Returns the name of the first model under the proxy, or null when the proxy holds none.
		return t.childCount > 0 ? t.GetChild(0).name : null;
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		// Positions match within 0.01 units, which allows for float error.
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);
	}

	[Fact]
	public void IntroShowsTheAttackMovesItsDinosTrainAndCameraThenEnds()
	{
		StartAttack();
		DCCamera camera = gm.ActiveCamera;
		GameObject intro = Play(DCBattleCutscenes.PlayIntro, DCBattleCutscenes.IntroPrefabName);
		Assert.Equal("hero_ptera_view(Clone)", Model(intro, "Dino_Large"));
		Assert.Equal("hero_raptor_view(Clone)", Model(intro, "Dino_Small"));
		Assert.Equal("bldg_gate_view(Clone)", Model(intro, "Gate"));
		Assert.Equal("train_car_basic_view(Clone)", Model(intro, "Train/Car0"));
		// The train car's real view; its parent is kept to check that the car is handed back after
		// the glass section.
		Transform car0 = gm.ViewState.FindViewEntity(sim.TrainBuildings[0]).GameObject.transform;
		Transform car0Root = car0.parent;

		At(0.1f);
		// The camera is locked on the path's follow point.
		Assert.True(camera.isControlLocked);
		Near(intro.transform.Find("CameraPath/Follow").position, camera.CameraRoot.position);

		At(0.6f);
		// The dust effect sits one unit above the train car's position.
		Near((Vector3)sim.TrainBuildings[0].Position + Vector3.up, intro.transform.Find("TrainDust").position);
		Assert.Equal("FX_TrainDust(Clone)", intro.transform.Find("TrainDust").GetChild(0).name);
		// Both dinos walk their smoothed paths on the same clock; the flying one above its path.
		CutsceneDinoProxy[] dinos = intro.GetComponentsInChildren<CutsceneDinoProxy>();
		// The followed path has more points than there are authored nodes under Paths/Large, so
		// points were added between the nodes.
		Assert.True(dinos[0].PathToFollow.Count > intro.transform.Find("Paths/Large").childCount);
		Assert.Equal(dinos[0].elapsedTime, dinos[1].elapsedTime);
		Assert.InRange(dinos[0].elapsedTime, 0.4f, 0.6f);
		Transform ptera = intro.transform.Find("Dino_Large").GetChild(0), raptor = intro.transform.Find("Dino_Small").GetChild(0);
		// The flying dino is held 3 units up and the walking one on the ground.
		Assert.Equal(new[] { 3f, 0f }, new[] { ptera.position.y, raptor.position.y });
		Assert.True(ptera.position.x > 2f && raptor.position.x > 2f);

		At(1.1f);
		// Between 1.1 s and 2.1 s the real car is reparented under the glass proxy and placed on
		// it, then returned to its own parent and position.
		Assert.Same(intro.transform.Find("Glass/Car0"), car0.parent);
		Near(intro.transform.Find("Glass/Car0").position, car0.position);
		At(2.1f);
		Assert.Same(car0Root, car0.parent);
		Near((Vector3)sim.TrainBuildings[0].Position, car0.position);

		At(2.6f);
		// The camera is unlocked half a second before the end, while the cutscene is still
		// running.
		Assert.False(camera.isControlLocked);
		Assert.False(done);
		At(3.1f);
		// One extra frame past 3.1 s is needed before done is set.
		Engine.RunFrame();
		Assert.True(done);
		// Unity's equality reports a destroyed object as null.
		Assert.True(intro == null);
		Assert.Empty(CutsceneObject.AllCutsceneObjects);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DemoObjectsShowTheSelectedOpponentsMapOnly()
	{
		StartAttack();
		List<DCOpponentData> opponents = gm.Player.OpponentManager.OpponentList;
		gm.Player.OpponentManager.LastSelectedOpponent = opponents.Find(o => o.PlayerDisplayName == "Raiders' Camp");
		GameObject intro = Play(DCBattleCutscenes.PlayIntro, DCBattleCutscenes.IntroPrefabName);
		GameObject camp = intro.transform.Find("Demo/Camp").gameObject, fort = intro.transform.Find("Demo/Fort").gameObject;
		// Before its first frame the prefab's fort object is still active; the activator applies
		// the selected map on the frame after.
		Assert.True(fort.activeSelf);
		Engine.RunFrame();
		Assert.Equal(new[] { true, false }, new[] { camp.activeSelf, fort.activeSelf });

		CutsceneDemoObjectActivator activator = intro.GetComponent<CutsceneDemoObjectActivator>();
		gm.Player.OpponentManager.LastSelectedOpponent = opponents.Find(o => o.PlayerDisplayName == "Marauder");
		// UpdateWithCurrentMap reapplies the choice at once for a new opponent, and with none
		// selected both objects are off.
		activator.UpdateWithCurrentMap();
		Assert.Equal(new[] { false, true }, new[] { camp.activeSelf, fort.activeSelf });
		gm.Player.OpponentManager.LastSelectedOpponent = null;
		activator.UpdateWithCurrentMap();
		Assert.Equal(new[] { false, false }, new[] { camp.activeSelf, fort.activeSelf });
	}

	[Fact]
	public void OutroPopsTheTreasurePileAndFadesItsCameraThenEnds()
	{
		StartAttack();
		GameObject outro = Play(DCBattleCutscenes.PlayOutro, DCBattleCutscenes.OutroPrefabName);
		Transform pile = outro.transform.Find("TreasurePile");
		Animation model = pile.Find("Model").GetComponent<Animation>();
		ParticleSystem glow = pile.GetComponentInChildren<ParticleSystem>();
		// The treasure camera's fade quad, whose material alpha rises to 1 and falls back to 0
		// over the outro.
		Material quad = outro.transform.Find("TreasureCamera/FadeQuad").GetComponent<Renderer>().material;
		Assert.Equal("train_car_basic_view(Clone)", Model(outro, "Train/Car0"));
		Transform car0 = gm.ViewState.FindViewEntity(sim.TrainBuildings[0]).GameObject.transform;
		CutsceneTrainCamera trainCamera = outro.GetComponentInChildren<CutsceneTrainCamera>();
		SepiaBlendB sepia = trainCamera.GetComponent<SepiaBlendB>();

		At(0.1f);
		// The train cars follow their nodes, seen by the train camera in sepia.
		Near(outro.transform.Find("TrainNodes/Node0").position, car0.position);
		// At the start the sepia blend is on at full progress and the grain size is 1.5.
		Assert.Equal(new object[] { true, 1f, 1.5f }, new object[] { sepia.blendActive, sepia.progress, trainCamera.GetComponent<UnityStandardAssets.ImageEffects.NoiseAndScratches>().grainSize });
		At(0.4f);
		Assert.True(model["TreasurePop"].enabled && model.isPlaying);
		Assert.True(glow.isPlaying);
		Assert.Equal(0f, quad.color.a);
		At(1.0f);
		// By 1.0 s the glow has stopped, and the pile holds only that one particle system until
		// the explosion effect is added as its second by 1.4 s.
		Assert.False(glow.isPlaying);
		Assert.Single(pile.GetComponentsInChildren<ParticleSystem>());
		At(1.4f);
		Assert.Equal("FX_TreasureExplosion(Clone)", pile.GetComponentsInChildren<ParticleSystem>()[1].name);
		// The chest is on layer 10 while it shows; the pile is back on layer 0 by 2.9 s.
		Assert.Equal(10, pile.Find("Chest").gameObject.layer);
		Assert.InRange(quad.color.a, 0.2f, 0.8f);
		Assert.True(pile.Find("Chest").gameObject.activeSelf);
		At(2.0f);
		Assert.Equal(1f, quad.color.a);
		// By 2.0 s the sepia blend is off and the grain is 0, while the progress stays between 0.6
		// and 0.8.
		Assert.Equal(new object[] { false, 0f }, new object[] { sepia.blendActive, trainCamera.GetComponent<UnityStandardAssets.ImageEffects.NoiseAndScratches>().grainSize });
		Assert.InRange(sepia.progress, 0.6f, 0.8f);

		At(2.75f);
		Assert.False(pile.Find("Chest").gameObject.activeSelf);
		// By 2.75 s the chest is hidden and the pile is scaled down to 0.01.
		Near(new Vector3(0.01f, 0.01f, 0.01f), pile.localScale);
		At(2.9f);
		Assert.Equal(new[] { 0f, 0f }, new[] { quad.color.a, pile.gameObject.layer });
		At(3.1f);
		Engine.RunFrame();
		Assert.True(done);
		Assert.True(outro == null);
		Assert.Empty(Engine.Exceptions);
	}
}
