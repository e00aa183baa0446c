using System;
using UnityEngine;

/// <summary>
/// Build settings of the app.
/// </summary>
public static class SQSettings
{
	/// <summary>
	/// The app's bundle identifier; store product ids are made from it.
	/// </summary>
	public static string BundleIdentifier
	{
		get { return Application.identifier; }
	}
}
