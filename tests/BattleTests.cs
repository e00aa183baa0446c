/*
 * Drives whole battles through the game frame by frame and checks their outcomes, the units'
 * ability states, projectiles and the ally AI. Each test begins from a fresh game built by Start,
 * which resets the Engine and the server, starts the game and runs five frames. Attack then picks
 * an opponent, switches to attacker combat mode and runs frames until the battle reports Running.
 * Tests mostly tap in or spawn units, freeze or stun them so their positions hold, run a bounded
 * number of frames while recording state changes or events, and compare the record with expected
 * sequences and numbers.
 */
using System.Collections.Generic;
using FixedMath;
using UnityEngine;
using Xunit;

/// <summary>
/// Battles: the attack fought to its end, the units' abilities, projectiles, the ally AI and the
/// developer hotspot.
/// </summary>
public class BattleTests
{
	/// <summary>
	/// Replaced by Start and by the re-login in the town test, so read it after those calls rather
	/// than keeping an earlier value.
	/// </summary>
	DCGameManager gm;

	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own fresh game; parallel
	/// runs are also turned off because all tests share the Engine.
	/// </summary>
	public BattleTests()
	{
		Start();
	}

	void Start()
	{
		// The Engine is reset before StartGame so the game is built into an empty scene, and the
		// server is reset too, so nothing a previous game kept, such as upgrade levels, carries
		// over.
		Engine.Reset();
		GameServer.Server.Reset();
		gm = TestUtil.StartGame();
		// Tests act only after the game has run its first five frames.
		Frames(5);
	}

	static void Frames(int count)
	{
		// A zero or negative count runs no frame.
		for (int i = 0; i < count; i++) Engine.RunFrame();
	}

	/// <summary>Attacks an opponent of the list (the first by default) and waits for the battle to begin after its intro.</summary>
	DCAttackMode Attack(int opponent = 0)
	{
		// The opponent is chosen first and the mode is changed afterwards; index 1 is the Raiders'
		// Camp that FightToTheEnd fights.
		gm.Player.OpponentManager.LastSelectedOpponent = gm.Player.OpponentManager.OpponentList[opponent];
		gm.GameModeManager.ChangeGameMode(DCModeType.AttackerCombat, null);
		DCAttackMode mode = (DCAttackMode)gm.GameModeManager.CurrentGameMode;
		// Waits at most 300 frames for the intro to end; if Battle is still null by then, the
		// assert below throws a NullReferenceException, which fails the test all the same.
		for (int i = 0; i < 300 && (mode.Battle == null || !mode.Battle.Running); i++) Engine.RunFrame();
		Assert.True(mode.Battle.Running);
		return mode;
	}

	/// <summary>Fights the Raiders' Camp, whose nest spawns compys, with the raptor and the ptera to the end.</summary>
	string FightToTheEnd()
	{
		DCAttackMode mode = Attack(1);
		// Each tap deploys a unit at that ground point; by the summary these are the raptor and
		// the ptera, and the energy label is checked before any frame runs.
		TestUtil.Tap(gm, new Vector3(12f, 0f, 6f));
		TestUtil.Tap(gm, new Vector3(11f, 0f, 5f));
		Assert.Equal("3", mode.RageMeter.energyLabel.text);
		int frames = 0, projectileViews = 0, compys = 0;
		// Ends when the game leaves this attack mode after the battle, or after 4000 frames:
		// frames is compared before it is incremented, so the values 0 to 3999 each let one frame
		// run.
		while (gm.GameModeManager.CurrentGameMode == mode && frames++ < 4000)
		{
			Engine.RunFrame();
			// Maxima over all frames are kept because projectiles and compys appear and vanish;
			// the test only needs each to have existed at some point.
			projectileViews = System.Math.Max(projectileViews, CGlobals.World_Root.GetComponentsInChildren<Velnonor.Client.DCProjectileView>().Length);
			compys = System.Math.Max(compys, gm.GameState.GetEntitiesNamed("enemy_compy").Count);
		}
		Assert.True(projectileViews > 0 && compys > 0);
		// Result, battle time and resource amount are joined into one string so that two runs can
		// be compared as a whole.
		return mode.Battle.Result + " at " + mode.Battle.Time + ", SOFT_1 " + gm.Player.ResourceManager.GetResource("SOFT_1").GetAmount();
	}

