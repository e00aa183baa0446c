using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the blob shadows drawn under entities: up to MaxShadows at once, each with a sprite of
/// the shadow atlas. State is static, so Init must run before shadows register, and Uninit
/// resets everything for a later Init.
/// </summary>
public static class CBlobShadowManager
{
	public const int MaxShadows = 256;

	static bool _Initialized = false;
	static UIAtlas Atlas;
	static List<CBlobShadow> Shadows = new List<CBlobShadow>();

	public static bool Initialized
	{
		get { return _Initialized; }
	}

	/// <summary>
	/// The shadows registered now.
	/// </summary>
	public static int ShadowCount
	{
		get { return Shadows.Count; }
	}

	public static void Init(UIAtlas atlas)
	{
		Debug.Assert(atlas != null, "Can't initialize CBlobShadowManager with a null atlas.");
		Atlas = atlas;
		Shadows.Clear();
		_Initialized = true;
	}

	public static void Uninit()
	{
		_Initialized = false;
		Atlas = null;
		Shadows.Clear();
	}

	/// <summary>
	/// The index of the sprite in the atlas, or -1 when the atlas has no such sprite.
	/// </summary>
	public static int GetSpriteIndex(string spriteName)
	{
		List<UISpriteData> sprites = Atlas.spriteList;
		for (int i = 0; i < sprites.Count; i++)
		{
			if (sprites[i].name == spriteName)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Registers the shadow; false when all MaxShadows are in use (or it is registered already).
	/// </summary>
	public static bool AllocateBlobShadow(CBlobShadow shadow)
	{
		if (Shadows.Count >= MaxShadows || Shadows.Contains(shadow))
		{
			return false;
		}
		Shadows.Add(shadow);
		return true;
	}

	public static void FreeBlobShadow(CBlobShadow shadow)
	{
		Shadows.Remove(shadow);
	}
}
