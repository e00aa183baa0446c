// Stand-in for NGUI's UIRect (NGUI is absent here): base of widgets and panels — alpha that reaches children, and edge anchors.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>One anchored edge: the edge sits at lerp(target's min edge, target's max edge, relative) + absolute.</summary>
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public enum AnchorUpdate { OnEnable, OnUpdate }

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	/// <summary>This rect's own alpha.</summary>
	public abstract float alpha { get; set; }

	/// <summary>The nearest UIRect on an ancestor object (not this one).</summary>
	public UIRect parent
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIRect r = t.GetComponent<UIRect>();
				if (r != null) return r;
			}
			return null;
		}
	}

	public bool isAnchored
	{
		get
		{
			return (leftAnchor != null && leftAnchor.target != null) || (rightAnchor != null && rightAnchor.target != null)
				|| (bottomAnchor != null && bottomAnchor.target != null) || (topAnchor != null && topAnchor.target != null);
		}
	}

	/// <summary>Marks the rect for redraw; nothing draws here, so it only raises the flag.</summary>
	public virtual void MarkAsChanged() { hasChanged = true; }
	[System.NonSerialized] public bool hasChanged;

	/// <summary>Called when the rect's parent object has changed.</summary>
	public virtual void ParentHasChanged() { MarkAsChanged(); }

	public void ResetAnchors() { }
	public void UpdateAnchors() { if (isAnchored) OnAnchor(); }
	public void ResetAndUpdateAnchors() { ResetAnchors(); UpdateAnchors(); }

	/// <summary>Moves/resizes this rect so its edges follow the anchors.</summary>
	protected virtual void OnAnchor() { }

	protected virtual void Start()
	{
		if (updateAnchors != AnchorUpdate.OnUpdate) UpdateAnchors();
	}

	protected virtual void Update()
	{
		if (updateAnchors == AnchorUpdate.OnUpdate) UpdateAnchors();
	}

	/// <summary>World-space corners (bottom-left, top-left, top-right, bottom-right); null if the rect has no area.</summary>
	public virtual Vector3[] worldCorners { get { return null; } }

	/// <summary>Position of an anchor's edge along one axis, in the space of <paramref name="space"/> (null = world).</summary>
	internal static float EdgeOf(AnchorPoint a, Transform space, bool horizontal)
	{
		UIRect r = a.target.GetComponent<UIRect>();
		Vector3[] c = r != null ? r.worldCorners : null;
		float min, max;
		if (c != null)
		{
			Vector3 bl = space != null ? space.InverseTransformPoint(c[0]) : c[0];
			Vector3 tr = space != null ? space.InverseTransformPoint(c[2]) : c[2];
			min = horizontal ? bl.x : bl.y; max = horizontal ? tr.x : tr.y;
		}
		else
		{
			Vector3 p = space != null ? space.InverseTransformPoint(a.target.position) : a.target.position;
			min = max = horizontal ? p.x : p.y;
		}
		return min + (max - min) * a.relative + a.absolute;
	}
}