	[Fact]
	public void ABattleIsFoughtToItsEndAndTheSameDeploymentsGiveTheSameResult()
	{
		string first = FightToTheEnd();
		Assert.IsType<DCTownMode>(gm.GameModeManager.CurrentGameMode);
		// Start rebuilds the game from scratch, server included, so the second fight begins from
		// the same state as the first and must give an identical string.
		Start();
		Assert.Equal(first, FightToTheEnd());
		// StartsWith allows further digits after 38.3 in the printed time.
		Assert.StartsWith("Victory at 38.3", first);
		Assert.EndsWith("SOFT_1 2080", first);
	}

	[Fact]
	public void TheGateShowsItsHealthBarAndDamageViewsInBattle()
	{
		Attack();
		CGameEntity gate = gm.GameState.GetEntitiesNamed("bldg_gate")[0];
		Transform view = gm.ViewState.FindViewEntity(gate).GameObject.transform;
		Assert.True(view.GetComponent<DCHealthBarView>().HealthBar.gameObject.activeInHierarchy);
		DCHealthDecorator health = gate.LookupDecorator<DCHealthDecorator>();
		// A tenth of the current health is too little for the cracks to show.
		health.AddDamage("attacker", health.Health / (Fix64)10);
		Assert.False(view.Find("Damage/Cracks").gameObject.activeSelf);
		// The amount is chosen so that taking it from Health leaves MaxHealth / 5; with 900 left
		// of 1000, for example, the hit is 900 - 200 = 700. At that level the fire plays and the
		// cracks show.
		health.AddDamage("attacker", health.Health - health.MaxHealth.value / (Fix64)5);
		Assert.True(view.Find("Damage/Fire").GetComponent<ParticleSystem>().isPlaying);
		Assert.True(view.Find("Damage/Cracks").gameObject.activeSelf);
	}

	/// <summary>
	/// Friendly and Unit combined into the int that CreateNewEntity takes.
	/// </summary>
	const int FriendlyUnit = (int)(CGameEntity.EntityFlags.Friendly | CGameEntity.EntityFlags.Unit);

	CGameEntity Spawn(string name, CGameEntity near, float back)
	{
		// The unit appears back units from near along negative z, at near's height and with the
		// identity rotation; a tower at z 10 with back 6 gives z 4.
		return gm.GameState.CreateNewEntity(FriendlyUnit, name, near.Position + new FixVector3(0f, 0f, -back), FixQuaternion.identity, 1);
	}

	[Fact]
	public void ADashWindsUpTravelsToItsTargetAndCoolsDownAndAStunStopsIt()
	{
		Attack();
		CGameEntity tower = gm.GameState.GetEntitiesNamed("bldg_tower")[0];
		CGameEntity raptor = Spawn("hero_raptor", tower, 6f);
		DCDashDecorator dash = raptor.LookupDecorator<DCDashDecorator>();
		List<string> states = new List<string>();
		for (int i = 0; i < 60; i++)
		{
			Engine.RunFrame();
			// Only changes are recorded, so a state lasting many frames appears once and the list
			// is the sequence of distinct states.
			if (states.Count == 0 || states[states.Count - 1] != dash.CurrentStateId) states.Add(dash.CurrentStateId);
		}
		Assert.Equal(new[] { "windup", "traveling", "idle" }, states);
		// After traveling, the raptor must be within one unit of the tower it dashed at, with its
		// cooldown still running.
		Assert.True(FixVector3.Distance(raptor.Position, tower.Position) < (FixedMath.Fix64)1);
		Assert.False(dash.IsCooldownDone);

		// A second raptor at the same spot is checked two frames in, while it is still winding up.
		CGameEntity stunned = Spawn("hero_raptor", tower, 6f);
		DCDashDecorator second = stunned.LookupDecorator<DCDashDecorator>();
		Frames(2);
		Assert.Equal("windup", second.CurrentStateId);
		// A stun of 2 during the windup must cancel the dash: 30 frames later it is idle, not
		// dashing and not moved at all, compared exactly on fixed-point values.
		stunned.LookupDecorator<DCStunDecorator>().Stun((FixedMath.Fix64)2, DCStunDecorator.StunStyle.Stun, stunned.Position, false);
		FixVector3 held = stunned.Position;
		Frames(30);
		Assert.Equal("idle", second.CurrentStateId);
		Assert.False(second.IsDashing);
		Assert.Equal(held, stunned.Position);
	}

