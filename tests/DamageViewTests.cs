// The game is built with the view's animation triggers; CAnimationTriggerHelper's calls are kept
// only where the symbol is defined.
#define CITYENGINE_VIEW
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using FixedMath;
using UnityEngine;
using Velnonor.Client;
using Xunit;

/// <summary>
/// Issue 15, the views of a battle: what a hit shows on a unit or building, the nest's
/// animations, the health bar, the rage meter, the projectile spawner and the animation trigger
/// helper, on entities made in a started game and hit through their DCHealthDecorator.
/// </summary>
public class DamageViewTests
{
	/// <summary>
	/// Team flags, passed to CreateNewEntity as the team number.
	/// </summary>
	const uint Friendly = CGameEntity.EntityFlags.Friendly;
	const uint Enemy = CGameEntity.EntityFlags.Enemy;

	DCGameManager gm;

	public DamageViewTests()
	{
		Engine.Reset();
		GameServer.Server.Reset();
		MasterAudio.Playing.Clear();
		// The game is started here in the constructor, so every test in this class works on a
		// started game.
		gm = TestUtil.StartGame();
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.RunFrame();
	}

	/// <summary>
	/// An entity of the blueprint with a health decorator of the health and armour (the battle's
	/// units and buildings carry one), set at its level.
	/// </summary>
	CGameEntity Create(string name, uint team, float x, int health, int armor = 0, int level = 1)
	{
		CBlueprint bp = gm.BlueprintManager.GetBlueprint(name);
		List<string> decorators = bp.GetDatum<List<string>>("Decorators");
		// Adds the health decorator to the blueprint's list when it lacks it, so the entity gets a
		// DCHealthDecorator.
		if (!decorators.Contains("GameD_Health")) decorators.Add("GameD_Health");
		// The level's upgrade blueprint is preferred, with the base as fallback; the health and
		// armour are written to it before the entity is created, so the new entity starts with
		// them.
		CBlueprint stats = gm.UpgradeManager.GetBlueprint(name + "@" + level) ?? bp;
		stats.AddDatum("Health", health);
		stats.AddDatum("Armor", armor);
		return gm.GameState.CreateNewEntity((int)team, name, new FixVector3(x, 0f, 20f), FixQuaternion.identity, level);
	}

	GameObject View(CGameEntity entity)
	{
		return gm.ViewState.FindViewEntity(entity).GameObject;
	}

	static DCHealthDecorator Health(CGameEntity entity)
	{
		return entity.LookupDecorator<DCHealthDecorator>();
	}

	static string[] Active<T>(Func<T, string> show) where T : Component
	{
		// Unity's GetComponentsInChildren skips inactive objects, so texts and effects back in the
		// pool drop out of the result.
		return CGlobals.World_Root.GetComponentsInChildren<T>().Select(show).ToArray();
	}

