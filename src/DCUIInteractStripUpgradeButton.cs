/*
 * Interact-strip button that upgrades a building. Outside editor mode a click opens the entity
 * info panel in upgrade mode. In editor mode a click raises every entity with the owner's name by
 * one level at once and marks the editor mode dirty. The button is hidden while an upgrade runs,
 * outside editor mode when the owner has no town view decorator or is fully upgraded, and in any
 * mode when a settings override caps the level.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCUIInteractStripUpgradeButton : CUIInteractStripButton
{
	private CUIScreen.ScreenInfo screenInfo;

	public override void Setup()
	{
		screenInfo = new CUIScreen.ScreenInfo ();
		screenInfo.Add ("Entity Name", Owner.GameEntity.EntityName);
		screenInfo.Add ("Entity Level", Owner.GameEntity.CurrentUpgradeLevel);
	}

	public override void UpdateVisibility()
	{
		bool isVisible = true;


		CBuildingUpgradeManager upgradeManager = DCGameManager.Instance.Player.BuildingUpgradeManager;
		CBuildingUpgradeJob job = upgradeManager.GetUpgradeJob(Owner.GameEntity.Id);
		if (job != null && job.UpgradeInProgress)
		{
			isVisible = false;
		}

		if (DCGameManager.Instance.InEditorMode)
		{
			// This allows us to validate buildings and setup the correct graphics and costs
			// this may look weird
		}
		else
		{
			DCTownBuildingViewDecorator decorator;
			bool success = Owner.TryLookupDecorator<DCTownBuildingViewDecorator>(out decorator);
			// Below its override cap a building still hides the button when fully upgraded,
			// because the override check can only hide it.
			if (!success || Singleton<CGameManager>.Instance.UpgradeManager.IsFullyUpgraded(Owner.GameEntity.EntityName, Owner.GameEntity.CurrentUpgradeLevel))
			{
				isVisible = false;
			}
		}
		
		string entityName = Owner.GameEntity.EntityName;
		Dictionary<string, object> townMode_BuildingMaxLevelOverrides = DCGlobals.Settings.TownMode_BuildingMaxLevelOverrides;
		// Overrides are keyed by entity name and apply in editor mode too; with a cap of 3, a
		// building at level 3 or above hides the button.
		if (townMode_BuildingMaxLevelOverrides.ContainsKey(entityName))
		{
			int maxLevel = TFUtils.LoadInt(townMode_BuildingMaxLevelOverrides, entityName);
			
			if (Owner.GameEntity.CurrentUpgradeLevel >= maxLevel)
			{
				isVisible = false;
			}
		}

		IsVisible = isVisible;
	}

	public override void ClickEvent()
	{
		base.ClickEvent();

		if (DCGameManager.Instance.InEditorMode)
		{
            string entityName = Owner.GameEntity.EntityName;
			// Editor clicks check only the upgrade manager's full-upgrade test, not the settings
			// override that visibility also applies.
			if (Singleton<CGameManager>.Instance.UpgradeManager.IsFullyUpgraded(Owner.GameEntity.EntityName, Owner.GameEntity.CurrentUpgradeLevel))
			{
				CBlueprint blueprint = Singleton<CGameManager>.Instance.BlueprintManager.GetBlueprint(entityName);
				string upgradeFailedMessage = blueprint.GetDatum<string>("Display Name") + " is already at maximum level";
				DCGameManager.Instance.UIManager.GetScreen<CUIGameMessageScreen>("GameMessage").AddMessage(upgradeFailedMessage);
			}
			else
			{
				// Every same-named entity is set to the owner's level plus one: with the owner at
				// 2, all of them move to 3, whatever their own levels were.
				int nextLevel = Owner.GameEntity.CurrentUpgradeLevel + 1;
				
				List<CGameEntity> ents = DCGameManager.Instance.GameState.GetEntitiesNamed(Owner.GameEntity.EntityName);
				
				foreach (CGameEntity ent in ents)
				{
					ent.ForceUpgrade(nextLevel);
					DCGameManager.Instance.ViewState.HandleGameEntityUpgradeCompleted(ent);
				}

				DCEditorMode editorMode = (DCEditorMode)Singleton<CGameManager>.Instance.GameModeManager.CurrentGameMode;
				editorMode.SetDirty();
			}
		}
		else
		{
			// Open our upgrade panel
			CUIScreen.ScreenInfo info = new CUIScreen.ScreenInfo();
			info.Add("ent", Owner.GameEntity);
			info.Add("upgrade", true);
			
            Singleton<CGameManager>.Instance.UIManager.QueuePush("EntityInfo", "Panel_EntityInfoScreen", info);
		}
	}

	private void HandleRushButtonClickedAndValidated()
	{
		CBuildingUpgradeManager upgradeManager = DCGameManager.Instance.Player.BuildingUpgradeManager;
		CBuildingUpgradeJob job = upgradeManager.GetUpgradeJob(Owner.GameEntity.Id);
		if (job != null)
		{
			CGameEntity ent = Singleton<CGameManager>.Instance.GameState.GetEntity(job.EntityId);
			DCGameManager.Instance.Player.BuildingUpgradeManager.RushUpgrade(ent);
		}
	}
}
