/*
 * Tells the player about defenses logged while away. In town mode it shows a toast with the count
 * of recent defense logs. In any mode it then marks all pending records of this type handled and
 * sends a substate event: GOT_FAKE_ATTACK until the outpost intro is complete, GOT_ATTACKED after.
 */
using UnityEngine;

public class DCGotAttackedNotification : CViewNotification
{
	public DCGotAttackedNotification(int recordID = 0) : base(recordID)
	{
		this.ActiveInGameModeFlags = DCModeFlagsUtil.ConvertToModeFlagMask(DCModeFlags.Town | DCModeFlags.Outpost);

		OnlyRunDuringScreens.Add(DCUIScreen.TownHUD);
		OnlyRunDuringScreens.Add(DCUIScreen.OutpostEditHUD);
	}

	public override bool DoAction()
	{
		DCTownMode town = DCGameManager.Instance.GameModeManager.CurrentGameMode as DCTownMode;
		if(town != null)
		{
			//new defense logs
			float newDefenseLogs = DCGameManager.Instance.Player.BattleLogManager.RecentDefenseLogs.Count;
			DCUITownHUD townHUD = DCGameManager.Instance.UIManager.GetScreen<DCUITownHUD>( DCUIScreen.TownHUD );
			GameObject upgradeToastObj = UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab("Toast_Multipurpose"), townHUD.gameObject);
			upgradeToastObj.transform.localPosition = Vector3.zero;
			upgradeToastObj.transform.localScale = Vector3.one;
			
			DCUIMultipurposeToast toast = upgradeToastObj.GetComponent<DCUIMultipurposeToast>();
			toast.ShowGenericToast("YOU HAVE BEEN ATTACKED!",
				newDefenseLogs.ToString()+" New Logs",
				new Color32(253,38,32,255),
				Color.white,
				new EventDelegate(() =>
			{
				// Tapping the toast opens the battle logs filtered to defenses only once the
				// outpost intro is complete. Before that, the tap does nothing.
				if (DCGameManager.Instance.MiscDataManager.GetDataManager<DCFTUEStageDataVersion3_0> ().OutpostIntroComplete) {
					townHUD.ShowBattleLogs (DCUIBattleLogScreen.Filter.SHOW_DEFENSE);	
				}
			}),0.5f,3f,0.25f);
		}

		DCGameManager.Instance.Player.PendingEventLogManager.SetHandledEventsOfType<DCGotAttackedNotification>();

		if (!DCGameManager.Instance.MiscDataManager.GetDataManager<DCFTUEStageDataVersion3_0> ().OutpostIntroComplete)
		{
			DCGameManager.Instance.GameModeManager.CurrentGameMode.CurrentSubstate.OnTriggerEvent("GOT_FAKE_ATTACK");
		}
		else
		{
			DCGameManager.Instance.GameModeManager.CurrentGameMode.CurrentSubstate.OnTriggerEvent("GOT_ATTACKED");
		}
		return true;
	}
}