	[Fact]
	public void EachHitShowsItsEffectNumberAndFlashAndTheTextsFadeBackToThePool()
	{
		CGameEntity compy = Create("enemy_compy", Enemy, 0f, 100);
		DCHealthDecorator health = Health(compy);
		Renderer model = View(compy).transform.Find("Model").GetComponent<Renderer>();
		Color own = model.material.color;

		// Each hit spawns one effect, one floating number and a colour flash.
		health.AddDamage("attacker", (Fix64)10);
		Assert.Equal(new[] { "FX_Hit" }, Active<DCAutoRelease>(fx => fx.name.Replace("(Clone)", "")));
		Assert.Equal(new[] { "10" }, Active<TextMesh>(text => text.text));
		Assert.True(View(compy).GetComponent<DCColorFlashView>().IsFlashing);
		Assert.NotEqual(own, model.material.color);

		Frames(10);
		// Ten frames later the flash is over and the colour is restored.
		Assert.Equal(own, model.material.color);
		health.AddDamage("attacker", (Fix64)20, true);
		// A critical hit's number ends with !, its colour has less blue, and its effect is
		// FX_HitCritical.
		TextMesh critical = CGlobals.World_Root.GetComponentsInChildren<TextMesh>().Single(text => text.text == "20!");
		// The fade's first step runs at once.
		Assert.Equal(0.9f, critical.color.a, 3);
		Assert.True(critical.color.b < 0.5f);
		Assert.Contains(Active<DCAutoRelease>(fx => fx.name), name => name.StartsWith("FX_HitCritical"));

		// An evasion of one makes this hit miss: health stays at 100 − 10 − 20 = 70, a MISS text
		// and an evade effect show, and no flash plays.
		health.Evasion.value = Fix64.One;
		Frames(20);
		DamageInfo evaded = health.AddDamage("attacker", (Fix64)30);
		Assert.True(evaded.isEvaded);
		Assert.Equal((Fix64)70, health.Health);
		Assert.Contains("MISS", Active<TextMesh>(text => text.text));
		Assert.Contains(Active<DCAutoRelease>(fx => fx.name), name => name.StartsWith("FX_Evade"));
		Assert.False(View(compy).GetComponent<DCColorFlashView>().IsFlashing);

		// The texts rise, fade in steps of 0.1 and go back to the pool (inactive) after about half
		// a second.
		TextMesh miss = CGlobals.World_Root.GetComponentsInChildren<TextMesh>().Single(text => text.text == "MISS");
		float y = miss.transform.position.y;
		Frames(5);
		Assert.True(miss.transform.position.y > y);
		Assert.True(miss.color.a < 1f);
		Frames(30);
		// Thirty-five frames after the miss, all texts and effects are inactive.
		Assert.Empty(Active<TextMesh>(text => text.text));
		Assert.Empty(Active<DCAutoRelease>(fx => fx.name));
	}

	[Fact]
	public void DamageStateObjectsTurnOnAsHealthFalls()
	{
		CGameEntity tower = Create("bldg_tower", Enemy, 0f, 100);
		Transform damage = View(tower).transform.Find("Damage");
		Func<string, bool> on = name => damage.Find(name).gameObject.activeSelf;
		// At full health every damage object is off.
		Assert.Equal(new[] { false, false, false, false }, new[] { on("Cracks"), on("Rubble"), on("Smoke"), on("Fire") });

		// Health after each hit is 70, then 50, then 20, and the objects switch on as it falls,
		// with Fire and Rubble last.
		Health(tower).AddDamage("attacker", (Fix64)30);
		Assert.Equal(new[] { true, false, false, false }, new[] { on("Cracks"), on("Rubble"), on("Smoke"), on("Fire") });
		Health(tower).AddDamage("attacker", (Fix64)20);
		Assert.Equal(new[] { true, false, true, false }, new[] { on("Cracks"), on("Rubble"), on("Smoke"), on("Fire") });
		Health(tower).AddDamage("attacker", (Fix64)30);
		Assert.True(on("Fire"));
		Assert.True(on("Rubble"));
		// At 20 health the fire's particles play while the smoke's do not.
		Assert.Equal(new[] { true, false }, new[] { "Fire", "Smoke" }.Select(name => damage.Find(name).GetComponent<ParticleSystem>().isPlaying));
	}

