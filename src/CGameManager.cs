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

	/// <summary>
	/// The engine's modes. Battle is play: the game runs its own modes (DCModeType) within it.
	/// </summary>
	public enum eMode
	{
		Battle
	}

	/// <summary>
	/// The entities of the simulation.
	/// </summary>
	public CGameState GameState { get; protected set; }

	/// <summary>
	/// The player playing.
	/// </summary>
	public CPlayer Player { get; protected set; }

	/// <summary>
	/// The views of the entities.
	/// </summary>
	public CViewState ViewState { get; protected set; }

	/// <summary>
	/// The simulation clock.
	/// </summary>
	public CSimulation Simulation { get; protected set; }

	/// <summary>
	/// The current game mode and the switching between modes.
	/// </summary>
	public GameModeManager GameModeManager { get; protected set; }

	/// <summary>
	/// The camera the player looks at the world through.
	/// </summary>
	public CCamera ActiveCamera { get; protected set; }

	/// <summary>
	/// The entity and card blueprints, filled by the blueprint data managers as they load.
	/// </summary>
	public CBlueprintManager BlueprintManager { get; protected set; }

	/// <summary>
	/// The screens and the stack of screens shown.
	/// </summary>
	public UIManager UIManager { get; protected set; }

	/// <summary>
	/// The entities' upgrade data by level.
	/// </summary>
	public UpgradeManager UpgradeManager { get; protected set; }
}
