using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's taps on the world (through CInput): a tap picks the entity whose box holds the
/// point of the ground under it, selects it and passes the click to its interactable view
/// decorators; a tap on the bare ground clears the selection. In a battle, a tap deploys there.
/// </summary>
public class EntityInteractionController
{
	/// <summary>
	/// The view selected last (null for none).
	/// </summary>
	public CViewEntity SelectedEntity { get; private set; }

	public void ManagedUpdate()
	{
		if (!CInput.InputEnded)
		{
			return;
		}
		DCGameCamera camera = (DCGameCamera)DCGameManager.Instance.ActiveCamera;
		Vector3 tap = CInput.InputPosition;
		Vector3 ground = camera.GetGroundPlaneIntersectionOfRay(camera.ViewportPointToRay(new Vector3(tap.x / Screen.width, tap.y / Screen.height, 0f)));
		DCAttackMode attack = DCGameManager.Instance.GameModeManager.CurrentGameMode as DCAttackMode;
		if (attack != null && attack.Battle != null)
		{
			attack.HandleGroundTap((FixedMath.FixVector3)ground);
			return;
		}
		CGameEntity tapped = DCGameManager.Instance.GameState.Entities.Find(entity => entity.BoundingBox.Contains((FixedMath.FixVector3)ground));
		CViewEntity view = tapped != null ? DCGameManager.Instance.ViewState.FindViewEntity(tapped) : null;
		if (view != null)
		{
			ForceClickEntity(view);
		}
		else
		{
			Select(null);
		}
	}

	/// <summary>
	/// As a tap on the view: it becomes the selected one, and those of its interactable
	/// decorators that can be clicked are clicked.
	/// </summary>
	public void ForceClickEntity(CViewEntity viewEntity)
	{
		Select(viewEntity);
		foreach (CIInteractableDecorator interactable in Interactables(viewEntity))
		{
			if (interactable.CanClick)
			{
				interactable.OnPlayerClicked();
			}
		}
	}

	/// <summary>
	/// Takes the entity out of the world at once (unselected first).
	/// </summary>
	public void RemoveEntity(CGameEntity gameEntity)
	{
		if (SelectedEntity != null && SelectedEntity.GameEntity == gameEntity)
		{
			Select(null);
		}
		gameEntity.DestroyImmediate();
	}

	/// <summary>
	/// The view becomes the selected one (null: none); the interactable decorators of the one
	/// before and of the new one are told.
	/// </summary>
	public void Select(CViewEntity viewEntity)
	{
		if (viewEntity == SelectedEntity)
		{
			return;
		}
		if (SelectedEntity != null)
		{
			foreach (CIInteractableDecorator interactable in Interactables(SelectedEntity))
			{
				interactable.OnPlayerUnselected();
			}
		}
		SelectedEntity = viewEntity;
		if (viewEntity != null)
		{
			foreach (CIInteractableDecorator interactable in Interactables(viewEntity))
			{
				interactable.OnPlayerSelected();
			}
		}
	}

	private static List<CIInteractableDecorator> Interactables(CViewEntity viewEntity)
	{
		List<CIInteractableDecorator> interactables = new List<CIInteractableDecorator>();
		foreach (CoreEntity.EntityDecorator decorator in viewEntity.Decorators)
		{
			if (decorator is CIInteractableDecorator)
			{
				interactables.Add((CIInteractableDecorator)decorator);
			}
		}
		return interactables;
	}
}