	static void Raise(DCDefenderNestViewDecorator nest, string evt, params object[] args)
	{
		// The battle's nest decorator raises these; the test stands in for it.
		Delegate handlers = (Delegate)typeof(DCDefenderNestViewDecorator).GetField(evt, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(nest);
		// Invokes the delegate read from that private field with the given arguments.
		handlers.DynamicInvoke(args);
	}

	[Fact]
	public void NestAnimatesItsSpawnOnTheRootAndItsCopy()
	{
		CBlueprint nestBp = new CBlueprint();
		// The entity blueprint has no decorators, and the view blueprint pairs the nest prefab
		// with the nest view decorator; both are registered before the entity is made.
		nestBp.AddDatum("Decorators", new List<string>());
		gm.BlueprintManager.AddBlueprint("test_nest", nestBp);
		CBlueprint viewBp = new CBlueprint();
		viewBp.AddDatum("Prefab", "bldg_defendernest_view");
		viewBp.AddDatum("Decorators", new List<string> { "ViewD_DefenderNest" });
		gm.BlueprintManager.AddBlueprint("test_nest_view", viewBp);
		CGameEntity entity = gm.GameState.CreateNewEntity((int)Enemy, "test_nest", new FixVector3(0f, 0f, 20f), FixQuaternion.identity, 1);
		CViewEntity view = gm.ViewState.FindViewEntity(entity);
		DCDefenderNestViewDecorator nest = view.GetDecorator<DCDefenderNestViewDecorator>();
		GameObject display = view.GameObject.transform.Find("Display").gameObject;
		// The nest's copy under Anchor_East has its own Animator, and set checks a trigger on
		// both.
		GameObject copy = view.GameObject.transform.Find("Anchor_East").GetChild(0).gameObject;
		Animator[] animators = { display.GetComponentInChildren<Animator>(), copy.GetComponentInChildren<Animator>() };
		Func<string, bool> set = trigger => animators.All(a => a.IsTriggerSet(Animator.StringToHash(trigger)));

		Frames(3);
		// Three frames after creation, both animators have spawnInitial set.
		Assert.True(set("spawnInitial"));
		// An onUpdate argument of 5 leaves spawnPrep unset, and 2 sets it.
		Raise(nest, "onUpdate", (Fix64)5);
		Assert.False(set("spawnPrep"));
		Raise(nest, "onUpdate", (Fix64)2);
		Assert.True(set("spawnPrep"));

		Raise(nest, "onSpawn");
		Assert.True(set("spawn"));
		// On spawn both models are hidden; 35 frames later they show again with spawnPost set.
		Assert.False(display.activeSelf || copy.activeSelf);
		Frames(35);
		Assert.True(display.activeSelf && copy.activeSelf);
		Assert.True(set("spawnPost"));
	}

	[Fact]
	public void HealthBarShowsArmourThenHealthInTeamColoursWithLevelWidthAndFlash()
	{
		// A level 2 raptor with 300 health and 50 armour; the bar starts by showing the full
		// armour.
		CGameEntity raptor = Create("hero_raptor", Friendly, 0f, 300, 50, 2);
		DCUIHealthBar bar = View(raptor).GetComponent<DCHealthBarView>().HealthBar;
		Assert.Equal(DCUIHealthBar.VisibilityState.Armor, bar.State);
		Assert.Equal(1f, bar.armorFill.fillAmount);
		Assert.Equal(bar.playerColor, bar.healthFill.color);
		Assert.Equal("2", bar.normalLevelLabel.text);
		Assert.Equal(40, bar.fillContainer.width);

		Health(raptor).AddDamage("attacker", (Fix64)20);
		// The first 20 damage comes off the armour: 30 / 50 = 0.6.
		Assert.Equal(0.6f, bar.armorFill.fillAmount, 3);
		Health(raptor).AddDamage("attacker", (Fix64)60);
		Assert.Equal(DCUIHealthBar.VisibilityState.Health, bar.State);
		// Of the next 60, 30 empties the armour and 30 comes off health: 270 / 300 = 0.9, and the
		// bar switches to health.
		Assert.Equal(0.9f, bar.healthFill.fillAmount, 3);
		Frames(1);
		// One frame later a colour tween flashes the fill toward red.
		Assert.True(bar.healthFill.GetComponent<TweenColor>().enabled);
		Assert.True(bar.healthFill.color.r > bar.playerColor.r);

		CGameEntity compy = Create("enemy_compy", Enemy, 3f, 600);
		DCUIHealthBar enemyBar = View(compy).GetComponent<DCHealthBarView>().HealthBar;
		// The enemy at full health shows only its icon, with the fill container hidden and in the
		// enemy colour.
		Assert.Equal(DCUIHealthBar.VisibilityState.HealthIconOnly, enemyBar.State);
		Assert.False(enemyBar.fillContainer.gameObject.activeSelf);
		Assert.Equal(enemyBar.enemyColor, enemyBar.healthFill.color);
		Assert.Equal(60, enemyBar.fillContainer.width);
	}

	[Fact]
	public void RageMeterShowsItsPipsFillAndRegeneration()
	{
		DCUIRageMeter meter = UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab("UI_RageMeter"), null).GetComponent<DCUIRageMeter>();
		// Five pips named Energy_Chunk_0 to 4, found through the parents of their Fill_Bar bars.
		meter.SetPipCount(5);
		Func<Transform[]> pips = () => meter.chunkGrid.GetComponentsInChildren<UIProgressBar>().Where(b => b.name == "Fill_Bar").Select(b => b.transform.parent).ToArray();
		Assert.Equal(new[] { "Energy_Chunk_0", "Energy_Chunk_1", "Energy_Chunk_2", "Energy_Chunk_3", "Energy_Chunk_4" }, pips().Select(p => p.name));

		meter.RageProgress = 0.5f;
		// A progress of 0.5 over five pips is 2.5 pips: two full, one half and two empty.
		Assert.Equal(new[] { 1f, 1f, 0.5f, 0f, 0f }, pips().Select(p => (float)Math.Round(p.Find("Fill_Bar").GetComponent<UIProgressBar>().value, 3)));
		meter.RegenProgress = 0.3f;
		Assert.Equal(0.3f, meter.RegenProgress, 3);

		// At three of five energy the label reads 3 and the progress is 3 / 5 = 0.6; the pip at
		// index 2, the last filled, gets a glow tween.
		meter.HandleEnergyChanged(3, 5, false);
		Assert.Equal("3", meter.energyLabel.text);
		Assert.Equal(0.6f, meter.RageProgress, 3);
		Assert.Equal(120, meter.rageMeterHighlightOverlay.width);
		Assert.True(meter.energySpriteAnim.IsPlaying);
		Assert.NotNull(pips()[2].Find("Glow_Sprite").GetComponent<TweenAlpha>());
		Frames(1);

		// A soft max of 6 adds a sixth pip; full energy sets the progress to 1, loops every pip's
		// glow, and plays the lightning and particles.
		meter.HandleSoftMaxEnergyChanged(6, 6);
		Frames(1);
		Assert.Equal(6, pips().Length);
		Assert.Equal(1f, meter.RageProgress);
		Assert.True(pips().All(p => p.Find("Glow_Sprite").GetComponent<TweenAlpha>().style == UITweener.Style.Loop));
		Assert.True(meter.lightningSpriteAnim.gameObject.activeSelf && meter.lightningSpriteAnim.IsPlaying);
		Assert.True(meter.energyIncreaseParticles.isPlaying);
	}

