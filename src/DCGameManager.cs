using System;
using UnityEngine;

/// <summary>
/// The game's start: the first scene holds the GameObject with this component. It loads the
/// roots and then drives the game each frame.
/// </summary>
public class DCGameManager : CGameManager
{
	/// <summary>
	/// The game manager if one exists (null before the first scene is loaded); the same object as
	/// <see cref="CGameManager.Instance"/> and Singleton&lt;CGameManager&gt;.Instance.
	/// </summary>
	public static new DCGameManager Instance
	{
		get { return CGameManager.Instance as DCGameManager; }
	}

	protected override void Awake()
	{
		base.Awake();
		CGlobals.Load();
		Debug.Log("DCGameManager: roots loaded");
	}
}
