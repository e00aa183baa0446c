// Stand-in for NGUI's UIGrid (NGUI is absent here): lays children out in fixed-size cells, in rows or columns.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal }
	/// <summary>Alphabetic and Custom both go through Sort (by name unless a subclass overrides it).</summary>
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.Alphabetic;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	/// <summary>Cells per row (Horizontal) or column (Vertical); 0 = no limit.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	[System.NonSerialized] bool mReposition;

	/// <summary>Setting it true repositions on the next Update/LateUpdate.</summary>
	public bool repositionNow
	{
		get { return mReposition; }
		set { if (value) { mReposition = true; enabled = true; } else mReposition = false; }
	}

	/// <summary>Children to lay out (active ones when hideInactive), in layout order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (c == null) continue;
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		switch (sorting)
		{
			case Sorting.Alphabetic:
			case Sorting.Custom: Sort(list); break;
			case Sorting.Horizontal: SortStable(list, a => a.localPosition.x); break;
			case Sorting.Vertical: SortStable(list, a => -a.localPosition.y); break;
		}
		return list;
	}

	static void SortStable(List<Transform> list, System.Func<Transform, float> key)
	{
		List<Transform> sorted = list.OrderBy(key).ToList();
		list.Clear();
		list.AddRange(sorted);
	}

	/// <summary>Orders the children; by name (stable, ordinal) here.</summary>
	protected virtual void Sort(List<Transform> list)
	{
		List<Transform> sorted = list.OrderBy(a => a.name, System.StringComparer.Ordinal).ToList();
		list.Clear();
		list.AddRange(sorted);
	}

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void Update() { if (mReposition) Reposition(); }
	protected virtual void LateUpdate() { if (mReposition) Reposition(); }

	/// <summary>Puts each listed child at its cell: x = column * cellWidth, y = -row * cellHeight, then shifts for the pivot.</summary>
	public virtual void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		int cols = 0, rows = 0;
		for (int i = 0; i < list.Count; i++)
		{
			int a = maxPerLine > 0 ? i % maxPerLine : i;  // index along the line
			int b = maxPerLine > 0 ? i / maxPerLine : 0;  // line index
			int col = arrangement == Arrangement.Horizontal ? a : b;
			int row = arrangement == Arrangement.Horizontal ? b : a;
			cols = Mathf.Max(cols, col + 1);
			rows = Mathf.Max(rows, row + 1);
			Vector3 p = list[i].localPosition;
			list[i].localPosition = new Vector3(col * cellWidth, -row * cellHeight, p.z);
		}
		if (pivot != UIWidget.Pivot.TopLeft && list.Count > 0)
		{
			Vector2 po = UIWidget.PivotOffset(pivot);
			float w = (cols - 1) * cellWidth, h = (rows - 1) * cellHeight;
			float dx = w * po.x, dy = -h * (1f - po.y);
			foreach (Transform t in list)
			{
				Vector3 p = t.localPosition;
				t.localPosition = new Vector3(p.x - dx, p.y - dy, p.z);
			}
		}
	}
}
