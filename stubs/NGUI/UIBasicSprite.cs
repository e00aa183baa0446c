// Stand-in for NGUI's UIBasicSprite (NGUI is absent here): the shared part of sprites and textures (draw type, fill amount).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected float mFillAmount = 1f;

	public Type type
	{
		get { return mType; }
		set { mType = value; MarkAsChanged(); }
	}

	/// <summary>Visible fraction of a filled sprite, 0..1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); MarkAsChanged(); }
	}
}
