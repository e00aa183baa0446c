// Stand-in for the A* Pathfinding Project's graphs (the library is absent here): grid graphs of square nodes with walkability.
using UnityEngine;

namespace Pathfinding
{
	public abstract class NavGraph
	{
		internal abstract void ScanInternal();

		internal abstract void UpdateArea(GraphUpdateObject ob);
	}

	public class GridNode
	{
		public Vector3 position;
		public bool Walkable;
	}

	/// <summary>
	/// width × depth nodes of nodeSize, centred on center in the XZ plane; node (x, z) is
	/// nodes[z * width + x].
	/// </summary>
	public class GridGraph : NavGraph
	{
		public int width;
		public int depth;
		public float nodeSize = 1f;
		public Vector3 center;
		public GridNode[] nodes;

		internal override void ScanInternal()
		{
			nodes = new GridNode[width * depth];
			Vector3 corner = center - new Vector3(width * nodeSize * 0.5f, 0f, depth * nodeSize * 0.5f);
			for (int z = 0; z < depth; z++)
			{
				for (int x = 0; x < width; x++)
				{
					GridNode node = new GridNode();
					node.position = corner + new Vector3((x + 0.5f) * nodeSize, 0f, (z + 0.5f) * nodeSize);
					node.Walkable = true;
					nodes[z * width + x] = node;
				}
			}
		}

		internal override void UpdateArea(GraphUpdateObject ob)
		{
			if (nodes == null)
			{
				return;
			}
			foreach (GridNode node in nodes)
			{
				ob.Apply(node);
			}
		}
	}
}
