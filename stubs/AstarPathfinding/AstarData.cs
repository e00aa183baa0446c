// Stand-in for the A* Pathfinding Project's AstarData (the library is absent here): the list of graphs.
using System;

namespace Pathfinding
{
	public class AstarData
	{
		public NavGraph[] graphs = new NavGraph[0];

		/// <summary>
		/// Creates a graph of the given type and appends it.
		/// </summary>
		public NavGraph AddGraph(Type type)
		{
			NavGraph graph = (NavGraph)Activator.CreateInstance(type);
			NavGraph[] grown = new NavGraph[graphs.Length + 1];
			Array.Copy(graphs, grown, graphs.Length);
			grown[graphs.Length] = graph;
			graphs = grown;
			return graph;
		}

		/// <summary>
		/// Leaves an empty slot where the graph was, as the library does.
		/// </summary>
		public bool RemoveGraph(NavGraph graph)
		{
			int index = Array.IndexOf(graphs, graph);
			if (index < 0)
			{
				return false;
			}
			graphs[index] = null;
			return true;
		}
	}
}
