using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One game mode (town, outpost, attack, replay, editor): entered and left by the
/// GameModeManager; what the player is doing inside it is its current substate.
/// </summary>
public abstract class CGameMode
{
	protected CGameMode(int id)
	{
		Id = id;
	}

	/// <summary>
	/// The mode's DCModeType value.
	/// </summary>
	public int Id { get; private set; }

	/// <summary>
	/// The mode's bit in a mode flag mask.
	/// </summary>
	public int ModeFlag
	{
		get { return 1 << Id; }
	}

	public CGameModeSubstate CurrentSubstate { get; private set; }

	public virtual void Enter(Dictionary<string, object> modeData)
	{
	}

	public virtual void Exit()
	{
		ChangeSubstate(null);
	}

	/// <summary>
	/// Leaves the current substate and enters the new one (none when null).
	/// </summary>
	public void ChangeSubstate(CGameModeSubstate substate)
	{
		if (CurrentSubstate != null)
		{
			CurrentSubstate.Exit();
		}
		CurrentSubstate = substate;
		if (CurrentSubstate != null)
		{
			CurrentSubstate.Enter();
		}
	}
}

/// <summary>
/// A state inside a game mode. Screens and notifications tell it what happened through
/// OnTriggerEvent (e.g. "DAILY REWARDS OPENED", "GOT_ATTACKED").
/// </summary>
public class CGameModeSubstate
{
	public virtual void Enter()
	{
	}

	public virtual void Exit()
	{
	}

	/// <summary>
	/// The base state only logs the event; states that react to one override this.
	/// </summary>
	public virtual void OnTriggerEvent(string eventName)
	{
		Debug.Log(GetType().Name + ": event " + eventName);
	}
}
