using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The views of the game state's entities: a view entity is built for each entity the game state
/// makes (from the entity's view blueprint and prefab, with its view decorators), ticked each
/// frame, and dropped when its entity goes.
/// </summary>
public class CViewState
{
	private Dictionary<string, CViewEntity> viewEntities = new Dictionary<string, CViewEntity>();
	private List<CViewEntity> viewList = new List<CViewEntity>();
	private CGameState gameState;

	/// <summary>
	/// The scene's environment (the loaded scene data), set by the mode that loads it.
	/// </summary>
	public object Environment { get; set; }

	/// <summary>
	/// The overlay that shows where troops may not be deployed, when the mode has one.
	/// </summary>
	public DCIBlockedAreaView BlockedDeploymentAreaView { get; set; }

	/// <summary>
	/// Builds a view for each entity the game state makes from now on.
	/// </summary>
	public void Attach(CGameState state)
	{
		if (gameState != null)
		{
			gameState.onEntityCreated -= HandleEntityCreated;
			gameState.onEntityRemoved -= HandleEntityRemoved;
		}
		gameState = state;
		if (gameState != null)
		{
			gameState.onEntityCreated += HandleEntityCreated;
			gameState.onEntityRemoved += HandleEntityRemoved;
		}
	}

	public CViewEntity FindViewEntity(CGameEntity gameEntity)
	{
		CViewEntity view;
		if (gameEntity != null && viewEntities.TryGetValue(gameEntity.Id, out view))
		{
			return view;
		}
		return null;
	}

	/// <summary>
	/// Builds the view of an entity from its view blueprint, with the view decorators the mode
	/// allows; an entity without a view blueprint gets an empty view.
	/// </summary>
	public CViewEntity CreateViewEntity(CGameEntity gameEntity, int modeFlags)
	{
		CBlueprint viewBlueprint = DCGameManager.Instance.BlueprintManager.GetBlueprint(CViewEntity.ViewBlueprintName(gameEntity.EntityName));
		CViewEntity view = new CViewEntity(gameEntity, viewBlueprint);
		viewEntities[gameEntity.Id] = view;
		viewList.Add(view);
		view.CreateDecorators(modeFlags);
		return view;
	}

	/// <summary>
	/// The entity reached a new level: its view is built again.
	/// </summary>
	public void HandleGameEntityUpgradeCompleted(CGameEntity gameEntity)
	{
		HandleEntityRemoved(gameEntity);
		CreateViewEntity(gameEntity, gameState.CurrentModeFlags);
	}

	/// <summary>
	/// Ticks every view (each follows its entity, then its decorators run).
	/// </summary>
	public void ManagedUpdate()
	{
		List<CViewEntity> ticking = new List<CViewEntity>(viewList);
		for (int i = 0; i < ticking.Count; i++)
		{
			ticking[i].ManagedUpdate();
		}
	}

	private void HandleEntityCreated(CGameEntity gameEntity)
	{
		CreateViewEntity(gameEntity, gameState.CurrentModeFlags);
	}

	private void HandleEntityRemoved(CGameEntity gameEntity)
	{
		CViewEntity view;
		if (viewEntities.TryGetValue(gameEntity.Id, out view))
		{
			viewEntities.Remove(gameEntity.Id);
			viewList.Remove(view);
			view.Destroy(true);
		}
	}
}
