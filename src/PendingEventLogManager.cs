using System;
using System.Collections.Generic;

/// <summary>
/// The player's log of pending events: notifications and queries waiting for their moment, run
/// one at a time. Each frame (ManagedUpdate) the handled records are dropped, then the first
/// record that may run now (its game mode, top screen and substate) and says it should is run; it
/// is dropped once its DoAction returns true or it sets Handled. A dropped record is told through
/// HandledNotification and onActionRecordHandled.
/// </summary>
public class PendingEventLogManager : CIActionRecordManager
{
	private List<CActionRecord> records = new List<CActionRecord>();

	/// <summary>
	/// Records added with the one-argument form; they join the log at the next frame.
	/// </summary>
	private List<CActionRecord> incoming = new List<CActionRecord>();

	public event CActionRecord.RecordDelegate onActionRecordHandled;

	public void AddActionRecord(CActionRecord record)
	{
		incoming.Add(record);
	}

	/// <summary>
	/// With handleThisFrame the record joins the log at once, so a record added while the log
	/// runs (from an action or a server reply) may be run in the same frame.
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

	public void RemoveActionRecord(CActionRecord record)
	{
		records.Remove(record);
		incoming.Remove(record);
	}

	public void SetActionRecords(List<CActionRecord> record)
	{
		ClearActionRecords();
		records.AddRange(record);
	}

	public void ClearActionRecords()
	{
		records.Clear();
		incoming.Clear();
	}

	public List<CActionRecord> CopyOfActionRecords()
	{
		return AllRecords();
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
	/// Drops the handled records, then runs the first record that may and should run now, unless
	/// the wait indicator covers the screens while an action waits for the server.
	/// </summary>
	public void ManagedUpdate(FixedMath.Fix64 simTime)
	{
		records.AddRange(incoming);
		incoming.Clear();
		foreach (CActionRecord record in records.FindAll(r => r.Handled))
		{
			Drop(record);
		}
		if (DCWaitIndicator.IsShowing)
		{
			return;
		}

		CViewNotification next = (CViewNotification)records.Find(r => r is CViewNotification && MayRunNow((CViewNotification)r) && ((CViewNotification)r).ShouldDoAction());
		if (next != null && (next.DoAction() || next.Handled))
		{
			Drop(next);
		}
	}

	private void Drop(CActionRecord record)
	{
		if (!records.Remove(record))
		{
			return;
		}
		CViewNotification notification = record as CViewNotification;
		if (notification != null)
		{
			notification.HandledNotification(notification);
		}
		if (onActionRecordHandled != null)
		{
			onActionRecordHandled(record);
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
