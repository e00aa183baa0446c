// Stand-in for NGUI's UITable (NGUI is absent here): lays children out in rows/columns sized by their widgets' bounds.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public enum Direction { Down }
	/// <summary>None keeps child order; Alphabetic and Custom go through Sort.</summary>
	public enum Sorting { None, Alphabetic, Custom }

	/// <summary>Cells per row; 0 = one row.</summary>
	public int columns = 0;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;

	[System.NonSerialized] bool mReposition;

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform c = transform.GetChild(i);
			if (c != null && (!hideInactive || c.gameObject.activeSelf)) list.Add(c);
		}
		if (sorting != Sorting.None) Sort(list);
		return list;
	}

	protected virtual void Sort(List<Transform> list)
	{
		List<Transform> sorted = list.OrderBy(a => a.name, System.StringComparer.Ordinal).ToList();
		list.Clear();
		list.AddRange(sorted);
	}

	protected virtual void Start() { Reposition(); }
	protected virtual void LateUpdate() { if (mReposition) Reposition(); }

	/// <summary>Each column is as wide as its widest child, each row as tall as its tallest; padding surrounds every cell.</summary>
	public virtual void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		int n = list.Count;
		int cols = columns > 0 ? Mathf.Min(columns, Mathf.Max(1, n)) : Mathf.Max(1, n);
		int rows = (n + cols - 1) / cols;
		Bounds[] b = new Bounds[n];
		float[] colW = new float[cols];
		float[] rowH = new float[Mathf.Max(1, rows)];
		for (int i = 0; i < n; i++)
		{
			Bounds lb = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
			Vector3 s = list[i].localScale;
			b[i] = new Bounds(Vector3.Scale(lb.center, s), Vector3.Scale(lb.size, s));
			colW[i % cols] = Mathf.Max(colW[i % cols], b[i].size.x);
			rowH[i / cols] = Mathf.Max(rowH[i / cols], b[i].size.y);
		}
		for (int i = 0; i < n; i++)
		{
			int c = i % cols, r = i / cols;
			float x = padding.x, y = padding.y;
			for (int k = 0; k < c; k++) x += colW[k] + 2f * padding.x;
			for (int k = 0; k < r; k++) y += rowH[k] + 2f * padding.y;
			Vector3 p = list[i].localPosition;
			float py = direction == Direction.Down ? -y - b[i].max.y : y - b[i].min.y;
			list[i].localPosition = new Vector3(x - b[i].min.x, py, p.z);
		}
	}
}
