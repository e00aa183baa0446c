using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the screens from their prefabs (Resources "Prefabs/UI/Screens/&lt;screen id&gt;") and
/// keeps the stack of screens shown. Pushes and pops are queued and carried out at the next
/// ManagedUpdate, one a frame, through the screens' PushScreen and PopScreen.
/// </summary>
public class UIManager
{
	public const string ScreenPrefabPath = "Prefabs/UI/Screens/";

	private class QueuedPush
	{
		public string Id;
		public string ScreenName;
		public CUIScreen.ScreenInfo Info;
		/// <summary>
		/// A pop down to the screen Id (itself too when Inclusive) instead of a push.
		/// </summary>
		public bool IsPop;
		public bool Inclusive;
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

	/// <summary>
	/// The screen known by id while it is open (in the stack).
	/// </summary>
	public bool TryGetScreen<T>(string id, out T screen) where T : CUIScreen
	{
		screen = stack.Find(open => open.Id == id) as T;
		return screen != null;
	}

	/// <summary>
	/// Queues the screen made from the prefab screenName to open on top of the stack, known by id.
	/// </summary>
	public void QueuePush(string id, string screenName, CUIScreen.ScreenInfo info)
	{
		queue.Enqueue(new QueuedPush { Id = id, ScreenName = screenName, Info = info });
	}

	/// <summary>
	/// Queues closing the screens above the one known by id, and that one too when inclusive.
	/// </summary>
	public void QueuePopTo(string id, bool inclusive)
	{
		queue.Enqueue(new QueuedPush { Id = id, IsPop = true, Inclusive = inclusive });
	}

	/// <summary>
	/// Queues closing the screen on top (the one on top when the pop is carried out).
	/// </summary>
	public void QueuePop()
	{
		queue.Enqueue(new QueuedPush { IsPop = true, Inclusive = true });
	}

	/// <summary>
	/// Draws the screen over the other screens (onTop) by making it the last of its parent's
	/// children, or under them.
	/// </summary>
	public void EnforceScreenRenderDepth(CUIScreen screen, bool onTop)
	{
		screen.transform.SetSiblingIndex(onTop ? screen.transform.parent.childCount - 1 : 0);
	}

	/// <summary>
	/// The screen known by id is open, on top or under others.
	/// </summary>
	public bool ScreenInStack(string id)
	{
		return stack.Exists(screen => screen.Id == id);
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
	/// Opens or closes as the next queued push or pop says.
	/// </summary>
	public void ManagedUpdate()
	{
		if (queue.Count == 0)
		{
			return;
		}
		QueuedPush push = queue.Dequeue();
		if (push.IsPop)
		{
			int index = push.Id == null ? stack.Count - 1 : stack.FindLastIndex(open => open.Id == push.Id);
			for (int i = stack.Count - 1; index >= 0 && i >= index + (push.Inclusive ? 0 : 1); i--)
			{
				stack[i].PopScreen(closed =>
				{
					stack.Remove(closed);
					closed.gameObject.SetActive(false);
					Debug.Log("UIManager: popped " + closed.Id);
				});
			}
			return;
		}
		CUIScreen screen = LoadScreen(push.Id, push.ScreenName);
		if (screen == null)
		{
			return;
		}
		screen.Info = push.Info;
		stack.Remove(screen);
		stack.Add(screen);
		screen.gameObject.SetActive(true);
		screen.PushScreen(push.Info, opened => Debug.Log("UIManager: pushed " + opened.Id));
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
		screen.Setup();
		return screen;
	}
}