	static bool Walkable(float x, float z)
	{
		// Takes the first non-null graph; the cast throws if that graph is not a GridGraph.
		Pathfinding.GridGraph graph = (Pathfinding.GridGraph)System.Array.Find(Object.FindObjectOfType<AstarPath>().astarData.graphs, g => g != null);
		// Matches the node whose centre lies within 0.1 of (x, z) on both axes, so callers pass
		// cell centres such as 10.5 and 1.5; Find gives the element type's default when no node
		// matches.
		return System.Array.Find(graph.nodes, node => Mathf.Abs(node.position.x - x) < 0.1f && Mathf.Abs(node.position.z - z) < 0.1f).Walkable;
	}

	[Fact]
	public void AfterABattleTheTownKeepsItsLevelsAndOnlyItsOwnBlockedNodesAndSoAfterANewLogin()
	{
		// An instant upgrade brings the town hall to level 2, the level checked after the battle
		// and again after the new login.
		gm.Player.BuildingUpgradeManager.InstantUpgrade(gm.GameState.GetEntity("bldg_townhall_0"));
		Frames(2);
		DCAttackMode mode = Attack();
		// The town's gate left its nodes with the town; the battlefield's gate blocks its own.
		Assert.Equal(new[] { true, false }, new[] { Walkable(10.5f, 1.5f), Walkable(7.5f, 14.5f) });
		// The battle is ended directly as a defeat, then up to 300 frames let the game return to
		// town.
		mode.Battle.End(DCCombatResult.Defeat);
		for (int i = 0; i < 300 && gm.GameModeManager.CurrentGameMode == mode; i++) Engine.RunFrame();
		Assert.Equal(2, gm.GameState.GetEntity("bldg_townhall_0").CurrentUpgradeLevel);
		// Back in town, (10.5, 1.5) is blocked again and both battlefield gate cells are free, so
		// the battle leaves no blocked nodes on the grid.
		Assert.Equal(new[] { false, true, true }, new[] { Walkable(10.5f, 1.5f), Walkable(7.5f, 14.5f), Walkable(8.5f, 14.5f) });

		// Only the Engine is reset here, not GameServer, so the new game loads what the server
		// kept and the town hall is still at level 2.
		Engine.Reset();
		gm = TestUtil.StartGame();
		Assert.Equal(2, gm.GameState.GetEntity("bldg_townhall_0").CurrentUpgradeLevel);
	}

	[Fact]
	public void TheRoundLastsItsTimeFromTheBattlesStartAndAUnitShowsItsBlobShadow()
	{
		DCAttackMode mode = Attack();
		// The start is read before roundTime is shortened to 5, so the asserted span runs from the
		// battle's start.
		FixedMath.Fix64 start = mode.Battle.Time;
		mode.Battle.Stage.roundTime = (FixedMath.Fix64)5;
		// The count is taken before the tap so the new raptor's shadow shows as exactly one more.
		int shadows = CBlobShadowManager.ShadowCount;
		TestUtil.Tap(gm, new Vector3(8f, 0f, 4f));
		Frames(1);
		CGameEntity raptor = gm.GameState.GetEntitiesNamed("hero_raptor")[0];
		Assert.Equal(shadows + 1, CBlobShadowManager.ShadowCount);
		// A freeze of 100 keeps the raptor from winning, so the round runs out and ends in Defeat.
		raptor.LookupDecorator<DCStunDecorator>().Stun((FixedMath.Fix64)100, DCStunDecorator.StunStyle.Freeze, raptor.Position, false);
		while (mode.Battle.Running) Engine.RunFrame();
		Assert.Equal(DCCombatResult.Defeat, mode.Battle.Result);
		// The elapsed time may run a little past 5, up to 5.1, because time advances in frame
		// steps.
		Assert.InRange((float)(mode.Battle.Time - start), 5f, 5.1f);
	}

