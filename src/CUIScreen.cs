using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen of the UI (a HUD, a popup, an overlay), made by the UIManager from its prefab.
/// </summary>
public class CUIScreen : MonoBehaviour
{
	/// <summary>
	/// What a screen is opened with: values by key.
	/// </summary>
	public class ScreenInfo
	{
		private Dictionary<string, object> values = new Dictionary<string, object>();

		public ScreenInfo()
		{
		}

		public void Add(string key, object value)
		{
			values[key] = value;
		}

		public T Get<T>(string key)
		{
			return (T)values[key];
		}
	}

	/// <summary>
	/// The id the UIManager knows the screen by.
	/// </summary>
	public string Id { get; set; }

	/// <summary>
	/// What the screen was last pushed with (null for none).
	/// </summary>
	public ScreenInfo Info { get; set; }
}
