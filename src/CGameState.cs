using System;
using System.Collections.Generic;
using FixedMath;
using UnityEngine;

/// <summary>
/// The entities of the simulation, by id, name, flags and decorator. Entities are made from their
/// blueprints here, with the decorators the current game mode allows; each update ticks their
/// decorators and rebuilds the quad tree.
/// </summary>
public class CGameState
{
	public delegate void EntityDelegate(CGameEntity entity);

	protected List<CGameEntity> entities = new List<CGameEntity>();
	protected Dictionary<string, CGameEntity> entitiesById = new Dictionary<string, CGameEntity>();
	protected List<CGameEntity> pendingRemovals = new List<CGameEntity>();

	/// <summary>
	/// Called when an entity has been made and added, after its decorators have loaded.
	/// </summary>
	public event EntityDelegate onEntityCreated;

	/// <summary>
	/// Called when a destroyed entity leaves the state.
	/// </summary>
	public event EntityDelegate onEntityRemoved;

	public CGameState()
	{
		EntityQuadTree = new CQuadTree();
	}

	public CQuadTree EntityQuadTree { get; private set; }

	/// <summary>
	/// The live entities, in the order they were made.
	/// </summary>
	public List<CGameEntity> Entities
	{
		get { return entities; }
	}

	public CGameEntity GetEntity(string id)
	{
		CGameEntity entity;
		if (id != null && entitiesById.TryGetValue(id, out entity))
		{
			return entity;
		}
		return null;
	}

	public List<CGameEntity> GetEntitiesNamed(string entityName)
	{
		return entities.FindAll(e => e.EntityName == entityName);
	}

	/// <summary>
	/// A new list of the entities that carry any of the flags.
	/// </summary>
	public List<CGameEntity> GetEntitiesWithFlags(int flags)
	{
		return GetEntitiesWithFlags((uint)flags);
	}

	public List<CGameEntity> GetEntitiesWithFlags(uint flags)
	{
		return entities.FindAll(e => (e.Flags & flags) != 0);
	}

	public List<CGameEntity> GetEntitiesWithDecorator<T>() where T : class
	{
		return entities.FindAll(e => e.HasDecorator<T>());
	}

	/// <summary>
	/// Makes an entity from the blueprint named entityName: its decorators (those of the
	/// blueprint's "Decorators" that the current game mode allows) are made, loaded from the
	/// blueprint, and told when all have loaded; then the entity is added.
	/// </summary>
	public CGameEntity CreateNewEntity(int flags, string entityName, FixVector3 position, FixQuaternion rotation, int upgradeLevel)
	{
		CBlueprint blueprint = GetEntityBlueprint(entityName, upgradeLevel);
		string id = GenerateEntityId(entityName);
		CGameEntity entity = new CGameEntity(id, entityName, (uint)flags, position, rotation, upgradeLevel, blueprint);
		entity.GameState = this;

		List<string> decoratorNames;
		if (blueprint.TryGetDatum<List<string>>("Decorators", out decoratorNames))
		{
			int modeFlags = CurrentModeFlags;
			for (int i = 0; i < decoratorNames.Count; i++)
			{
				if (IsKnownDecorator(decoratorNames[i], entityName) && CDecoratorFactory.DecoratorAllowedInModes(decoratorNames[i], modeFlags))
				{
					entity.AddDecorator(CDecoratorFactory.NewDecorator(decoratorNames[i], entity));
				}
			}
		}
		for (int i = 0; i < entity.Decorators.Count; i++)
		{
			entity.Decorators[i].LoadFromBlueprint(blueprint);
		}
		for (int i = 0; i < entity.Decorators.Count; i++)
		{
			entity.Decorators[i].OnDecoratorsLoadedFromBlueprint();
		}

		entities.Add(entity);
		entitiesById.Add(id, entity);

		if (onEntityCreated != null)
		{
			onEntityCreated(entity);
		}
		return entity;
	}

	/// <summary>
	/// Destroys every entity at once.
	/// </summary>
	public void ClearAllEntities()
	{
		List<CGameEntity> all = new List<CGameEntity>(entities);
		for (int i = 0; i < all.Count; i++)
		{
			all[i].DestroyImmediate();
		}
		entities.Clear();
		entitiesById.Clear();
		pendingRemovals.Clear();
	}

