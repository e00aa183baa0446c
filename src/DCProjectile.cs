using System;
using System.Collections.Generic;
using FixedMath;

/// <summary>
/// What an attack does: its damage, and the chance (0 to 1) and multiplier of a critical hit.
/// </summary>
public class DamageStats
{
	public Fix64 damage;
	public Fix64 critChance;
	public Fix64 critMultiplier = (Fix64)2;
}

/// <summary>
/// A projectile of an attack: it flies for its travel time, then hits its target (its subclasses
/// hit other ways) and asks to be removed.
/// </summary>
public class DCProjectile
{
	public string attackerId;
	public string targetId;
	public DamageStats damageStats;
	public Fix64 travelTime;
	public Fix64 elapsedTime;

	/// <summary>
	/// The projectile hit (what each hit did).
	/// </summary>
	public event Action<DCProjectile, List<DamageInfo>> onProjectileHit;

	public DCProjectile(string attackerId, string targetId, DamageStats damageStats, Fix64 travelTime)
	{
		this.attackerId = attackerId;
		this.targetId = targetId;
		this.damageStats = damageStats;
		this.travelTime = travelTime;
	}

	/// <summary>
	/// The manager removes it at its next update.
	/// </summary>
	public bool PendingDelete { get; private set; }

	/// <summary>
	/// Once its travel time has passed, it hits and is done.
	/// </summary>
	public virtual void ManagedUpdate()
	{
		if (elapsedTime >= travelTime && !PendingDelete)
		{
			Hit();
			Destroy();
		}
	}

	/// <summary>
	/// Hits the target, when it is still there.
	/// </summary>
	protected virtual void Hit()
	{
		CGameEntity target = DCGameManager.Instance.GameState.GetEntity(targetId);
		if (target == null || target.Destroyed)
		{
			return;
		}
		List<DamageInfo> hits = new List<DamageInfo>();
		ApplyDamage(target, hits);
		FireProjectileHitEvent(hits);
	}

	/// <summary>
	/// Deals the damage to the target, critical by chance, and adds what it did to hits.
	/// </summary>
	public void ApplyDamage(CGameEntity target, List<DamageInfo> hits)
	{
		DCHealthDecorator health;
		if (!target.TryLookupDecorator(out health))
		{
			return;
		}
		bool critical = damageStats.critChance > Fix64.Zero && DCGameManager.Instance.Simulation.NextFraction() < damageStats.critChance;
		hits.Add(health.AddDamage(attackerId, critical ? damageStats.damage * damageStats.critMultiplier : damageStats.damage, critical));
	}

	public void FireProjectileHitEvent(List<DamageInfo> hits)
	{
		if (onProjectileHit != null)
		{
			onProjectileHit(this, hits);
		}
	}

	public void Destroy()
	{
		PendingDelete = true;
	}
}
