using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen of the UI (a HUD, a popup, an overlay), made by the UIManager from its prefab and
/// opened and closed by it through PushScreen and PopScreen.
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

	/// <summary>
	/// Called once, when the UIManager has made the screen.
	/// </summary>
	public virtual void Setup()
	{
	}

	/// <summary>
	/// Opens the screen with info (the UIManager has shown its object); calls back once it is
	/// open.
	/// </summary>
	public virtual void PushScreen(ScreenInfo info, System.Action<CUIScreen> pushCompleteCallback)
	{
		pushCompleteCallback(this);
	}

	/// <summary>
	/// Closes the screen; calls back once it is closed.
	/// </summary>
	public virtual void PopScreen(System.Action<CUIScreen> popCompleteCallback)
	{
		popCompleteCallback(this);
	}

	/// <summary>
	/// Closes the screen, with those above it (its close button calls this).
	/// </summary>
	public void Close()
	{
		DCGameManager.Instance.UIManager.QueuePopTo(Id, true);
	}
}
