using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A look at the selected opponent's base before a battle, once the screens over the town HUD
/// close (and the HUD too, before an attack): its layout comes with the server's battle start (a
/// scout costs nothing) and is loaded on the opponent's battlefield, and unless the opponent is
/// only to visit the attack on it follows; back to town when the server refuses.
/// </summary>
public class DCScoutMode : CGameMode
{
	public const string EnvironmentPath = "Environments/Outpost";

	public DCScoutMode() : base((int)DCModeType.Scout)
	{
	}

	public DCOpponentData Opponent { get; private set; }

	public override void Enter(Dictionary<string, object> modeData)
	{
		base.Enter(modeData);
		ChangeSubstate(new CGameModeSubstate());
		Opponent = DCGameManager.Instance.Player.OpponentManager.LastSelectedOpponent;
		// An attack hides the town HUD until it is back in town; a visit keeps it, its way back.
		DCGameManager.Instance.UIManager.QueuePopTo(DCUIScreen.TownHUD, !Opponent.VisitOnly);
		Opponent.onStartBattleCompletedDelegate = OnScouted;
		Opponent.StartBattle(true, false, true);
	}

	private void OnScouted(bool success, Dictionary<string, object> data)
	{
		if (!success)
		{
			Debug.LogError("DCScoutMode: the server refused to show " + Opponent.PlayerDisplayName);
			if (!Opponent.VisitOnly)
			{
				DCGameManager.Instance.UIManager.QueuePush(DCUIScreen.TownHUD, DCUIScreen.TownHUD, null);
			}
			DCGameManager.Instance.GameModeManager.ChangeGameMode(DCModeType.Town, null);
			return;
		}
		new DCOutpostGameStateLoader().Load(DCGameManager.Instance.GameState, new DCEnvironment(Resources.Load<AttackSceneData>(EnvironmentPath)), Opponent.RetrieveMapLayout());
		Debug.Log("DCScoutMode: scouting " + Opponent.PlayerDisplayName + ", " + DCGameManager.Instance.GameState.Entities.Count + " entities");
		if (!Opponent.VisitOnly)
		{
			DCGameManager.Instance.GameModeManager.ChangeGameMode(DCModeType.AttackerCombat, null);
		}
	}
}
