/*
 * Interact-strip button that is hidden while the editor-mode strip shows and opens information
 * about the owner building.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCUIInteractStripInfoButton : CUIInteractStripButton
{
	public override void Setup()
	{
	}

	public override void UpdateVisibility()
	{
		bool isVisible = true;
		
		if (DCGlobals.ShowEditorModeInteractStrip)
		{
			isVisible = false;
		}
		
		IsVisible = isVisible;
	}
	
	public override void ClickEvent()
	{
		DCCardIdentity card = null;

		// get all building identifiers
		List<DCBuildingCardIdentity> ids = DCGameManager.Instance.Player.Inventory.GetIds<DCBuildingCardIdentity>();
		for(int i = 0; i < ids.Count; i++)
		{ 
			// get spawn infos from ids and check if they match the owner we clicked
			DCCardIdentity.SpawnEntityInfo[] infos = ids[i].GetSpawnInfos();
			// The first building card whose first spawn entry names the owner entity wins; cards
			// with no spawn entries are skipped.
			if (infos != null && infos.Length > 0 && infos[0].name == Owner.GameEntity.EntityName)
			{ 
				card = ids[i]; 
				break; 
			}
		}
		
		if (card != null)
		{
			DCUICardInfoScreen.Open(card);
		}
		else
		{
			// With no matching card, the generic entity info panel opens with the upgrade flag set
			// to false.
			CUIScreen.ScreenInfo info = new CUIScreen.ScreenInfo();
			info.Add("ent", Owner.GameEntity);
			info.Add("upgrade", false);
			
			// Launch our info panel
            Singleton<CGameManager>.Instance.UIManager.QueuePush("EntityInfo", "Panel_EntityInfoScreen", info);
		}
	}
}
