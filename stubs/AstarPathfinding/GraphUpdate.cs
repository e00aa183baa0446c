// Stand-in for the A* Pathfinding Project's graph updates (the library is absent here): an area (bounds, optionally clipped to a shape) whose nodes get a new walkability.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// A polygon in the XZ plane. When convex is set the convex hull of the points is used, so
	/// their order does not matter.
	/// </summary>
	public class GraphUpdateShape
	{
		public Vector3[] points;
		public bool convex;

		public Bounds GetBounds()
		{
			if (points == null || points.Length == 0)
			{
				return new Bounds();
			}
			Vector3 min = points[0];
			Vector3 max = points[0];
			for (int i = 1; i < points.Length; i++)
			{
				min = Vector3.Min(min, points[i]);
				max = Vector3.Max(max, points[i]);
			}
			Bounds bounds = new Bounds();
			bounds.SetMinMax(min, max);
			return bounds;
		}

		/// <summary>
		/// Whether the point lies inside the polygon (XZ plane; y is ignored).
		/// </summary>
		public bool Contains(Vector3 point)
		{
			if (points == null || points.Length < 3)
			{
				return false;
			}
			Vector3[] polygon = convex ? ConvexHull(points) : points;
			bool inside = false;
			for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
			{
				Vector3 a = polygon[i];
				Vector3 b = polygon[j];
				if ((a.z > point.z) != (b.z > point.z) &&
					point.x < (b.x - a.x) * (point.z - a.z) / (b.z - a.z) + a.x)
				{
					inside = !inside;
				}
			}
			return inside;
		}

		static Vector3[] ConvexHull(Vector3[] input)
		{
			List<Vector3> sorted = new List<Vector3>(input);
			sorted.Sort((p, q) => p.x != q.x ? p.x.CompareTo(q.x) : p.z.CompareTo(q.z));
			List<Vector3> hull = new List<Vector3>();
			for (int pass = 0; pass < 2; pass++)
			{
				int start = hull.Count;
				foreach (Vector3 p in sorted)
				{
					while (hull.Count >= start + 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], p) <= 0f)
					{
						hull.RemoveAt(hull.Count - 1);
					}
					hull.Add(p);
				}
				hull.RemoveAt(hull.Count - 1);
				sorted.Reverse();
			}
			return hull.ToArray();
		}

		static float Cross(Vector3 o, Vector3 a, Vector3 b)
		{
			return (a.x - o.x) * (b.z - o.z) - (a.z - o.z) * (b.x - o.x);
		}
	}

	/// <summary>
	/// Nodes inside bounds (XZ), and inside shape when one is set, get setWalkability when
	/// modifyWalkability is on.
	/// </summary>
	public class GraphUpdateObject
	{
		public Bounds bounds;
		public GraphUpdateShape shape;
		public bool modifyWalkability;
		public bool setWalkability;

		public GraphUpdateObject(Bounds b)
		{
			bounds = b;
		}

		internal void Apply(GridNode node)
		{
			Vector3 p = node.position;
			Vector3 min = bounds.min;
			Vector3 max = bounds.max;
			if (p.x < min.x || p.x > max.x || p.z < min.z || p.z > max.z)
			{
				return;
			}
			if (shape != null && !shape.Contains(p))
			{
				return;
			}
			if (modifyWalkability)
			{
				node.Walkable = setWalkability;
			}
		}
	}
}
