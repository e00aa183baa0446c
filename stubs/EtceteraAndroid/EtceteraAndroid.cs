// Stand-in for Prime31's Etcetera plug-in for Android (no device here): local notifications are kept in a list instead of being handed to the system.
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraAndroid
{
	/// <summary>Stand-in only: a notification the system would show.</summary>
	public struct Notification
	{
		public int secondsFromNow;
		public string message;
	}

	/// <summary>Stand-in only: the notifications scheduled and not cancelled, in order.</summary>
	public static readonly List<Notification> Scheduled = new List<Notification>();

	public static void scheduleNotification(int secondsFromNow, string message)
	{
		Scheduled.Add(new Notification { secondsFromNow = secondsFromNow, message = message });
		Debug.Log("EtceteraAndroid: notification in " + secondsFromNow + " s: " + message);
	}

	public static void cancelAllNotifications()
	{
		Scheduled.Clear();
		Debug.Log("EtceteraAndroid: notifications cancelled");
	}
}
