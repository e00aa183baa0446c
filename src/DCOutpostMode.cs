using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's outpost, the base other players attack: entering it loads the player's outpost
/// layout with DCOutpostGameStateLoader on the outpost environment and shows the OutpostEditHUD in
/// place of the TownHUD, which comes back when the mode is left; the player edits its layout in
/// the edit state. Its buildings' ids start with <see cref="EntityIdPrefix"/>, so their jobs are
/// not those of the town's buildings of the same names.
/// </summary>
public class DCOutpostMode : CGameMode
{
	public const string EnvironmentPath = "Environments/Outpost";

	public const string EntityIdPrefix = "outpost_";

	/// <summary>
	/// The player edits the outpost's layout.
	/// </summary>
	public class DCOutpostModeEdit : CGameModeSubstate
	{
	}

	public DCOutpostMode() : base((int)DCModeType.Outpost)
	{
	}

	public override void Enter(Dictionary<string, object> modeData)
	{
		base.Enter(modeData);
		ChangeSubstate(new DCOutpostModeEdit());
		DCGameManager gameManager = DCGameManager.Instance;
		gameManager.GameState.EntityIdPrefix = EntityIdPrefix;
		new DCOutpostGameStateLoader().Load(gameManager.GameState, new DCEnvironment(Resources.Load<AttackSceneData>(EnvironmentPath)), gameManager.Player.OutpostLayout);
		Debug.Log("DCOutpostMode: outpost built, " + gameManager.GameState.Entities.Count + " entities");
		gameManager.UIManager.QueuePopTo(DCUIScreen.TownHUD, true);
		gameManager.UIManager.QueuePush(DCUIScreen.OutpostEditHUD, DCUIScreen.OutpostEditHUD, null);
	}

	public override void Exit()
	{
		base.Exit();
		DCGameManager.Instance.GameState.EntityIdPrefix = null;
		DCGameManager.Instance.UIManager.QueuePopTo(DCUIScreen.OutpostEditHUD, true);
		DCGameManager.Instance.UIManager.QueuePush(DCUIScreen.TownHUD, DCUIScreen.TownHUD, null);
	}
}
