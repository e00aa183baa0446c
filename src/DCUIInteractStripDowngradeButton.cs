/*
 * Editor-only interact-strip button that lowers a building type by one level. A click sets every
 * entity with the owner's name to one level below the owner's current level, refreshes each one's
 * view and marks the editor mode dirty. At level 1 it shows a message instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCUIInteractStripDowngradeButton : CUIInteractStripButton
{
	public override void Setup()
	{
	}

	public override void UpdateVisibility()
	{
		bool isVisible = true;

		if (DCGameManager.Instance.InEditorMode)
		{
			// This allows us to validate buildings and setup the correct graphics and costs
			// this may look weird
		}
		else
		{
			isVisible = false;
		}

		IsVisible = isVisible;
	}

	public override void ClickEvent()
	{
		base.ClickEvent();
		
		if (DCGameManager.Instance.InEditorMode)
		{
			string entityName = Owner.GameEntity.EntityName;
			int nextLevel = Owner.GameEntity.CurrentUpgradeLevel - 1;
			
			// Level 1 is the floor: from level 2 nextLevel is 1 and passes, while from level 1 it
			// is 0 and the minimum-level message shows.
			if (nextLevel > 0)
			{               
				List<CGameEntity> ents = DCGameManager.Instance.GameState.GetEntitiesNamed(Owner.GameEntity.EntityName);
				
				foreach (CGameEntity ent in ents)
				{
					ent.ForceUpgrade(nextLevel);
					DCGameManager.Instance.ViewState.HandleGameEntityUpgradeCompleted(ent);
				}
				
				DCEditorMode editorMode = (DCEditorMode)Singleton<CGameManager>.Instance.GameModeManager.CurrentGameMode;
				editorMode.SetDirty();
			}
			else
			{
				CBlueprint blueprint = Singleton<CGameManager>.Instance.BlueprintManager.GetBlueprint(entityName);
				string downgradeFailedMessage = blueprint.GetDatum<string>("Display Name") + " is already at minimum level";
				DCGameManager.Instance.UIManager.GetScreen<CUIGameMessageScreen>("GameMessage").AddMessage(downgradeFailedMessage);
			}
		}
		else
		{
			Debug.LogWarning("Downgrading is only available in editor mode!");
		}
	}
}
