using System.Collections.Generic;
using FixedMath;

/// <summary>
/// A single hit that also stuns the target for "StunDuration" seconds of its damage stats (one
/// second).
/// </summary>
public class DCStunProjectile : DCProjectile
{
	public static readonly Fix64 StunDuration = Fix64.One;

	public DCStunProjectile(string attackerId, string targetId, DamageStats dmgStats, Fix64 travelTime) : base(attackerId, targetId, dmgStats, travelTime)
	{
	}

	protected override void Hit()
	{
		base.Hit();
		CGameEntity target = DCGameManager.Instance.GameState.GetEntity(targetId);
		DCStunDecorator stun;
		if (target != null && target.TryLookupDecorator(out stun))
		{
			stun.Stun(StunDuration, DCStunDecorator.StunStyle.Stun, target.Position, false);
		}
	}
}

/// <summary>
/// Hits what is within radius of its origin, up to its hit limit.
/// </summary>
public class DCSplashProjectile : DCAreaProjectile
{
	protected FixVector3 origin;
	protected Fix64 radius;

	public DCSplashProjectile(string attackerId, string targetId, DamageStats dmgStats, Fix64 travelTime, int hitLimit, HashSet<string> validNames, int validTeamFlags, FixVector3 origin, Fix64 radius)
		: base(attackerId, targetId, dmgStats, travelTime, hitLimit, validNames, validTeamFlags)
	{
		this.origin = origin;
		this.radius = radius;
	}

	protected override void Hit()
	{
		ApplyDamage(GetEntitiesInSphere(origin, radius));
	}
}

/// <summary>
/// A splash that also stuns (or freezes) everything it hits for a second.
/// </summary>
public class DCStunAreaProjectile : DCSplashProjectile
{
	private DCStunDecorator.StunStyle style;

	public DCStunAreaProjectile(string attackerId, string targetId, DamageStats dmgStats, Fix64 travelTime, int hitLimit, HashSet<string> validNames, int validTeamFlags, FixVector3 origin, Fix64 radius, DCStunDecorator.StunStyle style)
		: base(attackerId, targetId, dmgStats, travelTime, hitLimit, validNames, validTeamFlags, origin, radius)
	{
		this.style = style;
	}

	protected override void Hit()
	{
		List<CGameEntity> hit = GetEntitiesInSphere(origin, radius);
		ApplyDamage(hit);
		foreach (CGameEntity entity in hit)
		{
			DCStunDecorator stun;
			if (entity.TryLookupDecorator(out stun))
			{
				stun.Stun(DCStunProjectile.StunDuration, style, origin, true);
			}
		}
	}
}

/// <summary>
/// Hits what lies along a line from its origin towards the target point: length long and width
/// wide, nearest first up to the hit limit.
/// </summary>
public class DCSplashLineProjectile : DCAreaProjectile
{
	private FixVector3 origin;
	private FixVector3 direction;
	private Fix64 width;
	private Fix64 length;

	public DCSplashLineProjectile(string attackerId, string targetId, DamageStats dmgStats, Fix64 travelTime, int hitLimit, HashSet<string> validNames, int validTeamFlags, FixVector3 origin, FixVector3 targetPos, Fix64 width, Fix64 length)
		: base(attackerId, targetId, dmgStats, travelTime, hitLimit, validNames, validTeamFlags)
	{
		this.origin = origin;
		direction = (targetPos - origin).normalized;
		this.width = width;
		this.length = length;
	}

	protected override void Hit()
	{
		List<CGameEntity> hit = GetEntitiesInSphere(origin, length).FindAll(entity =>
		{
			FixVector3 offset = entity.Position - origin;
			Fix64 along = offset.x * direction.x + offset.y * direction.y + offset.z * direction.z;
			return along >= Fix64.Zero && along <= length && (offset - direction * along).magnitude <= width * Fix64.Half + entity.BoundingSphere.radius;
		});
		ApplyDamage(hit);
	}
}

/// <summary>
/// A sweep that lands startOffset past the target point and hits what is within radius there.
/// </summary>
public class DCLineSweepProjectile : DCAreaProjectile
{
	private FixVector3 targetPos;
	private Fix64 radius;
	private Fix64 startOffset;

	public DCLineSweepProjectile(string attackerId, string targetId, DamageStats dmgStats, Fix64 travelTime, int hitLimit, HashSet<string> validNames, int validTeamFlags, FixVector3 targetPos, Fix64 radius, Fix64 startOffset)
		: base(attackerId, targetId, dmgStats, travelTime, hitLimit, validNames, validTeamFlags)
	{
		this.targetPos = targetPos;
		this.radius = radius;
		this.startOffset = startOffset;
	}

