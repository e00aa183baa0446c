using FixedMath;

/// <summary>
/// The entity's part in combat: its attack at its level (the upgrade table's "Damage", "Attack
/// Range" and "Attack Interval", and the kind of projectile, "Projectile", a
/// DCProjectileManager.ProjectileId name), and, each step of a battle, choosing a target (its
/// behaviour tree's, else the nearest enemy it sees), going to it when it can move, and attacking
/// it in range: a dash or lunge when it has one (a lunge lands under the target, at the entity's
/// own height, so a ground unit lands on the ground), else a projectile. An entity that dies on
/// attack is destroyed after its first. Attacks aimed at an entity whose redirectEntity is set go
/// to that entity instead (a child entity sends them to its parent).
/// </summary>
public class DCCombatDecorator : CGameEntityDecorator
{
	public CGameEntity redirectEntity;
	public Fix64 range;
	public bool isDieOnAttack;
	public CGameEntity target;

	private Fix64 damage;
	private Fix64 interval;
	private DCProjectileManager.ProjectileId projectile = DCProjectileManager.ProjectileId.Simple;
	private Fix64 nextAttack;

	public DCCombatDecorator(CGameEntity toDecorate) : base(toDecorate)
	{
	}

	/// <summary>
	/// The battle time from which the entity may attack again.
	/// </summary>
	public Fix64 NextAttack
	{
		get { return nextAttack; }
	}

	public override void LoadFromBlueprint(CBlueprint bp)
	{
		UpgradeManager upgrades = DCGameManager.Instance.UpgradeManager;
		int level = GameEntity.CurrentUpgradeLevel;
		damage = upgrades.GetValue<Fix64>(GameEntity.EntityName, "Damage", level);
		range = upgrades.GetValue<Fix64>(GameEntity.EntityName, "Attack Range", level);
		interval = upgrades.GetValue<Fix64>(GameEntity.EntityName, "Attack Interval", level);
		string kind = upgrades.GetValue<string>(GameEntity.EntityName, "Projectile", level);
		if (!string.IsNullOrEmpty(kind))
		{
			projectile = (DCProjectileManager.ProjectileId)System.Enum.Parse(typeof(DCProjectileManager.ProjectileId), kind);
		}
		bp.TryGetDatum<bool>("Die On Attack", out isDieOnAttack);
	}

	public override void ManagedUpdate()
	{
		DCAttackSimulation battle = DCGameManager.Instance.Simulation as DCAttackSimulation;
		DCStunDecorator stun;
		if (battle == null || !battle.Running || GameEntity.Destroyed || (GameEntity.TryLookupDecorator(out stun) && stun.IsStunned))
		{
			return;
		}
		DCDashDecorator dash;
		bool hasDash = GameEntity.TryLookupDecorator(out dash);
		DCLungeDecorator lunge;
		bool hasLunge = GameEntity.TryLookupDecorator(out lunge);
		if (hasDash && dash.IsDashing)
		{
			dash.UpdateDashState();
			return;
		}
		if (hasLunge && lunge.CurrentStateId != DCLungeDecorator.LungeStateId.Idle)
		{
			lunge.UpdateLungeState();
			return;
		}

		ChooseTarget();
		if (target == null)
		{
			return;
		}
		Fix64 gap = FixVector3.Distance(GameEntity.Position, target.Position) - target.BoundingSphere.radius - GameEntity.BoundingSphere.radius;
		if (hasDash && dash.InDashRange(target.Position) && dash.SetupDash(target.Position, target))
		{
			dash.UpdateDashState();
		}
		else if (hasLunge && lunge.InLungeRange(target.Position) && lunge.SetupLunge(new FixVector3(target.Position.x, GameEntity.Position.y, target.Position.z), target))
		{
			lunge.UpdateLungeState();
		}
		else if (gap <= range)
		{
			Attack(battle);
		}
		else
		{
			DCNavigationDecorator navigation;
			if (GameEntity.TryLookupDecorator(out navigation))
			{
				navigation.MoveTowards(target.Position);
			}
		}
	}

	private void ChooseTarget()
	{
		DCBehaviorDecorator behavior;
		if (GameEntity.TryLookupDecorator(out behavior))
		{
			target = behavior.Think();
			if (target != null && target.Destroyed)
			{
				target = null;
			}
			return;
		}
		DCTargetDecorator targeting = GameEntity.LookupDecorator<DCTargetDecorator>();
		if (target != null && targeting.CanTarget(target))
		{
			return;
		}
		target = GameEntity.LookupDecorator<DCVisionDecorator>().SearchForEnemyTargets().Find(targeting.CanTarget);
	}

	private void Attack(DCAttackSimulation battle)
	{
		if (battle.Time < nextAttack)
		{
			return;
		}
		nextAttack = battle.Time + interval;
		DCCombatDecorator redirect = target.LookupDecorator<DCCombatDecorator>();
		CGameEntity victim = redirect != null && redirect.redirectEntity != null ? redirect.redirectEntity : target;
		DCStatusEffectsDecorator effects;
		Fix64 hit = damage;
		if (GameEntity.TryLookupDecorator(out effects) && effects.CheckActiveEffectName(nameof(DCRageEffect)))
		{
			hit = hit * ((DCRageEffect)effects.effects.Find(effect => effect is DCRageEffect)).damageMultiplier;
		}
		battle.ProjectileManager.CreateProjectile(projectile, GameEntity.Id, new DamageStats { damage = hit }, battle.Timestep, victim.Id, victim.Position);
		if (isDieOnAttack)
		{
			GameEntity.Destroy();
		}
	}
}
