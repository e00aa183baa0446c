using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's global state: the settings read at start.
/// </summary>
public static class DCGlobals
{
	/// <summary>
	/// The settings file, under StreamingAssets.
	/// </summary>
	public const string SettingsPath = "Settings/Settings.json";

	/// <summary>
	/// Null until <see cref="Load"/> runs.
	/// </summary>
	public static DCSettings Settings { get; private set; }

	/// <summary>
	/// The interact strip shows the map editor's buttons (in the editor mode).
	/// </summary>
	public static bool ShowEditorModeInteractStrip
	{
		get { return DCGameManager.Instance != null && DCGameManager.Instance.InEditorMode; }
	}

	/// <summary>
	/// Reads the settings file.
	/// </summary>
	public static void Load()
	{
		Dictionary<string, object> dict = (Dictionary<string, object>)MiniJSON.Json.Deserialize(TFUtils.GetSteamingAssetsFileContent(SettingsPath));
		Settings = new DCSettings(dict);
	}

	public static void Unload()
	{
		Settings = null;
	}

	/// <summary>
	/// Swaps the Friendly and Enemy bits of the flags (a replay shows the player's base as the
	/// enemy's); the other bits stay.
	/// </summary>
	public static void InvertTeamFlag(ref int flags)
	{
		int friendly = (int)CGameEntity.EntityFlags.Friendly;
		int enemy = (int)CGameEntity.EntityFlags.Enemy;
		int team = flags & (friendly | enemy);
		flags &= ~(friendly | enemy);
		if ((team & friendly) != 0)
		{
			flags |= enemy;
		}
		if ((team & enemy) != 0)
		{
			flags |= friendly;
		}
	}

	/// <summary>
	/// Swaps the Friendly and Enemy bits of the entity's flags.
	/// </summary>
	/// <summary>
	/// The entity's team flag: Friendly (16), Enemy, or 0 for none.
	/// </summary>
	public static int GetTeamFlag(CGameEntity entity)
	{
		return (int)(entity.Flags & (CGameEntity.EntityFlags.Friendly | CGameEntity.EntityFlags.Enemy));
	}

	public static void InvertTeamFlag(CGameEntity entity)
	{
		int flags = (int)entity.Flags;
		InvertTeamFlag(ref flags);
		entity.Flags = (uint)flags;
	}
}