	[Fact]
	public void ProjectileSpawnerFiresFromItsLaunchPointsInTurnAndPlaysItsSound()
	{
		CGameEntity tower = Create("bldg_tower", Enemy, 0f, 100);
		CGameEntity raptor = Create("hero_raptor", Friendly, 6f, 100);
		Frames(1);
		DCProjectileViewSpawner spawner = View(tower).GetComponent<DCProjectileViewSpawner>();
		// An arrow from the tower at x 0 to the raptor at x 6.
		DCProjectile arrow = new DCProjectile(tower.Id, raptor.Id, new DamageStats { damage = (Fix64)10 }, Fix64.One);

		spawner.Spawn(arrow);
		DCProjectileView flying = CGlobals.World_Root.GetComponentsInChildren<DCProjectileView>().Single();
		// The first shot leaves from the first launch point, with a muzzle flash there and the
		// tower's fire sound.
		Assert.Equal(spawner.spawnPositions[0].position, flying.transform.position);
		DCAutoRelease fire = CGlobals.World_Root.GetComponentsInChildren<DCAutoRelease>().Single();
		Assert.StartsWith("FX_MuzzleFlash", fire.name);
		Assert.Equal(spawner.spawnPositions[0].position, fire.transform.position);
		Assert.Equal(new[] { "Tower_Arrow_Fire" }, MasterAudio.Playing);

		// Halfway through its flight the view lies between x 2 and 4, around the midpoint 3, and
		// more than 1 unit up.
		arrow.elapsedTime = (Fix64)0.5f;
		Frames(1);
		Assert.InRange(flying.transform.position.x, 2f, 4f);
		Assert.True(flying.transform.position.y > 1f);

		// A projectile whose source id matches no entity makes no view here, but it still flashes
		// at the next launch point and plays the sound again.
		spawner.Spawn(new DCProjectile("gone", raptor.Id, new DamageStats(), Fix64.One));
		Assert.Single(CGlobals.World_Root.GetComponentsInChildren<DCProjectileView>());
		Assert.Contains(spawner.spawnPositions[1].position, CGlobals.World_Root.GetComponentsInChildren<DCAutoRelease>().Select(fx => fx.transform.position));
		Assert.Equal(2, MasterAudio.Playing.Count);

		arrow.elapsedTime = Fix64.One;
		Frames(1);
		// At elapsed 1 the view goes back to the pool, inactive; the next spawn reuses that same
		// view, and the turn wraps back to the first launch point.
		Assert.False(flying.gameObject.activeSelf);
		spawner.Spawn(arrow);
		Assert.Same(flying, CGlobals.World_Root.GetComponentsInChildren<DCProjectileView>().Single());
		Assert.Equal(spawner.spawnPositions[0].position, flying.transform.position);
	}

