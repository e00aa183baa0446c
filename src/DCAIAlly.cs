/*
 * Behavior-tree leaf actions and conditions for an AI that chooses friendly entities as its
 * target. The two finder actions are throttled through CheckDelay, which keeps one timestamp on
 * the blackboard, so both finders share the same search interval. Each finder takes candidates
 * from the vision decorator's ally search and stores its pick through
 * DCAICommon.WriteTargetEntity. The condition methods read that stored target back to test its
 * team, its rage state and whether it targets this entity.
 */
using System.Collections.Generic;
using BehaviorTreeLib;
using FixedMath;
using UnityEngine;

public static class DCAIAlly
{
    /// <summary>
    /// Minimum simulation-time gap between searches: after a search at time 10, the next one may
    /// run from 10.5 onward.
    /// </summary>
    public static readonly Fix64 checkTargetsDelay = (Fix64)0.5f;
    /// <summary>
    /// Holds the simulation time of the last search that passed CheckDelay; both finders read and
    /// write this one entry.
    /// </summary>
    public static int Key_LastTargetCheckTime = "lastTargetCheckTime".GetHashCode();
    public static int Key_MoveToTargetDistance = "moveToTargetDist".GetHashCode();
    /// <summary>
    /// Caches the blueprint's ally damage on the board, so the blueprint is read only once per
    /// board.
    /// </summary>
    public static int Key_AllyDamage = "allyDamage".GetHashCode();

    public static StatusCode FindAndTargetAllyHurt(Blackboard board)
    {
        // The throttle runs before the current target is checked, so during the gap this fails
        // even while a valid target is held.
        if (!CheckDelay(board, checkTargetsDelay))
        {
            return StatusCode.Failure;
        }

        CGameEntity entity = board.Read<CGameEntity>(DCAICommon.Key_Entity);
        CGameEntity targetEntity = board.Read<CGameEntity>(DCAICommon.Key_TargetEntity);
        // The target must carry every bit of this mask: bit 4 and our own team bit.
        int teamFlag = 4 | DCGlobals.GetTeamFlag(entity);
        
        //validate target
        if (targetEntity != null && (teamFlag & targetEntity.Flags) == (teamFlag))
        {
            DCHealthDecorator targetHealthDec;

            // A target without a health decorator, or at full health, is cleared and a new search
            // follows.
            if (!targetEntity.TryLookupDecorator(out targetHealthDec) || targetHealthDec.Health >= targetHealthDec.MaxHealth.value)
            {
                DCAICommon.ResetTarget(board);
            }
            else
            {
                return StatusCode.Success;
            }
        }

        DCAreaHealPulseDecorator healPulseDec;

        // If the heal pulse healed anything last time, no new target is chosen.
        if (entity.TryLookupDecorator(out healPulseDec) && healPulseDec.lastHealCount > 0)
        {
            return StatusCode.Failure;
        }

        DCVisionDecorator visionDec = entity.LookupDecorator<DCVisionDecorator>();
        CGameEntity btTarget = null;
        //search for new target
        List<CGameEntity> targets = visionDec.SearchForAllyTargets();

        for (int i = 0; i < targets.Count; i++)
        {
            // Unlike the check on the current target, only bit 4 is tested here, not the team bit.
            if ((targets[i].Flags & 4) == 0)
            {
                continue;
            }

            if (targets[i].TryLookupDecorator(out DCHealthDecorator healthDec))
            {
                if (healthDec.Health < healthDec.MaxHealth.value)
                {
                    btTarget = targets[i];
                    // The first hurt ally in list order wins; candidates are not ranked by missing
                    // health.
                    break;
                }
            }
        }

        if (btTarget != null)
        {
            // The lock id is cleared before the new target is written.
            entity.TargetLockID = string.Empty;
            DCAICommon.WriteTargetEntity(board, btTarget);
            return StatusCode.Success;
        }

        return StatusCode.Failure;
    }