	protected override void Hit()
	{
		CGameEntity attacker = DCGameManager.Instance.GameState.GetEntity(attackerId);
		FixVector3 direction = attacker != null ? (targetPos - attacker.Position).normalized : FixVector3.zero;
		ApplyDamage(GetEntitiesInSphere(targetPos + direction * startOffset, radius));
	}
}

/// <summary>
/// Hits what is within radius of its origin and within half the angle (degrees) of the line to
/// the target point.
/// </summary>
public class DCConeProjectile : DCAreaProjectile
{
	private FixVector3 origin;
	private FixVector3 direction;
	private Fix64 angle;
	private Fix64 radius;

	public DCConeProjectile(string attackerId, string targetId, DamageStats dmgStats, Fix64 travelTime, int hitLimit, HashSet<string> validNames, int validTeamFlags, FixVector3 origin, FixVector3 targetPos, Fix64 angle, Fix64 radius)
		: base(attackerId, targetId, dmgStats, travelTime, hitLimit, validNames, validTeamFlags)
	{
		this.origin = origin;
		direction = (targetPos - origin).normalized;
		this.angle = angle;
		this.radius = radius;
	}

	protected override void Hit()
	{
		ApplyDamage(GetEntitiesInSphere(origin, radius).FindAll(entity =>
			UnityEngine.Vector3.Angle((UnityEngine.Vector3)direction, (UnityEngine.Vector3)(entity.Position - origin)) <= (float)angle * 0.5f));
	}
}

/// <summary>
/// Enrages an ally: it takes allyDamagePercent of its maximum health as damage and its attacks
/// hit harder for five seconds.
/// </summary>
public class DCRageProjectile : DCProjectile
{
	public static readonly Fix64 RageDuration = (Fix64)5;
	private Fix64 allyDamagePercent;

	public DCRageProjectile(CGameEntity attacker, string targetId, DamageStats dmgStats, Fix64 allyDamagePercent, Fix64 travelTime) : base(attacker.Id, targetId, dmgStats, travelTime)
	{
		this.allyDamagePercent = allyDamagePercent;
	}

	protected override void Hit()
	{
		CGameEntity target = DCGameManager.Instance.GameState.GetEntity(targetId);
		if (target == null || target.Destroyed)
		{
			return;
		}
		DCStatusEffectsDecorator effects;
		if (target.TryLookupDecorator(out effects))
		{
			effects.AddEffect(new DCRageEffect { endTime = DCGameManager.Instance.Simulation.Time + RageDuration });
		}
		DCHealthDecorator health;
		if (allyDamagePercent > Fix64.Zero && target.TryLookupDecorator(out health))
		{
			FireProjectileHitEvent(new List<DamageInfo> { health.AddDamage(attackerId, health.MaxHealth.value * allyDamagePercent / (Fix64)100) });
		}
	}
}

/// <summary>
/// Lands the attacker's "Spawn Entity", a unit of its team, on the ground in front of the target,
/// midway through its lunge range ("Lunge Range Min" to "Max"), so that its lunge reaches it.
/// </summary>
public class DCSpawnProjectile : DCProjectile
{
	private string spawnName;
	private uint team;
	private Fix64 reach;

	public DCSpawnProjectile(CGameEntity attacker, string targetId, DamageStats dmgStats, Fix64 travelTime) : base(attacker.Id, targetId, dmgStats, travelTime)
	{
		spawnName = DCGameManager.Instance.BlueprintManager.GetBlueprint(attacker.EntityName).GetDatum<string>("Spawn Entity");
		team = (uint)DCGlobals.GetTeamFlag(attacker) | CGameEntity.EntityFlags.Unit;
		CBlueprint spawn = DCGameManager.Instance.BlueprintManager.GetBlueprint(spawnName);
		reach = (spawn.GetDatum<Fix64>("Lunge Range Min") + spawn.GetDatum<Fix64>("Lunge Range Max")) / (Fix64)2;
	}

	protected override void Hit()
	{
		CGameEntity target = DCGameManager.Instance.GameState.GetEntity(targetId);
		if (target != null)
		{
			FixVector3 land = target.Position + target.Rotation * new FixVector3(Fix64.Zero, Fix64.Zero, reach);
			DCGameManager.Instance.GameState.CreateNewEntity((int)team, spawnName, new FixVector3(land.x, Fix64.Zero, land.z), FixQuaternion.identity, 1);
		}
	}
}