	[Fact]
	public void AnimationTriggerHelperReachesTheViewsAnimator()
	{
		CGameEntity raptor = Create("hero_raptor", Friendly, 0f, 100);
		Animator animator = View(raptor).GetComponentInChildren<Animator>();
		AnimatorHash windup = new AnimatorHash("dash_windup");
		AnimatorHash speed = new AnimatorHash("dash_speed");

		CAnimationTriggerHelper.Trigger(raptor, windup);
		Assert.True(animator.IsTriggerSet(windup.Hash));
		CAnimationTriggerHelper.ForceAnimationLength(raptor, windup, 0.5f);
		// Forcing the windup to last 0.5 writes 2 to its _speed float.
		Assert.Equal(2f, animator.GetFloat(Animator.StringToHash("dash_windup_speed")));

		CAnimationTriggerHelper.ForceTrigger(raptor, new AnimatorHash("dash"), speed, 1.5f);
		// ForceTrigger jumps straight to the state with no frame run, and sets the given speed
		// parameter.
		Assert.Equal(Animator.StringToHash("dash"), animator.GetCurrentAnimatorStateInfo(0).shortNameHash);
		Assert.Equal(1.5f, animator.GetFloat(speed.Hash));

		CAnimationTriggerHelper.SetFloatParameter(raptor, new AnimatorHash("blend"), 0.25f);
		CAnimationTriggerHelper.SetIntegerParameter(raptor, new AnimatorHash("variant"), 3);
		CAnimationTriggerHelper.SetBoolParameter(raptor, new AnimatorHash("stunned"), true);
		Assert.Equal((0.25f, 3, true), (animator.GetFloat(Animator.StringToHash("blend")), animator.GetInteger(Animator.StringToHash("variant")), animator.GetBool(Animator.StringToHash("stunned"))));

		CAnimationTriggerHelper.Play(raptor, new AnimatorHash("idle"));
		Assert.Equal(Animator.StringToHash("idle"), animator.GetCurrentAnimatorStateInfo(0).shortNameHash);

		// A view without the component, and an entity without a view, are left alone.
		CAnimationTriggerHelper.Trigger(gm.GameState.GetEntity("bldg_lumbermill_0"), windup);
		// Neither this call nor the one above asserts anything; the test passes as long as they do
		// not throw.
		CAnimationTriggerHelper.Trigger(null, windup);
	}
}
