/*
 * Sets an icon's label text and sprite name in one Setup call.
 */
using UnityEngine;

public class DCUIStatusEffectIcon : MonoBehaviour 
{
	[SerializeField]
	protected UILabel label;
	[SerializeField]
	protected UISprite sprite;
	
	public void Setup(string image, string text)
	{
		label.text = text;
		sprite.spriteName = image;
	}
}
