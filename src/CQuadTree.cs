public class CQuadTree {
	
	private static readonly FixedMath.Fix64 INITIAL_RADIUS = (FixedMath.Fix64)5;
	private static readonly FixedMath.Fix64 RADIUS_GROWTH_RATE = (FixedMath.Fix64)0.5f;

	public enum CollisionType { Bounding_Sphere, Position }


	public CQuadTree() {
		Root = new QTNode(0, new FixedMath.FixBounds() );
	}

	public QTNode Root { get; protected set; }

	/// <summary>
	/// Rebuilds the quad tree with the new bounds and list of entities.
	/// </summary>
	/// <param name="entities">Entities.</param>
	/// <param name="bounds">Bounds.</param>
	public void ManagedUpdate(System.Collections.Generic.List<CGameEntity> entities, FixedMath.FixBounds bounds) {
		// Update or create the root now.
		if ( Root != null ) {
			// The existing root is cleared and reused rather than replaced, so references held to
			// Root stay valid across rebuilds.
			Root.Clear();
			Root.AABB = bounds;
		}
		else {
			Root = new QTNode(0, bounds);
		}

		// Populate the root now.
		for ( int i = 0; i < entities.Count; i++ ) {
			// Every entity is inserted on every call; the tree holds only what was passed in this
			// update.
			Root.Insert( entities[i] );
		}
	}

	public System.Collections.Generic.List<CGameEntity> GetNearbyEntities(FixedMath.FixOrientedBounds objectBounds, int flags) {
		return GetNearbyEntities (objectBounds.AABB, flags);
	}

	public System.Collections.Generic.List<CGameEntity> GetNearbyEntities(FixedMath.FixBounds objectAABB, int flags) {
		return Root.Retrieve (objectAABB, flags);
	}
		
	public System.Collections.Generic.List<CGameEntity> GetNearbyEntities(FixedMath.FixVector3 position, int flags) {
		// A point query is made as a tiny 0.01 box around the position, because Retrieve takes
		// bounds.
		FixedMath.FixBounds bounds = new FixedMath.FixBounds (position, new FixedMath.FixVector3 (0.01f, 0.01f, 0.01f));
		return Root.Retrieve (bounds, flags);
	}

	/// <summary>
	/// Finds the closest entity to the relative entity that matches the valid gameobject names, within the specified layers.
	/// </summary>
	/// <returns>The closest entity, null if the list is empty or all arguments are invalid.</returns>
	/// <param name="relativeEntity">Entity to look relative to. Would be the middle of your search, and is itself not included in the query..</param>
	/// <param name="validNames">Valid gameobject names to search for.</param>
	/// <param name="flags">Flags, indicating which entites to include in the search.</param>
	public CGameEntity FindClosestEntity(CGameEntity relativeEntity, System.Collections.Generic.HashSet<string> validNames, int flags) {
		if ( relativeEntity == null || validNames == null || validNames.Count == 0 ) {
			return null;
		}
		// This search reads the game state's entity list, not the tree, so it sees entities added
		// since the last ManagedUpdate.
		System.Collections.Generic.List<CGameEntity> allEnts = DCGameManager.Instance.GameState.GetEntitiesWithFlags( flags);
		// The relative entity is removed here so it is never its own closest match;
		// CalculateClosestEntity skips it again for callers that pass other lists.
		allEnts.Remove(relativeEntity);

		System.Predicate<CGameEntity> condition = delegate(CGameEntity ent) {
			if ( validNames.Contains(ent.EntityName) ) {
				return true;
			}
			return false;
		};

		// Only entities whose EntityName is in validNames remain; names must match exactly.
		allEnts = allEnts.FindAll(condition);

		// Incase we didn't find any entities.
		CGameEntity closestEnt = CalculateClosestEntity(allEnts, relativeEntity);
		return closestEnt;
	}
		
	public System.Collections.Generic.List<CGameEntity> GetEntitiesInRadius(FixedMath.FixVector3 center, FixedMath.Fix64 radius, int flags, CollisionType collisionType) {
		// Construct a bounding box from the supplied components.
		SphereBounds box = new SphereBounds( new FixedMath.FixVector3( center.x, FixedMath.Fix64.Zero, center.z ), radius + (FixedMath.Fix64)2.0f);
		// Construct a luw quality search sphere. 
		SphereBounds searchSphere =  new SphereBounds(new FixedMath.FixVector3( center.x, FixedMath.Fix64.Zero, center.z ),  radius);

		// Add a buffer to the max that we're going to search (will pick up entities whose colliders are near but who's center isn't in the radius).
		System.Collections.Generic.List<CGameEntity> nearbyEntities = Root.Retrieve( box.AABB, flags);
		System.Collections.Generic.List<CGameEntity> inRadEntities = new System.Collections.Generic.List<CGameEntity>();
		for ( int i = 0; i < nearbyEntities.Count; i++ ) {
			if ( collisionType == CollisionType.Bounding_Sphere ) {
				SphereBounds objectBounds = nearbyEntities[i].BoundingSphere;
				// Both spheres sit at y = 0, so the radius test runs on the x/z plane and an
				// entity's height never keeps it out.
				objectBounds.center.y = FixedMath.Fix64.Zero;
				if ( searchSphere.Intersects(objectBounds) ) {
					inRadEntities.Add( nearbyEntities[i] );
				}
			}
	        else if ( collisionType == CollisionType.Position ) {
				if ( searchSphere.Contains( nearbyEntities[i].Position ) ) {
					inRadEntities.Add( nearbyEntities[i] );
				}
			}
			else {
				// Only Bounding_Sphere and Position are handled; any other enum value throws.
				throw new System.NotImplementedException( collisionType.ToString() + " is not implemented in the QuadTree.GetEntitesInRadius function.");
			}
		}
		return inRadEntities;
	}

	public System.Collections.Generic.List<CGameEntity> GetEntitiesInRadius(FixedMath.FixVector3 center, FixedMath.Fix64 radius, int flags) {
		return GetEntitiesInRadius(center, radius, flags, CollisionType.Bounding_Sphere);
	}

	public System.Collections.Generic.List<CGameEntity> GetEntitesInBounds(FixedMath.FixBounds aabb, int flags, CollisionType collisionType) {
		System.Collections.Generic.List<CGameEntity> inBoundsEnts = new System.Collections.Generic.List<CGameEntity>();
		System.Collections.Generic.List<CGameEntity> nearbyEntities = Root.Retrieve( aabb, flags);
		for ( int i = 0; i < nearbyEntities.Count; i++ ) {
			// Bounding_Sphere keeps entities whose sphere touches the box; Position keeps only
			// those whose centre lies inside it.
			if ( collisionType == CollisionType.Bounding_Sphere ) {
				if ( nearbyEntities[i].BoundingSphere.Intersects(aabb) )  {
					inBoundsEnts.Add( nearbyEntities[i] );
				}
			}
			else if ( collisionType == CollisionType.Position ) {
				if ( aabb.Contains( nearbyEntities[i].Position ) ) {
					inBoundsEnts.Add( nearbyEntities[i] );
				}
			}
			else {
				throw new System.NotImplementedException( collisionType.ToString() + " is not implemented in the QuadTree.GetEntitesInBounds function.");
			}			
		}
		return inBoundsEnts;
	}

	public System.Collections.Generic.List<CGameEntity> GetEntitesInBounds(FixedMath.FixOrientedBounds obb, int flags, CollisionType collisionType) {
		System.Collections.Generic.List<CGameEntity> inBoundsEnts = new System.Collections.Generic.List<CGameEntity>();
		// The oriented box's axis-aligned bounds give a coarse candidate set from the tree; the
		// exact oriented test follows.
		System.Collections.Generic.List<CGameEntity> nearbyEntities = Root.Retrieve( obb.AABB, flags);
		for ( int i = 0; i < nearbyEntities.Count; i++ ) {
			if ( collisionType == CollisionType.Bounding_Sphere ) {
				if ( nearbyEntities[i].BoundingSphere.Intersects(obb) )  {
					inBoundsEnts.Add( nearbyEntities[i] );
				}
			}
			else if ( collisionType == CollisionType.Position ) {
				if ( obb.Contains( nearbyEntities[i].Position ) ) {
					inBoundsEnts.Add( nearbyEntities[i] );
				}
			}
			else {
				throw new System.NotImplementedException( collisionType.ToString() + " is not implemented in the QuadTree.GetEntitesInBounds function.");
			}			
		}
		return inBoundsEnts;
	}

	public override string ToString() {
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.AppendLine("[CQuadTree]");
		// The dump covers the tree as last built by ManagedUpdate.
		Root.DebugToString(builder);
		return builder.ToString();
	}

	/// <summary>
	/// Checks the passed in list and figures out which is the closest entity to the relative entity.
	/// </summary>
	/// <returns>The closest entity.</returns>
	/// <param name="entities">Entities.</param>
	/// <param name="relativeEntity">Relative entity.</param>
	private CGameEntity CalculateClosestEntity(System.Collections.Generic.List<CGameEntity> entities, CGameEntity relativeEntity) {
		if ( entities.Count == 0 || entities == null) {
			return null;
		}
		else if ( entities.Count == 1 ) {
			return entities[0];
		}
    
		CGameEntity closestEnt = null;
		// Starting at MaxValue means any finite squared distance replaces it on the first compared
		// entity.
		FixedMath.Fix64 closestSqrDist = FixedMath.Fix64.MaxValue;
		for ( int i = 0; i < entities.Count; i++ ) {
			if ( entities[i] == relativeEntity ) {
				continue;
			}

			// Distance is taken to the nearest point of each entity's bounding box, not its
			// centre, so a large entity whose edge is close beats a small one whose centre is
			// closer.
			FixedMath.FixVector3 closestPt = entities[i].BoundingBox.ClosestPoint(relativeEntity.Position);
			FixedMath.Fix64 sqrMag = (closestPt - relativeEntity.Position).sqrMagnitude;

			// Strict less-than keeps the first entity in list order when two are equally close.
			if ( sqrMag < closestSqrDist ) {
				closestSqrDist = sqrMag;
				closestEnt = entities[i];
			}
		}
		return closestEnt;
	}
		
}