	[Fact]
	public void ALungeWindsUpArcsHitsOnceByItsMultiplierAndLands()
	{
		Attack();
		CGameEntity tower = gm.GameState.GetEntitiesNamed("bldg_tower")[0];
		DCHealthDecorator health = tower.LookupDecorator<DCHealthDecorator>();
		CGameEntity compy = Spawn("enemy_compy", tower, 4f);
		DCLungeDecorator lunge = compy.LookupDecorator<DCLungeDecorator>();
		List<string> events = new List<string>();
		// Health is read before any frame so the hit event can report the damage dealt so far, and
		// peak starts at the compy's spawn height.
		FixedMath.Fix64 before = health.Health, peak = compy.Position.y;
		lunge.onLungeTakeoff += () => events.Add("takeoff");
		// The expected list holds one hit entry of 30, so a second hit would add a fourth element
		// and fail the assert.
		lunge.onLungeDamageDealt += target => events.Add("hit " + target.EntityName + " " + (before - health.Health));
		lunge.onLungeLanded += () => events.Add("landed");
		for (int i = 0; i < 120 && !events.Contains("landed"); i++)
		{
			Engine.RunFrame();
			// Tracks the highest y reached; a peak of at least 0.5 shows that the lunge arcs.
			if (compy.Position.y > peak) peak = compy.Position.y;
		}
		Assert.Equal(new[] { "takeoff", "hit bldg_tower 30", "landed" }, events);
		Assert.True(peak >= (FixedMath.Fix64)0.5f);
		Assert.Equal(DCLungeDecorator.LungeStateId.Idle, lunge.CurrentStateId);
	}

	CGameEntity SpawnAt(string name, float x, float z)
	{
		// Places the unit on the ground (y 0) at an absolute position, unlike Spawn.
		return gm.GameState.CreateNewEntity(FriendlyUnit, name, new FixVector3(x, 0f, z), FixQuaternion.identity, 1);
	}

	[Fact]
	public void AFlyingUnitSteersToItsTargetAtFlightHeightAndReportsArrival()
	{
		Attack();
		DCFlightNavigationDecorator flight = SpawnAt("hero_ptera", 14f, 3f).LookupDecorator<DCFlightNavigationDecorator>();
		FixVector3 point = new FixVector3(12f, 0f, 1f);
		int steps = 0;
		// MoveTowards is called directly, with no frames run; steps is incremented before the
		// compare, so at most 60 calls are made.
		do flight.MoveTowards(point); while (!flight.ArrivedAtTarget && ++steps < 60);
		Assert.True(flight.ArrivedAtTarget);
		// The target is the ground point raised by 3, the flight height.
		Assert.Equal(point + new FixVector3(0f, 3f, 0f), flight.Target);
		Assert.True(FixVector3.Distance(flight.GameEntity.Position, flight.Target) <= (FixedMath.Fix64)0.1f);
	}

	[Fact]
	public void ASupportEnragesTheNearestAllyWithoutRageAtItsIntervalThenTargetsTheHurt()
	{
		Attack();
		// From the ptera at (14, 3), hurt at (15, 0) is about 3.16 away and other at (12, 0) about
		// 3.61, so hurt is the nearest ally without rage and is enraged first.
		CGameEntity hurt = SpawnAt("hero_raptor", 15f, 0f), other = SpawnAt("hero_raptor", 12f, 0f);
		foreach (CGameEntity raptor in new[] { hurt, other })
			raptor.LookupDecorator<DCStunDecorator>().Stun((FixedMath.Fix64)100, DCStunDecorator.StunStyle.Freeze, raptor.Position, false);
		// Freezing keeps the distances fixed; the 50 damage makes hurt the one to return to once
		// both are raged.
		hurt.LookupDecorator<DCHealthDecorator>().AddDamage(other.Id, (FixedMath.Fix64)50);
		DCCombatDecorator support = SpawnAt("hero_ptera", 14f, 3f).LookupDecorator<DCCombatDecorator>();
		List<CGameEntity> targets = new List<CGameEntity>();
		List<FixedMath.Fix64> times = new List<FixedMath.Fix64>();
		for (int i = 0; i < 600 && targets.Count < 3; i++)
		{
			Engine.RunFrame();
			// A target is recorded only when it changes, together with the time of the change.
			if (support.target != null && (targets.Count == 0 || targets[targets.Count - 1] != support.target))
			{
				targets.Add(support.target);
				times.Add(gm.Simulation.Time);
			}
		}
		Assert.Equal(new[] { hurt, other, hurt }, targets);
		Assert.True(other.LookupDecorator<DCStatusEffectsDecorator>().CheckActiveEffectName("DCRageEffect"));
		// The switch back to hurt comes no sooner than one target-check interval after the switch
		// to other.
		Assert.True(times[2] - times[1] >= DCAIAlly.checkTargetsDelay);
	}

