using System;
using UnityEngine;

/// <summary>
/// MonoBehaviour singleton. The first instance to wake is the one <see cref="Instance"/> returns;
/// when none exists, one is found in the scene, or created on its own GameObject if T can be made.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T instance;

	/// <summary>
	/// The one and only. Null only when none exists and T is abstract.
	/// </summary>
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
			}
			if (instance == null && !typeof(T).IsAbstract)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				instance = go.AddComponent<T>();
			}
			return instance;
		}
	}

	/// <summary>
	/// The instance if one exists, without creating one.
	/// </summary>
	protected static T ExistingInstance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}

	protected virtual void Awake()
	{
		if (instance == null)
		{
			instance = this as T;
		}
	}

	/// <summary>
	/// Destroys the instance's GameObject; the next <see cref="Instance"/> starts afresh.
	/// </summary>
	public void UnloadSingleton()
	{
		if (instance == this)
		{
			instance = null;
		}
		Destroy(gameObject);
	}

	protected virtual void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
