using System;
using UnityEngine;

/// <summary>
/// The engine side of the game manager: the one object that owns and drives the game's managers.
/// The game's own manager, <see cref="DCGameManager"/>, derives from it.
/// </summary>
public abstract class CGameManager : Singleton<CGameManager>
{
	/// <summary>
	/// The game manager if one exists; never creates one.
	/// </summary>
	public static new CGameManager Instance
	{
		get { return ExistingInstance; }
	}
}
