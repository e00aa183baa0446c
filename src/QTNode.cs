using System.Collections.Generic;
using System.Text;
using FixedMath;

/// <summary>
/// A node of CQuadTree: holds the entities whose bounding box lies within one of its quarters of
/// the ground (x/z) only in that quarter's child; the rest stay here. A node splits once it holds
/// more than MAX_OBJECTS entities, up to MAX_LEVELS deep.
/// </summary>
public class QTNode
{
	private const int MAX_OBJECTS = 8;
	private const int MAX_LEVELS = 6;

	private int level;
	private List<CGameEntity> objects = new List<CGameEntity>();
	private QTNode[] nodes;

	public QTNode(int level, FixBounds bounds)
	{
		this.level = level;
		AABB = bounds;
	}

	public FixBounds AABB { get; set; }

	/// <summary>
	/// Empties the node and drops its children.
	/// </summary>
	public void Clear()
	{
		objects.Clear();
		nodes = null;
	}

	public void Insert(CGameEntity entity)
	{
		if (nodes != null)
		{
			int index = GetIndex(entity.BoundingBox.AABB);
			if (index != -1)
			{
				nodes[index].Insert(entity);
				return;
			}
		}

		objects.Add(entity);

		if (objects.Count > MAX_OBJECTS && level < MAX_LEVELS)
		{
			if (nodes == null)
			{
				Split();
			}
			int i = 0;
			while (i < objects.Count)
			{
				int index = GetIndex(objects[i].BoundingBox.AABB);
				if (index != -1)
				{
					nodes[index].Insert(objects[i]);
					objects.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
		}
	}

	/// <summary>
	/// The entities that may touch the bounds (those of the nodes the bounds reach) and that carry
	/// any of the flags (any entity for no flags).
	/// </summary>
	public List<CGameEntity> Retrieve(FixBounds bounds, int flags)
	{
		List<CGameEntity> result = new List<CGameEntity>();
		Retrieve(result, bounds, (uint)flags);
		return result;
	}

	private void Retrieve(List<CGameEntity> result, FixBounds bounds, uint flags)
	{
		for (int i = 0; i < objects.Count; i++)
		{
			if (flags == 0 || (objects[i].Flags & flags) != 0)
			{
				result.Add(objects[i]);
			}
		}
		if (nodes != null)
		{
			for (int i = 0; i < nodes.Length; i++)
			{
				if (IntersectsOnGround(nodes[i].AABB, bounds))
				{
					nodes[i].Retrieve(result, bounds, flags);
				}
			}
		}
	}

	public void DebugToString(StringBuilder builder)
	{
		builder.Append(' ', level * 2);
		builder.AppendFormat("[QTNode level {0} {1}] {2} entities", level, AABB, objects.Count);
		builder.AppendLine();
		for (int i = 0; i < objects.Count; i++)
		{
			builder.Append(' ', level * 2 + 2);
			builder.AppendLine(objects[i].ToString());
		}
		if (nodes != null)
		{
			for (int i = 0; i < nodes.Length; i++)
			{
				nodes[i].DebugToString(builder);
			}
		}
	}

	private void Split()
	{
		FixVector3 size = AABB.size;
		FixVector3 quarterSize = new FixVector3(size.x / (Fix64)2, size.y, size.z / (Fix64)2);
		FixVector3 offset = new FixVector3(size.x / (Fix64)4, Fix64.Zero, size.z / (Fix64)4);
		FixVector3 center = AABB.center;
		nodes = new QTNode[4];
		nodes[0] = new QTNode(level + 1, new FixBounds(center + new FixVector3(offset.x, Fix64.Zero, offset.z), quarterSize));
		nodes[1] = new QTNode(level + 1, new FixBounds(center + new FixVector3(-offset.x, Fix64.Zero, offset.z), quarterSize));
		nodes[2] = new QTNode(level + 1, new FixBounds(center + new FixVector3(-offset.x, Fix64.Zero, -offset.z), quarterSize));
		nodes[3] = new QTNode(level + 1, new FixBounds(center + new FixVector3(offset.x, Fix64.Zero, -offset.z), quarterSize));
	}

	/// <summary>
	/// The child whose quarter holds the whole box on the ground, or -1.
	/// </summary>
	private int GetIndex(FixBounds box)
	{
		for (int i = 0; i < nodes.Length; i++)
		{
			FixBounds quarter = nodes[i].AABB;
			if (box.min.x >= quarter.min.x && box.max.x <= quarter.max.x &&
				box.min.z >= quarter.min.z && box.max.z <= quarter.max.z)
			{
				return i;
			}
		}
		return -1;
	}

	private static bool IntersectsOnGround(FixBounds a, FixBounds b)
	{
		return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.z <= b.max.z && a.max.z >= b.min.z;
	}
}