	[Fact]
	public void TheNestCountsDownToEachSpawnAndItsCompysLandInLungeReachOfTheAttackersAndLungeAtThem()
	{
		// The battle is entered through the opponent list's card button instead of Attack, then up
		// to 300 frames let the attack simulation start running.
		gm.UIManager.QueuePush("OpponentList", "OpponentList", null);
		Frames(2);
		gm.UIManager.TopScreen().GetComponentInChildren<DCUILocalOpponentCard>().activateButton.SendMessage("OnClick");
		for (int i = 0; i < 300 && !(gm.Simulation is DCAttackSimulation && ((DCAttackSimulation)gm.Simulation).Running); i++) Engine.RunFrame();
		Animator animator = gm.ViewState.FindViewEntity(gm.GameState.GetEntitiesNamed("bldg_defendernest")[0]).GameObject.GetComponent<DCDefenderNestAnimator>().animator;
		// The tap deploys the raptor; two frames later one compy already exists.
		TestUtil.Tap(gm, new Vector3(10f, 0f, 10f));
		Frames(2);
		CGameEntity raptor = gm.GameState.GetEntitiesNamed("hero_raptor")[0], compy = gm.GameState.GetEntitiesNamed("enemy_compy")[0];
		// The compy carries the gate's team flag plus Unit, so it fights for the gate's side.
		Assert.Equal((uint)DCGlobals.GetTeamFlag(gm.GameState.GetEntitiesNamed("bldg_gate")[0]) | CGameEntity.EntityFlags.Unit, compy.Flags);
		DCLungeDecorator lunge = compy.LookupDecorator<DCLungeDecorator>();
		// It starts on the ground and already winding up its lunge.
		Assert.Equal(new object[] { Fix64.Zero, DCLungeDecorator.LungeStateId.Windup }, new object[] { compy.Position.y, lunge.CurrentStateId });
		List<string> events = new List<string>();
		lunge.onLungeTakeoff += () => events.Add("takeoff");
		lunge.onLungeDamageDealt += target => events.Add("hit " + target.EntityName);
		lunge.onLungeLanded += () => events.Add("landed");

		// Clearing both triggers means only triggers set from here on count in the loop below.
		animator.ResetTrigger("spawnPrep");
		animator.ResetTrigger("spawn");
		Fix64 prepared = Fix64.Zero;
		for (int i = 0; i < 300 && !animator.IsTriggerSet(Animator.StringToHash("spawn")); i++)
		{
			Engine.RunFrame();
			// prepared keeps the time of the first frame that finds spawnPrep set, with zero
			// meaning not yet seen.
			if (prepared == Fix64.Zero && animator.IsTriggerSet(Animator.StringToHash("spawnPrep"))) prepared = gm.Simulation.Time;
		}
		// With precision 1 both values are rounded to one decimal, so the gap from preparation to
		// spawn must round to 3.0.
		Assert.Equal(3f, (float)(gm.Simulation.Time - prepared), 1);
		Frames(1);
		Assert.Equal(2, gm.GameState.GetEntitiesNamed("enemy_compy").Count);
		// The compy spawned one frame later is the second entry and also begins in windup.
		Assert.Equal(DCLungeDecorator.LungeStateId.Windup, gm.GameState.GetEntitiesNamed("enemy_compy")[1].LookupDecorator<DCLungeDecorator>().CurrentStateId);
		// GetRange needs at least three events, and the first three must be the first compy's full
		// lunge at the raptor.
		Assert.Equal(new[] { "takeoff", "hit hero_raptor", "landed" }, events.GetRange(0, 3));
	}

