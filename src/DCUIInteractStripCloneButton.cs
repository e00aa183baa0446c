/*
 * Editor-mode interact-strip button that places a copy of the owner building at the same type and
 * level. It is hidden outside the editor-mode strip and for the headquarters. A click looks for
 * the empty valid grid tile closest to where the camera's center ray meets the ground that fits
 * the blueprint's footprint.
 */
using UnityEngine;

public class DCUIInteractStripCloneButton : CUIInteractStripButton
{
	public override void Setup()
	{
	}

	public override void UpdateVisibility()
	{
		bool isVisible = true;

		if (!DCGlobals.ShowEditorModeInteractStrip)
		{
			isVisible = false;
		}

		if (Owner.GameEntity.EntityName.Equals(DCGlobals.Settings.Headquarters_Name))
		{
			isVisible = false;
		}

		IsVisible = isVisible;
   }
	
	public override void ClickEvent()
	{
		base.ClickEvent();

		DCGameCamera gameCamera = (DCGameCamera)DCGameManager.Instance.ActiveCamera;
		
		CBlueprint blueprint = Singleton<CGameManager>.Instance.BlueprintManager.GetBlueprint(Owner.GameEntity.EntityName);

		// Find an open place to put the clone
		FixedMath.FixVector3 realWorldCameraPos = (FixedMath.FixVector3)gameCamera.GetGroundPlaneIntersectionOfRay(Singleton<CGameManager>.Instance.ActiveCamera.CameraCenterRay);
		DCGrid.Footprint footprint = blueprint.GetDatum<DCGrid.Footprint>("BuildingFootprint");
		DCGridTile closestTile = DCGameManager.Instance.GameState.Grid.GetClosestEmptyValidTile(realWorldCameraPos, footprint, Owner.GameEntity);
		// A null tile means no spot fits, so a message is shown and no building is added.
		if (closestTile == null)
		{
			string failedMessage = "There's no more space for a new " + blueprint.GetDatum<string>("Display Name") + "!";
			DCGameManager.Instance.UIManager.GetScreen<CUIGameMessageScreen>("GameMessage").AddMessage(failedMessage);
			return;
		}

		// Create a clone using the same type and level
		DCGameManager.Instance.GameState.AddBuildingToGameState(Owner.GameEntity.EntityName, Owner.GameEntity.CurrentUpgradeLevel, closestTile, false);
	}
}
