using System;
using System.Collections.Generic;
using CitiesEngine;
using FixedMath;

/// <summary>
/// A range between two fixed-point values (a dash's or lunge's reach, its height).
/// </summary>
public class FixedMinMaxRangeAttribute : Attribute
{
	public Fix64 min;
	public Fix64 max;
}

/// <summary>
/// What an entity may attack: the kinds of entity that can be hurt (those with a health
/// decorator), on the other team.
/// </summary>
public class DCTargetDecorator : CGameEntityDecorator
{
	public class TargetInfo
	{
		public HashSet<string> AllTargetables = new HashSet<string>();
	}

	public TargetInfo info = new TargetInfo();

	public DCTargetDecorator(CGameEntity toDecorate) : base(toDecorate)
	{
	}

	public override void LoadFromBlueprint(CBlueprint bp)
	{
		foreach (CBlueprint other in DCGameManager.Instance.BlueprintManager.GetBlueprints())
		{
			List<string> decorators;
			if (other.TryGetDatum<List<string>>("Decorators", out decorators) && decorators.Contains("GameD_Health"))
			{
				info.AllTargetables.Add(other.GetDatum<string>("Name"));
			}
		}
	}

	/// <summary>
	/// The team flag of the entity's enemies.
	/// </summary>
	public int GetTargetableTeamFlag()
	{
		return DCGlobals.GetTeamFlag(GameEntity) == (int)CGameEntity.EntityFlags.Friendly ? (int)CGameEntity.EntityFlags.Enemy : (int)CGameEntity.EntityFlags.Friendly;
	}

	/// <summary>
	/// The entity is one this one may attack.
	/// </summary>
	public bool CanTarget(CGameEntity other)
	{
		return !other.Destroyed && (other.Flags & (uint)GetTargetableTeamFlag()) != 0 && info.AllTargetables.Contains(other.EntityName);
	}
}

/// <summary>
/// What an entity sees: the entities that can be hurt within its "Vision Range" (8 without one),
/// nearest first.
/// </summary>
public class DCVisionDecorator : CGameEntityDecorator
{
	public Fix64 range = (Fix64)8;

	public DCVisionDecorator(CGameEntity toDecorate) : base(toDecorate)
	{
	}

	public override void LoadFromBlueprint(CBlueprint bp)
	{
		Fix64 vision;
		if (bp.TryGetDatum<Fix64>("Vision Range", out vision))
		{
			range = vision;
		}
	}

	public List<CGameEntity> SearchForAllyTargets()
	{
		return Search(DCGlobals.GetTeamFlag(GameEntity));
	}

	public List<CGameEntity> SearchForEnemyTargets()
	{
		return Search(GameEntity.LookupDecorator<DCTargetDecorator>().GetTargetableTeamFlag());
	}

	private List<CGameEntity> Search(int teamFlag)
	{
		List<CGameEntity> seen = DCGameManager.Instance.GameState.EntityQuadTree.GetEntitiesInRadius(GameEntity.Position, range, teamFlag);
		seen.RemoveAll(other => other == GameEntity || other.Destroyed || !other.HasDecorator<DCHealthDecorator>());
		seen.Sort((a, b) => FixVector3.Distance(GameEntity.Position, a.Position).CompareTo(FixVector3.Distance(GameEntity.Position, b.Position)));
		return seen;
	}
}

/// <summary>
/// Moves the entity towards a point at its "Speed" (2 without one), steered as a vehicle; a flying
/// unit starts at its "Flight Height" and keeps it above the point.
/// </summary>
public class DCNavigationDecorator : CGameEntityDecorator
{
	protected Vehicle Vehicle = new Vehicle();
	private Fix64 height;

	public DCNavigationDecorator(CGameEntity toDecorate) : base(toDecorate)
	{
	}

	public override void LoadFromBlueprint(CBlueprint bp)
	{
		Fix64 speed;
		Vehicle.maxSpeed = bp.TryGetDatum<Fix64>("Speed", out speed) ? speed : (Fix64)2;
		bp.TryGetDatum<Fix64>("Flight Height", out height);
		GameEntity.Position = GameEntity.Position + FixVector3.up * height;
		new CSteerForPoint(Vehicle);
	}

	/// <summary>
	/// One simulation step towards the point: every point steering of the vehicle aims at it.
	/// </summary>
	public void MoveTowards(FixVector3 point)
	{
		foreach (CSteering steering in Vehicle.steerings)
		{
			if (steering is CSteerForPoint)
			{
				((CSteerForPoint)steering).Point = point + FixVector3.up * height;
			}
		}
		Vehicle.Position = GameEntity.Position;
		Vehicle.Update(DCGameManager.Instance.Simulation.Timestep);
		GameEntity.Position = Vehicle.Position;
	}
}

/// <summary>
/// Turns the entity to face a point.
/// </summary>
public class DCLookTargetDecorator : CGameEntityDecorator
{
	private FixVector3 lookTarget;

