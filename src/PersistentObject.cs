using System;
using UnityEngine;

/// <summary>
/// Keeps its GameObject, and so everything parented under it, across scene loads.
/// </summary>
public class PersistentObject : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
