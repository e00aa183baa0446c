// Stand-in for the A* Pathfinding Project's AstarPath component (the library is absent here): holds the graphs and applies graph updates to them.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public enum PathLog
{
	None,
	Normal,
	Heavy,
	InGame,
	OnlyErrors
}

/// <summary>
/// The scene's pathfinding component. Graph updates are applied at once (no frame queue).
/// </summary>
public class AstarPath : MonoBehaviour
{
	public PathLog logPathResults = PathLog.Normal;
	public bool showUnwalkableNodes;
	public bool limitGraphUpdates = true;
	public AstarData astarData = new AstarData();

	/// <summary>
	/// Builds the nodes of every graph.
	/// </summary>
	public void Scan()
	{
		foreach (NavGraph graph in astarData.graphs)
		{
			if (graph != null)
			{
				graph.ScanInternal();
			}
		}
	}

	public void UpdateGraphs(GraphUpdateObject ob)
	{
		foreach (NavGraph graph in astarData.graphs)
		{
			if (graph != null)
			{
				graph.UpdateArea(ob);
			}
		}
	}
}
