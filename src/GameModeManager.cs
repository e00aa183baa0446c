using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the current game mode and switches between modes. Modes are known by their id, the
/// DCModeType value; a mode's flag is 1 &lt;&lt; id, the bit it has in a mode flag mask (see
/// DCModeFlagsUtil and GameMode).
/// </summary>
public class GameModeManager
{
	public const int TOWN = 1 << (int)DCModeType.Town;
	public const int OUTPOST = 1 << (int)DCModeType.Outpost;

	private Dictionary<int, Func<CGameMode>> modeFactories = new Dictionary<int, Func<CGameMode>>();

	public GameModeManager()
	{
		modeFactories[(int)DCModeType.Town] = () => new DCTownMode();
		modeFactories[(int)DCModeType.Outpost] = () => new DCOutpostMode();
		modeFactories[(int)DCModeType.AttackerCombat] = () => new DCAttackMode((int)DCModeType.AttackerCombat);
		modeFactories[(int)DCModeType.Scout] = () => new DCScoutMode();
		modeFactories[(int)DCModeType.Replay] = () => new DCReplayMode();
		modeFactories[(int)DCModeType.Editor] = () => new DCEditorMode();
	}

	/// <summary>
	/// The mode the game is in; null before the first ChangeGameMode.
	/// </summary>
	public CGameMode CurrentGameMode { get; private set; }

	/// <summary>
	/// The current mode's flag, or 0 when there is no mode yet.
	/// </summary>
	public int CurrentModeFlags
	{
		get { return CurrentGameMode != null ? CurrentGameMode.ModeFlag : 0; }
	}

	/// <summary>
	/// True when the current mode is one of modes.
	/// </summary>
	public bool IsGameMode(GameMode modes)
	{
		return (CurrentModeFlags & (int)modes) != 0;
	}

	/// <summary>
	/// Leaves the current mode and enters the mode with the id (a DCModeType value), handing it
	/// modeData; the selection, made in the mode left, is cleared. An unknown id is an error and
	/// leaves the current mode as it is.
	/// </summary>
	public void ChangeGameMode(int modeId, Dictionary<string, object> modeData)
	{
		Func<CGameMode> factory;
		if (!modeFactories.TryGetValue(modeId, out factory))
		{
			Debug.LogError("GameModeManager: no game mode with id " + modeId);
			return;
		}

		if (CurrentGameMode != null)
		{
			DCGameManager.Instance.EntityInteractionController.Select(null);
			CurrentGameMode.Exit();
		}

		CurrentGameMode = factory();
		Debug.Log("GameModeManager: entering " + CurrentGameMode.GetType().Name);
		CurrentGameMode.Enter(modeData);
	}

	public void ChangeGameMode(DCModeType mode, Dictionary<string, object> modeData)
	{
		ChangeGameMode((int)mode, modeData);
	}
}
