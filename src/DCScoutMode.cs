using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A look at the selected opponent's base before a battle, once the screens over the town HUD
/// close: its layout comes with the server's battle start (a scout costs nothing) and is loaded on
/// the opponent's battlefield, and unless the opponent is only to visit the attack on it follows;
/// back to town when the server refuses.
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
		DCGameManager.Instance.UIManager.QueuePopTo(DCUIScreen.TownHUD, false);
		Opponent = DCGameManager.Instance.Player.OpponentManager.LastSelectedOpponent;
		Opponent.onStartBattleCompletedDelegate = OnScouted;
		Opponent.StartBattle(true, false, true);
	}

	private void OnScouted(bool success, Dictionary<string, object> data)
	{
		if (!success)
		{
			Debug.LogError("DCScoutMode: the server refused to show " + Opponent.PlayerDisplayName);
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