	[Fact]
	public void ThePteraIsDeployedFromItsCardAndFliesAtFlightHeightToEnrageTheRaptor()
	{
		DCAttackMode mode = Attack();
		// After these two taps the test finds the raptor and the ptera by name, and the energy
		// label reads 3.
		TestUtil.Tap(gm, new Vector3(8f, 0f, 4f));
		TestUtil.Tap(gm, new Vector3(-2f, 0f, 7f));
		Assert.Equal("3", mode.RageMeter.energyLabel.text);
		CGameEntity raptor = gm.GameState.GetEntitiesNamed("hero_raptor")[0], ptera = gm.GameState.GetEntitiesNamed("hero_ptera")[0];
		DCStatusEffectsDecorator effects = raptor.LookupDecorator<DCStatusEffectsDecorator>();
		// The starting distance lets the test check that the ptera has moved closer by the time
		// the raptor is enraged.
		Fix64 distance = FixVector3.Distance(ptera.Position, raptor.Position);
		for (int i = 0; i < 60 && !effects.CheckActiveEffectName("DCRageEffect"); i++) Engine.RunFrame();
		Assert.True(effects.CheckActiveEffectName("DCRageEffect"));
		Assert.Equal(raptor, ptera.LookupDecorator<DCCombatDecorator>().target);
		// Both the navigation target and the ptera's own y must equal the flight height of 3
		// exactly.
		Assert.Equal((Fix64)3, ptera.LookupDecorator<DCFlightNavigationDecorator>().Target.y);
		Assert.True(ptera.Position.y == (Fix64)3 && FixVector3.Distance(ptera.Position, raptor.Position) < distance);

		// A compy's lunge at the flying ptera lands on the ground under it.
		FixVector3 away = new FixVector3(ptera.Position.x - raptor.Position.x, Fix64.Zero, ptera.Position.z - raptor.Position.z).normalized * (Fix64)3;
		// The compy is placed on the ground 3 units beyond the ptera's ground point, along the
		// horizontal line from the raptor through the ptera, on the gate's team.
		CGameEntity compy = gm.GameState.CreateNewEntity(DCGlobals.GetTeamFlag(gm.GameState.GetEntitiesNamed("bldg_gate")[0]) | (int)CGameEntity.EntityFlags.Unit, "enemy_compy", new FixVector3(ptera.Position.x, Fix64.Zero, ptera.Position.z) + away, FixQuaternion.identity, 1);
		bool landed = false;
		compy.LookupDecorator<DCLungeDecorator>().onLungeLanded += () => landed = true;
		// Up to 60 frames are allowed for the lunge to land, after which y must be exactly zero.
		for (int i = 0; i < 60 && !landed; i++) Engine.RunFrame();
		Assert.True(landed && compy.Position.y == Fix64.Zero);
	}

	[Fact]
	public void WithEveryAllyRagedTheSupportTurnsToTheHurtAllyWithinItsCheckInterval()
	{
		Attack();
		// From the ptera at (16, -2), whole at (16, -5) is 3 away and hurt at (23, -2) is 7 away.
		CGameEntity whole = SpawnAt("hero_raptor", 16f, -5f), hurt = SpawnAt("hero_raptor", 23f, -2f);
		foreach (CGameEntity raptor in new[] { whole, hurt })
			raptor.LookupDecorator<DCStunDecorator>().Stun((Fix64)100, DCStunDecorator.StunStyle.Freeze, raptor.Position, false);
		// A rage effect ending at 100 on hurt leaves whole as the only ally without rage, so the
		// support targets and enrages it.
		hurt.LookupDecorator<DCStatusEffectsDecorator>().AddEffect(new DCRageEffect { endTime = (Fix64)100 });
		DCCombatDecorator support = SpawnAt("hero_ptera", 16f, -2f).LookupDecorator<DCCombatDecorator>();
		for (int i = 0; i < 90 && !whole.LookupDecorator<DCStatusEffectsDecorator>().CheckActiveEffectName("DCRageEffect"); i++) Engine.RunFrame();
		Assert.Equal(whole, support.target);

		// A hurt support does not heal itself, so it still turns to the hurt ally.
		DCHealthDecorator health = hurt.LookupDecorator<DCHealthDecorator>(), own = support.GameEntity.LookupDecorator<DCHealthDecorator>();
		// The support is hurt first, and 61 frames pass before hurt is damaged, so a support that
		// healed itself would have had time to turn to itself.
		own.AddDamage(whole.Id, (Fix64)50);
		Frames(61);
		health.AddDamage(whole.Id, (Fix64)50);
		// The delay is measured from the damage to hurt and must not exceed one target-check
		// interval.
		Fix64 start = gm.Simulation.Time;
		for (int i = 0; i < 30 && support.target != hurt; i++) Engine.RunFrame();
		Assert.Equal(hurt, support.target);
		Assert.True(gm.Simulation.Time - start <= DCAIAlly.checkTargetsDelay);
		// Waits for hurt's health to move from 250, its value after the 50 damage, then expects
		// 260, one heal of 10, while the support stays at 100.
		for (int i = 0; i < 150 && health.Health == (Fix64)250; i++) Engine.RunFrame();
		Assert.Equal(new[] { (Fix64)260, (Fix64)100 }, new[] { health.Health, own.Health });
	}

