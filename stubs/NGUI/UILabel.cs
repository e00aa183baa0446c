// Stand-in for NGUI's UILabel (NGUI is absent here): a widget showing text; no font here, so sizes use a fixed-pitch estimate.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] protected string mText = "";
	[SerializeField] protected int mFontSize = 16;
	[SerializeField] protected Color mEffectColor = Color.black;
	[SerializeField] protected Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] protected int mSpacingY = 0;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; ProcessText(); MarkAsChanged(); }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; MarkAsChanged(); }
	}

	/// <summary>Glyphs are taken as fontSize/2 wide and fontSize + spacingY high.</summary>
	float GlyphWidth { get { return Mathf.Max(1f, mFontSize * 0.5f); } }

	/// <summary>Resizes the label to its text when its overflow mode says so.</summary>
	public void ProcessText()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
		string[] lines = mText.Replace("\r", "").Split('\n');
		int longest = 0, count = 0;
		int perLine = Mathf.Max(1, Mathf.FloorToInt(mWidth / GlyphWidth));
		foreach (string l in lines)
		{
			if (l.Length > longest) longest = l.Length;
			count += mOverflow == Overflow.ResizeHeight ? Mathf.Max(1, (l.Length + perLine - 1) / perLine) : 1;
		}
		if (mOverflow == Overflow.ResizeFreely) mWidth = Mathf.CeilToInt(longest * GlyphWidth);
		mHeight = count * (mFontSize + mSpacingY) - mSpacingY;
	}
}
