/*
 * Creates combat projectiles of several shapes, keeps them in one active list, and steps them each
 * simulation tick. CreateProjectile reads the attacker's entity and blueprint, picks a projectile
 * class and its geometry from blueprint datums, then registers the projectile and raises
 * onProjectileCreated. ManagedUpdate advances each live projectile by the simulation timestep and
 * removes any whose PendingDelete is set, raising onProjectileDestroyed just before removal.
 * ClearProjectiles only calls Destroy on each entry; the list itself shrinks only in
 * ManagedUpdate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DCProjectileManager
{
    public const string blueprintKey_AllyDamage = "Ally Damage";

    /// <summary>
    /// Owned here. Callers get copies through GetProjectiles, and entries leave only through
    /// ManagedUpdate.
    /// </summary>
    private List<DCProjectile> activeProjectiles;

    /// <summary>
    /// The melee variants of splash, stun and freeze centre their area on the attacker; the plain
    /// variants centre on the primary target when it is found.
    /// </summary>
    public enum ProjectileId : int { Simple, Splash, SplashMelee, Stun, LineSweep, SplashLine, Cone, ConeCombatRange , StunSplash , StunSplashMelee , FreezeSplash, FreezeSplashMelee, Rage, Spawner };

    public delegate void ProjectileDelegate ( DCProjectile projectile );
	public event ProjectileDelegate onProjectileCreated;
	public event ProjectileDelegate onProjectileDestroyed;

    public DCProjectileManager()
    {
        activeProjectiles = new List<DCProjectile>();
    }

    public DCProjectile CreateProjectile(ProjectileId pId, string attackerId, DamageStats dmgStats, FixedMath.Fix64 travelTime, string targetId, FixedMath.FixVector3 targetPos)
    {
        DCProjectile proj = null;

        // The attacker entity and blueprint are looked up for every type, even Simple and Stun
        // which do not use them, so attackerId must name an existing entity.
        var attackerEnt = DCGameManager.Instance.GameState.GetEntity(attackerId);
        var attackerBP = DCGameManager.Instance.BlueprintManager.GetBlueprint(attackerEnt.EntityName);


        switch (pId)
        {
            case ProjectileId.Simple:
                proj = new DCProjectile(attackerId, targetId, dmgStats, travelTime);
                break;
            case ProjectileId.Stun:
                proj = new DCStunProjectile(attackerId, targetId, dmgStats, travelTime);
                break;
            case ProjectileId.Splash:
            case ProjectileId.SplashMelee:
            case ProjectileId.StunSplash:
            case ProjectileId.StunSplashMelee:
            case ProjectileId.FreezeSplash:
            case ProjectileId.FreezeSplashMelee:
                proj = GenerateProjectileSplash( pId , attackerEnt , attackerBP , dmgStats , travelTime, targetId );
                break;
            case ProjectileId.SplashLine:
                // The line runs from the attacker's current position towards targetPos. Its
                // length, width and hit cap come from blueprint datums.
                var lineLength = attackerBP.GetDatum<FixedMath.Fix64>("Splash Length");
                var lineWidth = attackerBP.GetDatum<FixedMath.Fix64>("Splash Width");
                var lineHitLimit = attackerBP.GetDatum<Int32>("Splash Hit Limit");
                var lineTargetInfo = attackerEnt.LookupDecorator<DCTargetDecorator>();
                var lineTargetableSet = lineTargetInfo.info.AllTargetables;
                var lineTargetableFlag = lineTargetInfo.GetTargetableTeamFlag();
                var lineOriginPos = attackerEnt.Position;

                proj = new DCSplashLineProjectile(attackerId, targetId, dmgStats, travelTime, lineHitLimit, lineTargetableSet, lineTargetableFlag, lineOriginPos, targetPos, lineWidth, lineLength);
                break;
            case ProjectileId.LineSweep:
                var lineTargetInfo2 = attackerEnt.LookupDecorator<DCTargetDecorator>();
                // Unlike SplashLine, no origin is passed: the sweep gets only targetPos, a radius
                // and a start offset.
                var sweepRadius = attackerBP.GetDatum<FixedMath.Fix64>("Line Sweep Radius");
                var sweepStartOffset = attackerBP.GetDatum<FixedMath.Fix64>("Line Sweep Start Offset");
                var sweepHitLimit = attackerBP.GetDatum<Int32>("Line Sweep Hit Limit");
                var sweepTargetableSet = lineTargetInfo2.info.AllTargetables;
                var sweepTargetableFlag = lineTargetInfo2.GetTargetableTeamFlag();
                proj = new DCLineSweepProjectile(attackerId, targetId, dmgStats, travelTime, sweepHitLimit, sweepTargetableSet, sweepTargetableFlag, targetPos, sweepRadius, sweepStartOffset);
                break;
            case ProjectileId.Cone:
                var coneRadius = attackerBP.GetDatum<FixedMath.Fix64>("Cone Radius");
                proj = GenerateProjectileCone(attackerEnt, attackerBP, dmgStats, travelTime, targetId, targetPos, coneRadius);
                break;
            case ProjectileId.ConeCombatRange:
                // Cone reach is the attacker's body radius plus its combat range. For example, a
                // bounding radius of 1 and a range of 4 give a cone radius of 5.
                var coneRange = attackerEnt.BoundingSphere.radius + attackerEnt.LookupDecorator<DCCombatDecorator>().range;
                proj = GenerateProjectileCone(attackerEnt, attackerBP, dmgStats, travelTime, targetId, targetPos, coneRange);
                break;
            case ProjectileId.Rage:
                {
                    // Ally damage is optional in the blueprint and stays zero when the datum is
                    // missing.
                    var allyDamagePercent = FixedMath.Fix64.Zero;
                    if (attackerBP.DatumExists(blueprintKey_AllyDamage))
                    {
                        allyDamagePercent = attackerBP.GetDatum<FixedMath.Fix64>(blueprintKey_AllyDamage);
                    }
                    proj = new DCRageProjectile(attackerEnt, targetId, dmgStats, allyDamagePercent, travelTime);
                    break;
                }
            case ProjectileId.Spawner:
                {
                    proj = new DCSpawnProjectile(attackerEnt, targetId, dmgStats, travelTime);
                    break;
                }
            default:
                // Every named ProjectileId is handled above, so only a value cast from an integer
                // outside the enum reaches here.
                throw new NotImplementedException(pId.ToString() + " is not implemented in CreateProjectile function.");

        }

        // The projectile is registered before listeners hear of it, so a handler already sees it
        // in the active list.
        this.activeProjectiles.Add(proj);
        if (onProjectileCreated != null)
        {
            onProjectileCreated(proj);
        }
        return proj;
    }

    private DCProjectile GenerateProjectileSplash(ProjectileId pId, CGameEntity attackerEnt, CBlueprint attackerBP, DamageStats dmgStats, FixedMath.Fix64 travelTime, string targetId)
    {
        var attackerTargetInfo = attackerEnt.LookupDecorator<DCTargetDecorator>();
        var primaryTarget = DCGameManager.Instance.GameState.GetEntity(targetId);
        var splashRadius = attackerBP.GetDatum<FixedMath.Fix64>("Splash Radius");
        var hitLimit = attackerBP.GetDatum<Int32>("Splash Hit Limit");
        var targetableSet = attackerTargetInfo.info.AllTargetables;
        var targetableFlag = attackerTargetInfo.GetTargetableTeamFlag();
        

        switch (pId)
        {
            case ProjectileId.FreezeSplash:
            case ProjectileId.FreezeSplashMelee:
                // FreezeSplash with a target found centres on that target. FreezeSplashMelee, or
                // FreezeSplash whose target lookup returned null, centres on the attacker.
                var freezeOrigin = (pId == ProjectileId.FreezeSplash && primaryTarget != null) ? primaryTarget.Position : attackerEnt.Position;
                return new DCStunAreaProjectile(attackerEnt.Id, targetId, dmgStats, travelTime, hitLimit, targetableSet, targetableFlag, freezeOrigin, splashRadius, DCStunDecorator.StunStyle.Freeze );
            case ProjectileId.StunSplash:
            case ProjectileId.StunSplashMelee:
                var stunOrigin = (pId == ProjectileId.StunSplash && primaryTarget != null) ? primaryTarget.Position : attackerEnt.Position;
                return new DCStunAreaProjectile(attackerEnt.Id, targetId, dmgStats, travelTime, hitLimit, targetableSet, targetableFlag, stunOrigin, splashRadius, DCStunDecorator.StunStyle.Stun );
            case ProjectileId.Splash:
            case ProjectileId.SplashMelee:
                var splashOrigin = (pId == ProjectileId.Splash && primaryTarget != null) ? primaryTarget.Position : attackerEnt.Position;
                return new DCSplashProjectile(attackerEnt.Id, targetId, dmgStats, travelTime, hitLimit, targetableSet, targetableFlag, splashOrigin, splashRadius);
        
        }

        // Unhandled
        return null;
    }
    private DCProjectile GenerateProjectileCone(CGameEntity attackerEnt , CBlueprint attackerBP , DamageStats dmgStats , FixedMath.Fix64 travelTime, string targetId, FixedMath.FixVector3 targetPos, FixedMath.Fix64 radius)
    {
        var attackerTargetInfo = attackerEnt.LookupDecorator<DCTargetDecorator>();
        var coneAngle = attackerBP.GetDatum<FixedMath.Fix64>("Cone Angle");
        // The cone's hit cap shares the "Splash Hit Limit" datum with splash projectiles.
        var coneHitLimit = attackerBP.GetDatum<Int32>("Splash Hit Limit");
        var coneTargetableSet = attackerTargetInfo.info.AllTargetables;
        var coneTargetableFlag = attackerTargetInfo.GetTargetableTeamFlag();
        var coneOriginPos = attackerEnt.Position;

        return new DCConeProjectile(attackerEnt.Id, targetId, dmgStats, travelTime, coneHitLimit, coneTargetableSet, coneTargetableFlag, coneOriginPos, targetPos, coneAngle, radius);
    }

    public List<DCProjectile> GetProjectiles()
    {
        // Returns a copy, so callers may iterate it while projectiles are added or removed.
        return new List<DCProjectile>(activeProjectiles);
    }
    public void ClearProjectiles()
    {
        for (var i = 0; i < activeProjectiles.Count; i++)
        {
            // Destroy is called but nothing is removed here. Removal happens in a later
            // ManagedUpdate for any projectile whose PendingDelete is then set.
            activeProjectiles[i].Destroy();
        }
    }

    public void ManagedUpdate()
    {
		// run backwards so we can delete entries while iterating
		for (var i = activeProjectiles.Count - 1; i >= 0; i--)
		{
			var projectile = activeProjectiles[i];

			if (!projectile.PendingDelete)
			{
                // Projectiles already marked are not stepped again. elapsedTime is advanced before
                // ManagedUpdate, so the projectile sees this tick's time.
                projectile.elapsedTime += DCGameManager.Instance.Simulation.Timestep;
                projectile.ManagedUpdate();
            }

            // PendingDelete is checked again after the update, so a projectile that finishes this
            // tick is removed in the same tick. Anything appended to the list during the loop sits
            // past index i and is first stepped on the next tick.
            if (projectile.PendingDelete)
            {
            	if( onProjectileDestroyed != null )
            	{
            		onProjectileDestroyed( projectile );
            	}
                activeProjectiles.RemoveAt(i);
            }
        }
    }
}
