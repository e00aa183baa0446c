/*
 * Chooses which entities an area hit damages, then applies damage to them. GetEntitiesInSphere
 * queries the game state's quadtree around the hit point and keeps only entities that pass
 * CanTarget. It then drops any whose bounding sphere misses the hit sphere. When hitLimit is
 * positive, it also cuts the list down by accumulated splash absorb size, nearest first.
 * ApplyDamage runs the two-argument ApplyDamage over a chosen list and raises one combined hit
 * event if any damage info was collected.
 */
using System;
using System.Collections.Generic;
using Velnonor.Client;
using FixedMath;

public abstract class DCAreaProjectile : DCProjectile
{
    public int hitLimit;
    protected HashSet<string> validNames;
    protected int teamFlags;

	public DCAreaProjectile(
		string attackerId, 
		string targetId,
		DamageStats dmgStats, 
		Fix64 travelTime,
        int hitLimit,
        HashSet<string> validNames,
        int validTeamFlags)
        : base(attackerId, targetId, dmgStats, travelTime)
    {
        this.hitLimit = hitLimit;
        this.validNames = validNames;
        this.teamFlags = validTeamFlags;
    }

    public List<CGameEntity> GetEntitiesInSphere(FixVector3 hitPos, Fix64 radius)
    {
        List<CGameEntity> entities = CGameManager.Instance.GameState.EntityQuadTree.GetEntitiesInRadius(hitPos, radius, 0);
        entities = entities.FindAll(CanTarget);

        SphereBounds dmgBounds = new SphereBounds(hitPos, radius);
        // Walks backwards so RemoveAt never shifts an entry that has not been checked yet.
        for (int i = entities.Count - 1; i >= 0; i--)
        {
            if (!dmgBounds.Intersects(entities[i].BoundingSphere))
            {
                entities.RemoveAt(i);
            }
        }

        if (hitLimit > 0 && entities.Count > 0)
        {
            int count = 0;
            int splashCount = 0;

            // Orders nearest first by squared distance from hitPos to the closest point on each
            // bounding box. Squaring keeps the same order without a square root.
            entities.Sort(
                delegate(CGameEntity first, CGameEntity second) 
                {
                    var p1 = first.BoundingBox.ClosestPoint(hitPos);
                    var p2 = second.BoundingBox.ClosestPoint(hitPos);

                    var d1 = (p1 - hitPos).sqrMagnitude;
                    var d2 = (p2 - hitPos).sqrMagnitude;

                    return d1.CompareTo(d2);
                }
            );

            // Keeps the longest nearest-first prefix whose summed splashAbsorbSize stays within
            // hitLimit. Example: hitLimit 3 with sizes 1, 2, 1 gives running totals 1, 3, 4, so
            // splashCount is 2. Entities without a health decorator add nothing and do not move
            // splashCount themselves.
            for (int i = 0; i < entities.Count; i++)
            {
                DCHealthDecorator healthDecorator;
                if (entities[i].TryLookupDecorator(out healthDecorator))
                {
                    count += healthDecorator.splashAbsorbSize;

                    if (count <= hitLimit)
                    {
                        splashCount = i + 1;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // Ensures at least the nearest entity is hit even when its size alone exceeds the
            // limit, for example hitLimit 2 and a first size of 5.
            if (splashCount == 0)
            {
                splashCount = 1;
            }

            entities = entities.GetRange(0, splashCount);
        }

        return entities;
    }

	public void ApplyDamage(List<CGameEntity> entityList)
	{

		// Gathers DamageInfo from every per-entity call so that only one hit event fires for the
		// whole area.
		List<DamageInfo> damageInfoTargets = new List<DamageInfo>(entityList.Count);

		for (int i = 0; i < entityList.Count; ++i)
		{
			ApplyDamage(entityList[i], damageInfoTargets);
		}

		if (damageInfoTargets.Count > 0)
		{
			FireProjectileHitEvent(damageInfoTargets);
		}
	}

    protected virtual bool CanTarget(CGameEntity entity)
    {
        if (entity.Id.Equals(attackerId))
        {
            return false;
        }

        // teamFlags is a bitmask, and the entity needs at least one bit in common with it.
        if ((entity.Flags & (uint)teamFlags) == 0)
        {
            return false;
        }

        if (!validNames.Contains(entity.EntityName))
        {
            return false;
        }

        return true;
    }
}
