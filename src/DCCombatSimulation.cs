using System.Collections.Generic;
using FixedMath;

/// <summary>
/// The simulation of a battle: the train's cars stand on the battlefield, and the projectiles fly.
/// </summary>
public class DCCombatSimulation : CSimulation
{
	public List<CGameEntity> TrainBuildings = new List<CGameEntity>();

	public DCProjectileManager ProjectileManager = new DCProjectileManager();

	public override void ManagedUpdate()
	{
		base.ManagedUpdate();
		ProjectileManager.ManagedUpdate();
	}
}

/// <summary>
/// How a battle ended.
/// </summary>
public enum DCCombatResult
{
	Victory,
	Defeat
}

/// <summary>
/// The simulation of an attack: the attacker's deployables and energy (one more every
/// secondsPerEnergy up to energyMax; a deploy costs the card's "Energy Cost"), the enemy's
/// headquarters (its gate), and the round's time. The attack is won when the headquarters falls,
/// and lost when the time is up or every deployable is used and every deployed unit is gone.
/// </summary>
public class DCAttackSimulation : DCCombatSimulation
{
	public DCDeploymentManager attackerDeploymentMgr = new DCDeploymentManager();

	public CGameEntity EnemyHQ;

	public AttackerCombatStage Stage;

	public int Energy { get; private set; }

	/// <summary>
	/// The battle is being fought (not before its battlefield is ready, nor after its end); the
	/// round's time counts from when it starts.
	/// </summary>
	public bool Running
	{
		get { return running; }
		set
		{
			if (value && !running)
			{
				roundStart = Time;
			}
			running = value;
		}
	}

	public DCCombatResult? Result { get; private set; }

	/// <summary>
	/// How far (0 to 1) the next point of energy has come.
	/// </summary>
	public Fix64 EnergyRegenProgress
	{
		get { return Fix64.One - (nextEnergy - Time) / (Fix64)Stage.secondsPerEnergy; }
	}

	private List<CGameEntity> deployed = new List<CGameEntity>();
	private Fix64 nextEnergy;
	private bool running;
	private Fix64 roundStart;

	public DCAttackSimulation(AttackerCombatStage stage)
	{
		Stage = stage;
		Energy = stage.energyMax;
	}

	/// <summary>
	/// Puts the deployable's units on the battlefield at the point, on the attacker's side;
	/// false (and nothing deployed) when it was used already or the energy is short.
	/// </summary>
	public bool Deploy(DCDeployable deployable, FixVector3 point)
	{
		int cost;
		DCGameManager.Instance.BlueprintManager.GetBlueprint(deployable.identity.ID).TryGetDatum<int>("Energy Cost", out cost);
		if (!Running || !attackerDeploymentMgr.GetDeployables().Contains(deployable) || Energy < cost)
		{
			return false;
		}
		Energy -= cost;
		attackerDeploymentMgr.GetDeployables().Remove(deployable);
		foreach (DCCardIdentity.SpawnEntityInfo spawn in deployable.identity.GetSpawnInfos())
		{
			deployed.Add(DCGameManager.Instance.GameState.CreateNewEntity((int)(CGameEntity.EntityFlags.Friendly | CGameEntity.EntityFlags.Unit), spawn.name, point, FixQuaternion.identity, spawn.level));
		}
		return true;
	}

	public override void ManagedUpdate()
	{
		base.ManagedUpdate();
		if (!Running)
		{
			return;
		}
		if (Time >= nextEnergy)
		{
			Energy = System.Math.Min(Energy + 1, Stage.energyMax);
			nextEnergy = Time + Stage.secondsPerEnergy;
		}
		if (EnemyHQ == null || EnemyHQ.Destroyed)
		{
			End(DCCombatResult.Victory);
		}
		else if (Time - roundStart >= Stage.roundTime || (attackerDeploymentMgr.GetDeployables().Count == 0 && deployed.TrueForAll(unit => unit.Destroyed)))
		{
			End(DCCombatResult.Defeat);
		}
	}

	public void End(DCCombatResult result)
	{
		if (Running)
		{
			Running = false;
			Result = result;
		}
	}
}

/// <summary>
/// A card the attacker may deploy onto the battlefield.
/// </summary>
public class DCDeployable
{
	public DCCardIdentity identity;
}

/// <summary>
/// The attacker's deployables not used yet, in the order of the loadout.
/// </summary>
public class DCDeploymentManager
{
	private List<DCDeployable> deployables = new List<DCDeployable>();

	public List<DCDeployable> GetDeployables()
	{
		return deployables;
	}
}
