using System;
using System.Collections.Generic;

/// <summary>
/// A record that acts on the view (a toast, a popup, a server query) when the game allows it: in
/// one of its game modes (ActiveInGameModeFlags), while one of OnlyRunDuringScreens is the top
/// screen and while the current substate is one of OnlyRunDuringSubstate (an empty list allows
/// any). The PendingEventLogManager then asks ShouldDoAction and runs DoAction.
/// </summary>
public class CViewNotification : CActionRecord
{
	public CViewNotification(int recordID) : base(recordID)
	{
		OnlyRunDuringScreens = new List<string>();
		OnlyRunDuringSubstate = new List<Type>();
	}

	/// <summary>
	/// The game modes (mode flag mask) the record may run in.
	/// </summary>
	public int ActiveInGameModeFlags { get; set; }

	/// <summary>
	/// Screen ids; the record runs only while one of them is the top screen.
	/// </summary>
	public List<string> OnlyRunDuringScreens { get; private set; }

	/// <summary>
	/// Substate types; the record runs only while the current game mode is in one of them.
	/// </summary>
	public List<Type> OnlyRunDuringSubstate { get; private set; }

	public virtual bool ShouldDoAction()
	{
		return true;
	}

	/// <summary>
	/// Does the record's action. True when done: the log drops it. False tries again on a later
	/// frame unless the record has set Handled.
	/// </summary>
	public virtual bool DoAction()
	{
		Handled = true;
		return true;
	}

	/// <summary>
	/// Called once when the log drops the handled record (given as record).
	/// </summary>
	public virtual void HandledNotification(CViewNotification record)
	{
	}
}
