using UnityEngine;

/// <summary>
/// Forwards an animation event with one argument to whoever subscribed. Nothing happens when there
/// are no subscribers.
/// </summary>
public class AnimationEventProxy<T> : MonoBehaviour
{
	public delegate void Callback(T parm);
	public event Callback callback;

	public void Trigger(T val)
	{
		if (callback != null)
		{
			callback(val);
		}
	}
}

/// <summary>
/// Animation event proxy that takes an int
/// </summary>
public class AnimationEventProxyInt : AnimationEventProxy<int> {}