	/// <summary>
	/// Ticks every entity's decorators, drops the entities destroyed meanwhile, and rebuilds the
	/// quad tree around the rest.
	/// </summary>
	public virtual void ManagedUpdate()
	{
		List<CGameEntity> ticking = new List<CGameEntity>(entities);
		for (int i = 0; i < ticking.Count; i++)
		{
			if (!ticking[i].Destroyed)
			{
				ticking[i].ManagedUpdate();
			}
		}

		for (int i = 0; i < pendingRemovals.Count; i++)
		{
			RemoveEntity(pendingRemovals[i]);
		}
		pendingRemovals.Clear();

		EntityQuadTree.ManagedUpdate(entities, CalculateBounds());
	}

	/// <summary>
	/// Called by a destroyed entity: an immediate destroy leaves the state now, the other at the
	/// end of the next update.
	/// </summary>
	internal void HandleEntityDestroyed(CGameEntity entity, bool immediate)
	{
		if (immediate)
		{
			RemoveEntity(entity);
		}
		else
		{
			pendingRemovals.Add(entity);
		}
	}

	/// <summary>
	/// The mode flag mask of the current game mode (all modes when there is none yet).
	/// </summary>
	public virtual int CurrentModeFlags
	{
		get { return CGlobals.ModeFlags_All; }
	}

	/// <summary>
	/// The blueprint an entity is made from; throws when there is none.
	/// </summary>
	protected virtual CBlueprint GetEntityBlueprint(string entityName, int upgradeLevel)
	{
		CBlueprint blueprint = DCGameManager.Instance.BlueprintManager.GetBlueprint(entityName);
		if (blueprint == null)
		{
			throw new ArgumentException(string.Format("No blueprint for entity '{0}'.", entityName));
		}
		return blueprint;
	}

	/// <summary>
	/// False, with an error logged once per name, for a decorator name CDecoratorFactory does not
	/// know; the entity is then built without it.
	/// </summary>
	internal static bool IsKnownDecorator(string decoratorName, string entityName)
	{
		if (CDecoratorFactory.DecoratorTypes.ContainsKey(decoratorName))
		{
			return true;
		}
		if (reportedUnknownDecorators.Add(decoratorName))
		{
			Debug.LogError(string.Format("'{0}' names decorator '{1}', which is not in the DecoratorFactory; it is left out.", entityName, decoratorName));
		}
		return false;
	}

	private static HashSet<string> reportedUnknownDecorators = new HashSet<string>();

	private void RemoveEntity(CGameEntity entity)
	{
		if (entitiesById.Remove(entity.Id))
		{
			entities.Remove(entity);
			if (onEntityRemoved != null)
			{
				onEntityRemoved(entity);
			}
		}
	}

	/// <summary>
	/// Put before each new entity's id, so the entities of one base are told from those of
	/// another of the same names (null for none).
	/// </summary>
	public string EntityIdPrefix { get; set; }

	/// <summary>
	/// The prefix, the entity's name and the first free index of that name: "bldg_townhall_0" for
	/// the first town hall (the form the server's upgrade jobs and notifications give entities).
	/// </summary>
	private string GenerateEntityId(string entityName)
	{
		string id;
		int index = 0;
		do
		{
			id = EntityIdPrefix + entityName + "_" + index++;
		}
		while (entitiesById.ContainsKey(id));
		return id;
	}

	/// <summary>
	/// A box around every entity's box, for the quad tree's root.
	/// </summary>
	private FixBounds CalculateBounds()
	{
		if (entities.Count == 0)
		{
			return new FixBounds(FixVector3.zero, FixVector3.one);
		}
		FixBounds bounds = entities[0].BoundingBox.AABB;
		for (int i = 1; i < entities.Count; i++)
		{
			FixBounds box = entities[i].BoundingBox.AABB;
			bounds.Encapsulate(box.min);
			bounds.Encapsulate(box.max);
		}
		return bounds;
	}
}
