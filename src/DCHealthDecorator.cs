using System;
using FixedMath;

/// <summary>
/// An entity's life in battle: health, and armour that takes damage first; a chance (0 to 1) to
/// evade a hit; and how many of a splash's hits it takes up (splashAbsorbSize). The values are the
/// upgrade table's at the entity's level ("Health", "Armor", "Evasion"), else its blueprint's. At
/// no health the entity is destroyed.
/// </summary>
public class DCHealthDecorator : CGameEntityDecorator
{
	/// <summary>
	/// A value with the bonus on top of it that abilities add for a while.
	/// </summary>
	public class Stat
	{
		public Fix64 value;
		public Fix64 bonus;
	}

	public delegate void DamageAppliedDelegate(ref DamageInfo info);

	public event DamageAppliedDelegate onDamageApplied;

	/// <summary>
	/// Health and maximum health after a change.
	/// </summary>
	public event Action<Fix64, Fix64> onHealthUpdated;

	public DCHealthDecorator(CGameEntity toDecorate) : base(toDecorate)
	{
	}

	public Fix64 Health { get; private set; }
	public Stat MaxHealth = new Stat();
	public Fix64 Armor { get; private set; }
	public Stat MaxArmor = new Stat();
	public Stat Evasion = new Stat();
	public int splashAbsorbSize = 1;

	public override void LoadFromBlueprint(CBlueprint bp)
	{
		MaxHealth.value = Value(bp, "Health", (Fix64)100);
		MaxArmor.value = Value(bp, "Armor", Fix64.Zero);
		Evasion.value = Value(bp, "Evasion", Fix64.Zero);
		int absorb;
		if (bp.TryGetDatum<int>("Splash Absorb Size", out absorb))
		{
			splashAbsorbSize = absorb;
		}
		Health = MaxHealth.value;
		Armor = MaxArmor.value;
	}

	private Fix64 Value(CBlueprint bp, string key, Fix64 fallback)
	{
		Fix64 value;
		if (DCGameManager.Instance.UpgradeManager.ValueExists(GameEntity.EntityName, key, GameEntity.CurrentUpgradeLevel))
		{
			return DCGameManager.Instance.UpgradeManager.GetValue<Fix64>(GameEntity.EntityName, key, GameEntity.CurrentUpgradeLevel);
		}
		return bp.TryGetDatum<Fix64>(key, out value) ? value : fallback;
	}

	/// <summary>
	/// A hit of damage from the attacker: evaded by chance (the simulation's random draw), else
	/// taken by the armour first and then the health. The listeners are told what it did.
	/// </summary>
	public DamageInfo AddDamage(string attackerId, Fix64 damage, bool isCriticalHit = false)
	{
		DamageInfo info = new DamageInfo { targetId = GameEntity.Id, attackerId = attackerId, isCriticalHit = isCriticalHit };
		Fix64 evasion = Evasion.value + Evasion.bonus;
		if (evasion > Fix64.Zero && DCGameManager.Instance.Simulation.NextFraction() < evasion)
		{
			info.isEvaded = true;
		}
		else
		{
			info.armorDmg = Armor < damage ? Armor : damage;
			Armor -= info.armorDmg;
			Fix64 rest = damage - info.armorDmg;
			info.healthDmg = Health < rest ? Health : rest;
			Health -= info.healthDmg;
		}
		if (onDamageApplied != null)
		{
			onDamageApplied(ref info);
		}
		UpdatedHealth();
		if (Health <= Fix64.Zero && !GameEntity.Destroyed)
		{
			GameEntity.Destroy();
		}
		return info;
	}

	/// <summary>
	/// Gives back up to amount of health, at most the maximum.
	/// </summary>
	public void Heal(Fix64 amount)
	{
		Health = Health + amount < MaxHealth.value ? Health + amount : MaxHealth.value;
		UpdatedHealth();
	}

	private void UpdatedHealth()
	{
		if (onHealthUpdated != null)
		{
			onHealthUpdated(Health, MaxHealth.value);
		}
	}
}
