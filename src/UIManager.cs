using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the screens from their prefabs (Resources "Prefabs/UI/Screens/&lt;screen id&gt;") and
/// keeps the stack of screens shown. Pushes are queued and carried out at the next
/// ManagedUpdate, one frame at a time, as screens open.
/// </summary>
public class UIManager
{
	public const string ScreenPrefabPath = "Prefabs/UI/Screens/";

	private class QueuedPush
	{
		public string Id;
		public string ScreenName;
		public CUIScreen.ScreenInfo Info;
	}

	private Dictionary<string, CUIScreen> screens = new Dictionary<string, CUIScreen>();
	private List<CUIScreen> stack = new List<CUIScreen>();
	private Queue<QueuedPush> queue = new Queue<QueuedPush>();

	/// <summary>
	/// The screen known by id, made from the prefab of that name the first time; null (with an
	/// error logged) when there is no such screen.
	/// </summary>
	public T GetScreen<T>(string id) where T : CUIScreen
	{
		return LoadScreen(id, id) as T;
	}

	public bool TryGetScreen<T>(string id, out T screen) where T : CUIScreen
	{
		screen = GetScreen<T>(id);
		return screen != null;
	}

	/// <summary>
	/// Queues the screen made from the prefab screenName to open on top of the stack, known by id.
	/// </summary>
	public void QueuePush(string id, string screenName, CUIScreen.ScreenInfo info)
	{
		queue.Enqueue(new QueuedPush { Id = id, ScreenName = screenName, Info = info });
	}

	public bool IsScreenQueueEmpty()
	{
		return queue.Count == 0;
	}

	/// <summary>
	/// The screen on top of the stack; null when none is open.
	/// </summary>
	public CUIScreen TopScreen()
	{
		return stack.Count > 0 ? stack[stack.Count - 1] : null;
	}

	/// <summary>
	/// Opens the next queued screen.
	/// </summary>
	public void ManagedUpdate()
	{
		if (queue.Count == 0)
		{
			return;
		}
		QueuedPush push = queue.Dequeue();
		CUIScreen screen = LoadScreen(push.Id, push.ScreenName);
		if (screen == null)
		{
			return;
		}
		screen.Info = push.Info;
		stack.Remove(screen);
		stack.Add(screen);
		screen.gameObject.SetActive(true);
		Debug.Log("UIManager: pushed " + push.Id);
	}

	private CUIScreen LoadScreen(string id, string screenName)
	{
		CUIScreen screen;
		if (screens.TryGetValue(id, out screen) && screen != null)
		{
			return screen;
		}
		GameObject prefab = Resources.Load<GameObject>(ScreenPrefabPath + screenName);
		screen = prefab != null ? prefab.GetComponent<CUIScreen>() : null;
		if (screen == null)
		{
			Debug.LogError("UIManager: no screen " + screenName);
			return null;
		}
		GameObject parent = CGlobals.UI_Root != null ? CGlobals.UI_Root : CGlobals.Persistent_Root;
		screen = UnityUtils.InstantiateAsChild(prefab, parent).GetComponent<CUIScreen>();
		screen.name = id;
		screen.Id = id;
		screens[id] = screen;
		return screen;
	}
}
