/*
 * Plays the client feedback for a finished building upgrade: a toast naming the building and its
 * new level, an effect at the building's position, and, for the dig site, a queued level-up popup.
 * It is set to run in town or outpost modes during the town map substate. It waits until no
 * screens are queued and the top screen's name contains TownHUD.
 */
using System;
using UnityEngine;

public class DCBuildingUpgradedNotification : CViewNotification
{
	int NewLevel;
	string GameEntityId;
	
	CGameEntity GameEntity;

	public DCBuildingUpgradedNotification(string gameEntityId, int newLevel, int recordID = 0) : base(recordID)
	{
		this.ActiveInGameModeFlags = DCModeFlagsUtil.ConvertToModeFlagMask(DCModeFlags.Town | DCModeFlags.Outpost);
	
		this.GameEntityId = gameEntityId;
		this.NewLevel = newLevel;

		OnlyRunDuringSubstate.Add(typeof(DCTownMode.DCTownModeTownMapState));
		// With the FTUE debug setting on, a level 1 result is flagged handled at construction,
		// before any action runs.
		if(DCGlobals.Settings.Debug_EnableFTUE && NewLevel == 1)
		{
			Debug.Log("Skipping level up animation on building " + gameEntityId);
			this.Handled = true;
		}
	}
	
	public override bool ShouldDoAction ()
	{
		if (!(DCGameManager.Instance.UIManager.IsScreenQueueEmpty() && DCGameManager.Instance.UIManager.TopScreen().name.Contains ("TownHUD"))) {
			return false;
		}
		
		return true;
	}
	public override bool DoAction()
	{
		// Strips the last underscore suffix to get the blueprint name, so bldg_TownHall_0 gives
		// bldg_TownHall. An id with no underscore makes Substring throw.
		CBlueprint buildingBP = Singleton<CGameManager>.Instance.BlueprintManager.GetBlueprint(GameEntityId.Substring(0, GameEntityId.LastIndexOf('_')));		
		GameEntity = Singleton<CGameManager>.Instance.GameState.GetEntity( GameEntityId );
		if(GameEntity == null)
		{
			Debug.LogError("Unable to get game entity that upgraded! Id: " + GameEntityId);
			// Returns false without setting Handled when the entity is not found.
			return false;
		}
		DCUITownHUD townHUD = DCGameManager.Instance.UIManager.GetScreen<DCUITownHUD>( DCUIScreen.TownHUD );
		GameObject upgradeToastObj = UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab("Toast_Multipurpose"), townHUD.gameObject);
		upgradeToastObj.transform.localPosition = Vector3.zero;
		upgradeToastObj.transform.localScale = Vector3.one;
		
		DCUIMultipurposeToast toast = upgradeToastObj.GetComponent<DCUIMultipurposeToast>();
		
		string buildingDisplayName = LORNETIALocalization.Get(buildingBP.GetDatum<string>("Display Name"));
		toast.ShowBuildingUpgradeToast("Building Upgrade Is Done!", buildingDisplayName+" Level "+ NewLevel.ToString(),-1);
		GameObject buildingFX = UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab("FX_BuildingUpgraded"), CGlobals.World_Root);
		buildingFX.transform.position = (Vector3)GameEntity.Position;
		buildingFX.transform.rotation = (Quaternion)GameEntity.Rotation;
		
		if (GameEntity.EntityName == "bldg_digsite")
		{
			CUIScreen.ScreenInfo screenInfo = new CUIScreen.ScreenInfo();
			Singleton<CGameManager>.Instance.UIManager.QueuePush("DigsiteLevelUpPopup", "Panel_DigSite_LevelUp_Popup", screenInfo);
		}
		
		Handled = true;
		return Handled;
	}
}
