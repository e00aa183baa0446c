using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The player's town. Entering it builds the town with DCTownGameStateLoader from the town
/// environment (Assets/Resources/Environments/Town) and the player's map layout, then lists the
/// entities built; the world map (DCTownEnvironment) stands around it.
/// </summary>
public class DCTownMode : CGameMode
{
	public const string EnvironmentPath = "Environments/Town";

	/// <summary>
	/// The player looks at the town map.
	/// </summary>
	public class DCTownModeTownMapState : CGameModeSubstate
	{
	}

	private GameObject worldMap;

	public DCTownMode() : base((int)DCModeType.Town)
	{
	}

	public override void Exit()
	{
		base.Exit();
		UnityEngine.Object.Destroy(worldMap);
		DCGameManager.Instance.ViewState.Environment = null;
	}

	public override void Enter(Dictionary<string, object> modeData)
	{
		base.Enter(modeData);
		ChangeSubstate(new DCTownModeTownMapState());

		Dictionary<string, object> mapLayout = DCGameManager.Instance.Player.MapLayout;
		TownSceneData townData = Resources.Load<TownSceneData>(EnvironmentPath);
		townData.mapLayout = mapLayout;

		// The town loader reads no grid, so the town's grid is set up before it runs, and the
		// pathfinding graphs over it before its obstacles block their nodes.
		DCGameState gameState = DCGameManager.Instance.GameState;
		gameState.Grid.Setup(townData.grid.width, townData.grid.length);
		DCGameManager.Instance.Pathfinding.CreateGridGraphs(new int[] { 1 }, true);
		new DCTownGameStateLoader().Load(gameState, new DCEnvironment(townData), mapLayout);
		worldMap = UnityUtils.InstantiateAsChild(Resources.Load<GameObject>(DCTownEnvironment.WorldMapPath), CGlobals.World_Root);
		DCGameManager.Instance.ViewState.Environment = new DCTownEnvironment(worldMap.GetComponent<DCWorldMapEnvironment>());

		StringBuilder log = new StringBuilder();
		log.AppendFormat("DCTownMode: town built, {0} entities", gameState.Entities.Count);
		foreach (CGameEntity entity in gameState.Entities)
		{
			log.Append("\n  ").Append(entity);
		}
		Debug.Log(log.ToString());
	}
}
