using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The view of a game entity: a root GameObject under the world root that follows the entity,
/// the instance of the view blueprint's prefab under it, and the view decorators. It goes when
/// its game entity is destroyed.
/// </summary>
public class CViewEntity : CoreEntity.CoreEntity
{
	/// <summary>
	/// Called with the "immediate" of the destroy when the view is about to go.
	/// </summary>
	public event Action<bool> onViewEntityDestroyed;

	public CViewEntity(CGameEntity gameEntity, CBlueprint viewBlueprint)
	{
		GameEntity = gameEntity;
		EntityName = ViewBlueprintName(gameEntity.EntityName);
		Blueprint = viewBlueprint;

		Transform parent = CGlobals.World_Root != null ? CGlobals.World_Root.transform : null;
		RootGameObject = new GameObject(EntityName + " (" + gameEntity.Id + ")");
		RootGameObject.transform.SetParent(parent, false);
		SyncToGameEntity();

		string prefabName;
		if (viewBlueprint != null && viewBlueprint.TryGetDatum<string>("Prefab", out prefabName) && !string.IsNullOrEmpty(prefabName))
		{
			GameObject = UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab(prefabName), RootGameObject);
		}
		else
		{
			GameObject = new GameObject(EntityName);
			GameObject.transform.SetParent(RootGameObject.transform, false);
		}

		gameEntity.onDestroyed += HandleGameEntityDestroyed;
	}

	public CGameEntity GameEntity { get; private set; }

	/// <summary>
	/// The name of the view blueprint (the entity's name and "_view").
	/// </summary>
	public string EntityName { get; private set; }

	public CBlueprint Blueprint { get; private set; }

	/// <summary>
	/// The object that stands for the entity in the world; it follows the game entity.
	/// </summary>
	public GameObject RootGameObject { get; private set; }

	/// <summary>
	/// The instance of the view prefab, under the root.
	/// </summary>
	public GameObject GameObject { get; private set; }

	/// <summary>
	/// A second object of the view searched for attach points before GameObject; none unless a
	/// caller sets one.
	/// </summary>
	public GameObject GameObjectExtension { get; set; }

	public bool Destroyed { get; private set; }

	/// <summary>
	/// Makes the view decorators the blueprint names (those the current mode allows, and only
	/// those that do without a game entity when there is none), loads them, tells them all have
	/// loaded, then initializes the view's CViewMonoBehaviours.
	/// </summary>
	public void CreateDecorators(int modeFlags)
	{
		List<string> decoratorNames;
		if (Blueprint != null && Blueprint.TryGetDatum<List<string>>("Decorators", out decoratorNames))
		{
			for (int i = 0; i < decoratorNames.Count; i++)
			{
				if (!CGameState.IsKnownDecorator(decoratorNames[i], EntityName) || !CDecoratorFactory.DecoratorAllowedInModes(decoratorNames[i], modeFlags))
				{
					continue;
				}
				CViewEntityDecorator decorator = (CViewEntityDecorator)CDecoratorFactory.NewDecorator(decoratorNames[i], this);
				if (decorator.RequiresGameEntity && GameEntity == null)
				{
					Debug.LogError("View decorator '" + decoratorNames[i] + "' needs a game entity; '" + EntityName + "' has none.");
					continue;
				}
				AddDecorator(decorator);
			}
		}
		for (int i = 0; i < decorators.Count; i++)
		{
			decorators[i].LoadFromBlueprint(Blueprint);
		}
		for (int i = 0; i < decorators.Count; i++)
		{
			decorators[i].OnDecoratorsLoadedFromBlueprint();
		}

		CViewMonoBehaviour[] behaviours = RootGameObject.GetComponentsInChildren<CViewMonoBehaviour>(true);
		for (int i = 0; i < behaviours.Length; i++)
		{
			behaviours[i].Initialize(this);
		}
	}

	/// <summary>
	/// Moves the root to the game entity's position and rotation.
	/// </summary>
	public void SyncToGameEntity()
	{
		RootGameObject.transform.position = GameEntity.Position;
		RootGameObject.transform.rotation = GameEntity.Rotation;
	}

	/// <summary>
	/// Follows the game entity, then ticks the view decorators.
	/// </summary>
	public override void ManagedUpdate()
	{
		if (Destroyed)
		{
			return;
		}
		SyncToGameEntity();
		base.ManagedUpdate();
	}

	/// <summary>
	/// Tells the listeners, then destroys the view's objects.
	/// </summary>
	public void Destroy(bool immediate)
	{
		if (Destroyed)
		{
			return;
		}
		Destroyed = true;
		GameEntity.onDestroyed -= HandleGameEntityDestroyed;
		if (onViewEntityDestroyed != null)
		{
			onViewEntityDestroyed(immediate);
		}
		if (RootGameObject)
		{
			if (immediate)
			{
				UnityEngine.Object.DestroyImmediate(RootGameObject);
			}
			else
			{
				UnityEngine.Object.Destroy(RootGameObject);
			}
		}
	}

	private void HandleGameEntityDestroyed(string id, bool immediate)
	{
		Destroy(immediate);
	}

	/// <summary>
	/// An instance of the prefab of the entity's view blueprint (entityName + "_view") under the
	/// parent, without a view entity: for cutscenes that show an entity.
	/// </summary>
	public static GameObject InstantiateViewPrefab(string entityName, int upgradeLevel, Transform parent)
	{
		CBlueprint viewBlueprint = DCGameManager.Instance.BlueprintManager.GetBlueprint(ViewBlueprintName(entityName));
		string prefabName;
		if (viewBlueprint == null || !viewBlueprint.TryGetDatum<string>("Prefab", out prefabName) || string.IsNullOrEmpty(prefabName))
		{
			Debug.LogError("No view prefab for entity '" + entityName + "' at level " + upgradeLevel);
			return null;
		}
		return UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab(prefabName), parent != null ? parent.gameObject : null);
	}

	/// <summary>
	/// The name of an entity's view blueprint.
	/// </summary>
	public static string ViewBlueprintName(string entityName)
	{
		return entityName + "_view";
	}
}