	public DCLookTargetDecorator(CGameEntity toDecorate) : base(toDecorate)
	{
	}

	public void SetLookTarget(FixVector3 target)
	{
		lookTarget = target;
	}

	public void UpdateLook()
	{
		UnityEngine.Vector3 direction = (UnityEngine.Vector3)(lookTarget - GameEntity.Position);
		direction.y = 0f;
		if (direction.sqrMagnitude > 0f)
		{
			GameEntity.Rotation = (FixQuaternion)UnityEngine.Quaternion.LookRotation(direction);
		}
	}
}

/// <summary>
/// Stops the entity for a while (stunned or frozen); listeners hear when a stun starts and ends.
/// </summary>
public class DCStunDecorator : CGameEntityDecorator
{
	public enum StunStyle
	{
		Stun,
		Freeze
	}

	public delegate void StunSetDelegate(Fix64 duration, StunStyle style, FixVector3 sourcePosition, bool approachCenter);

	public event StunSetDelegate onStunSet;
	public event Action onStunFinish;

	private Fix64 stunEnd;

	public DCStunDecorator(CGameEntity toDecorate) : base(toDecorate)
	{
	}

	public bool IsStunned { get; private set; }

	public void Stun(Fix64 duration, StunStyle style, FixVector3 sourcePosition, bool approachCenter)
	{
		IsStunned = true;
		stunEnd = DCGameManager.Instance.Simulation.Time + duration;
		if (onStunSet != null)
		{
			onStunSet(duration, style, sourcePosition, approachCenter);
		}
	}

	public override void ManagedUpdate()
	{
		if (IsStunned && DCGameManager.Instance.Simulation.Time >= stunEnd)
		{
			IsStunned = false;
			if (onStunFinish != null)
			{
				onStunFinish();
			}
		}
	}
}

/// <summary>
/// An effect on an entity for a while, known by its class name.
/// </summary>
public class DCStatusEffect
{
	public Fix64 endTime;
}

/// <summary>
/// Rage: the entity's attacks hit harder (by the effect's multiplier) while it lasts.
/// </summary>
public class DCRageEffect : DCStatusEffect
{
	public Fix64 damageMultiplier = (Fix64)1.5f;
}

/// <summary>
/// The effects on an entity; each goes when its time is up.
/// </summary>
public class DCStatusEffectsDecorator : CGameEntityDecorator
{
	public List<DCStatusEffect> effects = new List<DCStatusEffect>();

	public DCStatusEffectsDecorator(CGameEntity toDecorate) : base(toDecorate)
	{
	}

	public void AddEffect(DCStatusEffect effect)
	{
		effects.Add(effect);
	}

	public bool CheckActiveEffectName(string effectName)
	{
		return effects.Exists(effect => effect.GetType().Name == effectName);
	}

	public override void ManagedUpdate()
	{
		effects.RemoveAll(effect => effect.endTime <= DCGameManager.Instance.Simulation.Time);
	}
}

/// <summary>
/// Heals the allies within "Heal Radius" of its bounds (as the attack range counts) by "Heal
/// Amount" every "Heal Interval" seconds; lastHealCount is how many the last pulse healed.
/// </summary>
public class DCAreaHealPulseDecorator : CGameEntityDecorator
{
	public int lastHealCount;
	private Fix64 radius;
	private Fix64 amount;
	private Fix64 interval;
	private Fix64 nextPulse;

	public DCAreaHealPulseDecorator(CGameEntity toDecorate) : base(toDecorate)
	{
	}

	public override void LoadFromBlueprint(CBlueprint bp)
	{
		radius = bp.GetDatum<Fix64>("Heal Radius");
		amount = bp.GetDatum<Fix64>("Heal Amount");
		interval = bp.GetDatum<Fix64>("Heal Interval");
	}

	public override void ManagedUpdate()
	{
		if (!(DCGameManager.Instance.Simulation is DCCombatSimulation) || DCGameManager.Instance.Simulation.Time < nextPulse)
		{
			return;
		}
		nextPulse = DCGameManager.Instance.Simulation.Time + interval;
		lastHealCount = 0;
		foreach (CGameEntity ally in DCGameManager.Instance.GameState.EntityQuadTree.GetEntitiesInRadius(GameEntity.Position, radius + GameEntity.BoundingSphere.radius, DCGlobals.GetTeamFlag(GameEntity)))
		{
			DCHealthDecorator health;
			if (ally != GameEntity && ally.TryLookupDecorator(out health) && health.Health < health.MaxHealth.value)
			{
				health.Heal(amount);
				lastHealCount++;
			}
		}
	}
}

/// <summary>
/// The dash of a hero, as the blueprint's "Dash" data sets it.
/// </summary>
public class DCHeroDashDecorator : DCDashDecorator
{
	public DCHeroDashDecorator(CGameEntity toDecorate) : base(toDecorate)
	{
	}
}