	[Fact]
	public void ProjectilesOfEachSplashKindTravelHitTheNearestUpToTheirLimitAndAreRemoved()
	{
		DCAttackMode mode = Attack();
		CGameEntity tower = gm.GameState.GetEntitiesNamed("bldg_tower")[0];
		List<CGameEntity> pack = new List<CGameEntity>();
		for (int i = 0; i < 4; i++) pack.Add(Spawn("hero_raptor", tower, 20f + 0.3f * i));
		foreach (CGameEntity raptor in pack)
			raptor.LookupDecorator<DCStunDecorator>().Stun((FixedMath.Fix64)100, DCStunDecorator.StunStyle.Freeze, raptor.Position, false);
		DCProjectileManager projectiles = mode.Battle.ProjectileManager;
		List<DCProjectile> removed = new List<DCProjectile>();
		projectiles.onProjectileDestroyed += removed.Add;
		DCProjectile splash = projectiles.CreateProjectile(DCProjectileManager.ProjectileId.Splash, tower.Id, new DamageStats { damage = (FixedMath.Fix64)10 }, (FixedMath.Fix64)0.5f, pack[0].Id, pack[0].Position);
		// The splash is still in flight after 10 frames and has been removed, and reported through
		// onProjectileDestroyed, within 20.
		Frames(10);
		Assert.Empty(removed);
		Frames(10);
		Assert.Equal(new[] { splash }, removed);
		// The three nearest take 10 each and the fourth takes none, even though at 0.9 away it
		// lies inside the tower's 1.5 splash radius: the hit limit of 3 stops it.
		Assert.Equal(new[] { 290, 290, 290, 300 }, pack.ConvertAll(raptor => (int)raptor.LookupDecorator<DCHealthDecorator>().Health));

		foreach (DCProjectileManager.ProjectileId kind in new[] { DCProjectileManager.ProjectileId.SplashMelee, DCProjectileManager.ProjectileId.StunSplash, DCProjectileManager.ProjectileId.FreezeSplashMelee, DCProjectileManager.ProjectileId.Stun, DCProjectileManager.ProjectileId.Simple })
			Assert.NotNull(projectiles.CreateProjectile(kind, tower.Id, new DamageStats { damage = (FixedMath.Fix64)10 }, (FixedMath.Fix64)0.1f, pack[3].Id, pack[3].Position));
		Frames(5);
		// Within five frames every projectile of the other kinds has been removed.
		Assert.Empty(projectiles.GetProjectiles());
		Assert.Equal(280, (int)pack[3].LookupDecorator<DCHealthDecorator>().Health);

		// The large flyer takes up two of the splash's three hits.
		CGameEntity[] mixed = { SpawnAt("hero_ptera", 3f, 3f), SpawnAt("hero_raptor", 3.5f, 3f), SpawnAt("hero_raptor", 2.5f, 3f) };
		projectiles.CreateProjectile(DCProjectileManager.ProjectileId.Splash, tower.Id, new DamageStats { damage = (FixedMath.Fix64)10 }, (FixedMath.Fix64)0.05f, mixed[1].Id, mixed[1].Position);
		Frames(3);
		// Only units below their maximum health count as hit.
		Assert.Equal(2, System.Array.FindAll(mixed, unit => unit.LookupDecorator<DCHealthDecorator>().Health < unit.LookupDecorator<DCHealthDecorator>().MaxHealth.value).Length);
	}

	[Fact]
	public void TheDeveloperHotspotWinsInAttackModeAndRefusesElsewhere()
	{
		Vector3 hotspot = GameObject.Find("Developer Hotspot").transform.position;
		TestUtil.Tap(gm, hotspot);
		// Outside attack mode the tap only shows this message.
		Assert.Equal("You can only do this from Attack Mode!", gm.UIManager.GetScreen<CUIGameMessageScreen>("GameMessage").messageLabel.text);

		DCAttackMode mode = Attack();
		TestUtil.Tap(gm, hotspot);
		// In attack mode the same tap ends the battle in Victory, and after 200 frames the game is
		// back in town.
		Assert.Equal(DCCombatResult.Victory, mode.Battle.Result);
		Frames(200);
		Assert.IsType<DCTownMode>(gm.GameModeManager.CurrentGameMode);
	}
}
