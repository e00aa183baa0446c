// Stand-in for NGUI's UISprite (NGUI is absent here): a widget showing one named sprite of an atlas.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] protected string mSpriteName = "";

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; MarkAsChanged(); }
	}
}