    public static StatusCode FindAndTargetNonRageAlly(Blackboard board)
    {
        if (!CheckDelay(board, checkTargetsDelay))
        {
            return StatusCode.Failure;
        }

        CGameEntity entity = board.Read<CGameEntity>(DCAICommon.Key_Entity);

        DCVisionDecorator visionDec = entity.LookupDecorator<DCVisionDecorator>();
        CGameEntity target = null;

        Fix64 allyDamage = Fix64.Zero;

        // When the blueprint has no such datum, zero is stored, so the blueprint is still not read
        // again.
        if (board.HasValue(Key_AllyDamage))
        {
            allyDamage = board.Read<Fix64>(Key_AllyDamage);
        }
        else
        {
            CBlueprint ourBlueprint = DCGameManager.Instance.BlueprintManager.GetBlueprint(entity.EntityName);
            
            if(ourBlueprint.DatumExists("Ally Damage"))
            {
                allyDamage = ourBlueprint.GetDatum<Fix64>("Ally Damage");
            }

            board.Write(Key_AllyDamage, allyDamage);
        }
        

        //search for new target
        List<CGameEntity> targets = visionDec.SearchForAllyTargets();

        for (int i = 0; i < targets.Count; i++)
        {
            if ((targets[i].Flags & 4) == 0)
            {
                continue;
            }
            else
            {
                // With allyDamage 3, an ally at 3 health or less is skipped; a value of zero turns
                // this check off.
                if (allyDamage > Fix64.Zero)
                {
                    DCHealthDecorator targetHealth = targets[i].LookupDecorator<DCHealthDecorator>();

                    if (targetHealth.Health <= allyDamage)
                    {
                        continue;
                    }
                }

                // Allies without a status effects decorator are skipped rather than treated as not
                // raged.
                if (targets[i].TryLookupDecorator(out DCStatusEffectsDecorator statusEffectDec))
                {
                    if (!statusEffectDec.CheckActiveEffectName(nameof(DCRageEffect)))
                    {
                        target = targets[i];
                        break;
                    }
                }
            }
        }

        if (target != null)
        {
            entity.TargetLockID = string.Empty;
            DCAICommon.WriteTargetEntity(board, target);
            return StatusCode.Success;
        }

        return StatusCode.Failure;
    }

    public static bool IsTargetAlly(Blackboard board)
    {
        CGameEntity targetEntity = board.Read<CGameEntity>(DCAICommon.Key_TargetEntity);
        
        if (targetEntity == null)
        {
            return false;
        }

        // True only when the target's team flag is exactly 16.
        return DCGlobals.GetTeamFlag(targetEntity) == 16;
    }

    public static bool IsTargetTargettingUs(Blackboard board)
    {
        CGameEntity targetEntity = board.Read<CGameEntity>(DCAICommon.Key_TargetEntity);
        
        if (targetEntity == null)
        {
            return false;
        }

        if (!targetEntity.TryLookupDecorator(out DCBehaviorDecorator behaviorDec))
        {
            return false;
        }

        CGameEntity entity = board.Read<CGameEntity>(DCAICommon.Key_Entity);
        
        // Reads the target's own blackboard under the same key to see whom it has targeted.
        CGameEntity targetsTarget = behaviorDec.Board.Read<CGameEntity>(DCAICommon.Key_TargetEntity);
        return entity == targetsTarget;
    }

    public static bool IsTargetRaged(Blackboard board)
    {
        CGameEntity targetEntity = board.Read<CGameEntity>(DCAICommon.Key_TargetEntity);
        
        if (targetEntity == null)
        {
            return false;
        }

        if (targetEntity.TryLookupDecorator(out DCStatusEffectsDecorator statusEffectDec))
        {
            return statusEffectDec.CheckActiveEffectName(nameof(DCRageEffect));
        }

        return false;
    }

    
    /// <summary>
    /// Example: with the last stamp at 10 and delay 0.5, time 10.4 returns false and keeps the
    /// stamp, while time 10.5 returns true and stores 10.5.
    /// </summary>
    private static bool CheckDelay(Blackboard board, Fix64 delay)
    {
        Fix64 lastUpdateTime = board.Read<Fix64>(Key_LastTargetCheckTime);

        if ((DCGameManager.Instance.Simulation.Time - lastUpdateTime) >= delay)
        {
            board.Write(Key_LastTargetCheckTime, DCGameManager.Instance.Simulation.Time);

            return true;
        }

        return false;
    }
}
