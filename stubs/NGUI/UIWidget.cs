// Stand-in for NGUI's UIWidget (NGUI is absent here): colour, alpha, size, depth, pivot and anchoring of a drawn element.
using UnityEngine;

public class UIWidget : UIRect
{
	/// <summary>
	/// This stub's Pivot has five of NGUI's nine values (Right and the three bottom pivots are
	/// missing). The order is the same, so PivotOffset still works from the index: Center is 4,
	/// which gives (0.5, 0.5).
	/// </summary>
	public enum Pivot { TopLeft, Top, TopRight, Left, Center }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; MarkAsChanged(); }
	}

	/// <summary>The widget's own alpha (its colour's alpha).</summary>
	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; MarkAsChanged(); }
	}

	public virtual int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(0, value); MarkAsChanged(); }
	}

	public virtual int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(0, value); MarkAsChanged(); }
	}

	/// <summary>Where the pivot sits inside the rect: (0,0) bottom-left .. (1,1) top-right.</summary>
	public Vector2 pivotOffset { get { return PivotOffset(mPivot); } }

	public static Vector2 PivotOffset(Pivot p)
	{
		int i = (int)p;
		return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
	}

	/// <summary>Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]);
			return c;
		}
	}

	protected override void OnAnchor()
	{
		Transform space = transform.parent;
		Vector3 pos = transform.localPosition;
		Vector2 po = pivotOffset;
		float left = pos.x - po.x * mWidth, right = left + mWidth;
		float bottom = pos.y - po.y * mHeight, top = bottom + mHeight;

		if (leftAnchor != null && leftAnchor.target != null) left = EdgeOf(leftAnchor, space, true);
		if (rightAnchor != null && rightAnchor.target != null) right = EdgeOf(rightAnchor, space, true);
		if (bottomAnchor != null && bottomAnchor.target != null) bottom = EdgeOf(bottomAnchor, space, false);
		if (topAnchor != null && topAnchor.target != null) top = EdgeOf(topAnchor, space, false);

		mWidth = Mathf.Max(0, Mathf.RoundToInt(right - left));
		mHeight = Mathf.Max(0, Mathf.RoundToInt(top - bottom));
		transform.localPosition = new Vector3(left + (right - left) * po.x, bottom + (top - bottom) * po.y, pos.z);
		MarkAsChanged();
	}
}
