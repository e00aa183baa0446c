using System;

/// <summary>
/// A debug list ("OpponentList") of the local opponents, whose cards start a battle against
/// them, and of the world map's node templates (those of the zone selected on the map zones
/// screen, once one is).
/// </summary>
public class DCUIOpponentListScreen : CUIScreen
{
	public UIGrid opponents;
	public UIGrid nodes;

	public override void PushScreen(ScreenInfo info, Action<CUIScreen> pushCompleteCallback)
	{
		UnityExtensions.DestroyAllChildren(opponents.transform);
		UnityExtensions.DestroyAllChildren(nodes.transform);
		foreach (DCOpponentData opponent in DCGameManager.Instance.Player.OpponentManager.OpponentList)
		{
			if (opponent is DCLocalOpponentData)
			{
				UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab("LocalOpponent_Card"), opponents.gameObject).GetComponent<DCUILocalOpponentCard>().Setup((DCLocalOpponentData)opponent, this);
			}
		}
		string zone = DCGameManager.Instance.UIManager.GetScreen<DCUIMapZonesScreen>("MapZones").SelectedZone;
		foreach (DCMapNodeTemplateData template in DCGameManager.Instance.MiscDataManager.GetDataManager<DCMapNodeTemplateDataManager>().Templates)
		{
			if (zone == null || template.Zone == zone)
			{
				UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab("MapNode_Card"), nodes.gameObject).GetComponent<DCUIMapNodeCard>().Setup(template, this);
			}
		}
		base.PushScreen(info, pushCompleteCallback);
	}

	/// <summary>
	/// The opponent is the one selected, and the game goes to look at its base.
	/// </summary>
	public void Activate(DCOpponentData opponent)
	{
		DCGameManager.Instance.Player.OpponentManager.LastSelectedOpponent = opponent;
		DCGameManager.Instance.UIManager.QueuePopTo(Id, true);
		DCGameManager.Instance.GameModeManager.ChangeGameMode(DCModeType.Scout, null);
	}
}
