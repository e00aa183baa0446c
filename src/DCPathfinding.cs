using Pathfinding;
using UnityEngine;

/// <summary>
/// The game's pathfinding: grid graphs laid over the game state's building grid, one per node
/// size, whose walkability the obstacles update.
/// </summary>
public class DCPathfinding : CPathfinding
{
	/// <summary>
	/// Replaces the graphs with one grid graph per node size, each covering the building grid
	/// (DCGameManager.Instance.GameState.Grid); with immediateScan its nodes are built at once.
	/// </summary>
	public override void CreateGridGraphs(int[] nodeSizes, bool immediateScan)
	{
		DestroyGridGraphs();

		DCGrid grid = DCGameManager.Instance.GameState.Grid;
		float tileSize = (float)DCGrid.TileSize;
		float worldWidth = grid.Width * tileSize;
		float worldLength = grid.Length * tileSize;

		for (int i = 0; i < nodeSizes.Length; i++)
		{
			GridGraph graph = (GridGraph)astar.astarData.AddGraph(typeof(GridGraph));
			graph.nodeSize = nodeSizes[i];
			graph.width = Mathf.CeilToInt(worldWidth / nodeSizes[i]);
			graph.depth = Mathf.CeilToInt(worldLength / nodeSizes[i]);
			graph.center = new Vector3(graph.width * graph.nodeSize * 0.5f, 0f, graph.depth * graph.nodeSize * 0.5f);
		}

		if (immediateScan)
		{
			astar.Scan();
		}
	}

}
