using System;
using System.Collections.Generic;

/// <summary>
/// The player's log of pending events: notifications and queries waiting for their moment. Each
/// frame (ManagedUpdate) every record that may run now (its game mode, top screen and substate)
/// and says it should is run once; handled records are dropped, each told through
/// HandledNotification.
/// </summary>
public class PendingEventLogManager
{
	private List<CActionRecord> records = new List<CActionRecord>();

	/// <summary>
	/// Records added with the one-argument form; they join the log at the next frame.
	/// </summary>
	private List<CActionRecord> incoming = new List<CActionRecord>();

	/// <summary>
	/// Records whose action has started and that wait to be handled.
	/// </summary>
	private HashSet<CActionRecord> started = new HashSet<CActionRecord>();

	public void AddActionRecord(CActionRecord record)
	{
		incoming.Add(record);
	}

	/// <summary>
	/// With handleThisFrame the record joins the log at once, so a record added while the log
	/// runs (from an action or a server reply) is tried in the same frame.
	/// </summary>
	public void AddActionRecord(CActionRecord record, bool handleThisFrame)
	{
		if (handleThisFrame)
		{
			records.Add(record);
		}
		else
		{
			AddActionRecord(record);
		}
	}

	/// <summary>
	/// The records of type T in the log that are not handled yet, oldest first.
	/// </summary>
	public List<T> GetAllEventsOfType<T>() where T : CActionRecord
	{
		List<T> events = new List<T>();
		foreach (CActionRecord record in AllRecords())
		{
			T typed = record as T;
			if (typed != null && !typed.Handled)
			{
				events.Add(typed);
			}
		}
		return events;
	}

	/// <summary>
	/// Marks every record of type T handled; the next frame drops them.
	/// </summary>
	public void SetHandledEventsOfType<T>() where T : CActionRecord
	{
		foreach (CActionRecord record in AllRecords())
		{
			if (record is T)
			{
				record.Handled = true;
			}
		}
	}

	/// <summary>
	/// Runs the records that may run now, then drops the handled ones.
	/// </summary>
	public void ManagedUpdate()
	{
		records.AddRange(incoming);
		incoming.Clear();

		// Records added during the pass are appended, so the index loop reaches them too.
		for (int i = 0; i < records.Count; i++)
		{
			CViewNotification notification = records[i] as CViewNotification;
			if (notification == null || notification.Handled || started.Contains(notification) || !MayRunNow(notification))
			{
				continue;
			}
			if (notification.ShouldDoAction() && notification.DoAction())
			{
				started.Add(notification);
			}
		}

		List<CActionRecord> handled = records.FindAll(record => record.Handled);
		records.RemoveAll(record => record.Handled);
		foreach (CActionRecord record in handled)
		{
			started.Remove(record);
			CViewNotification notification = record as CViewNotification;
			if (notification != null)
			{
				notification.HandledNotification(notification);
			}
		}
	}

	private List<CActionRecord> AllRecords()
	{
		List<CActionRecord> all = new List<CActionRecord>(records);
		all.AddRange(incoming);
		return all;
	}

	/// <summary>
	/// The current game mode is one of the record's, its top screen (if it names any) is on top
	/// and its substate (if it names any) is the current one.
	/// </summary>
	private static bool MayRunNow(CViewNotification notification)
	{
		CGameManager gameManager = CGameManager.Instance;
		if ((notification.ActiveInGameModeFlags & gameManager.GameModeManager.CurrentModeFlags) == 0)
		{
			return false;
		}
		if (notification.OnlyRunDuringScreens.Count > 0)
		{
			CUIScreen topScreen = gameManager.UIManager.TopScreen();
			if (topScreen == null || !notification.OnlyRunDuringScreens.Contains(topScreen.Id))
			{
				return false;
			}
		}
		if (notification.OnlyRunDuringSubstate.Count > 0)
		{
			CGameModeSubstate substate = gameManager.GameModeManager.CurrentGameMode.CurrentSubstate;
			if (substate == null || !notification.OnlyRunDuringSubstate.Contains(substate.GetType()))
			{
				return false;
			}
		}
		return true;
	}
}
