// Stand-in for NGUI's UIPanel (NGUI is absent here): a group of widgets with its own alpha and depth.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] protected float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); MarkAsChanged(); }
	}
}
