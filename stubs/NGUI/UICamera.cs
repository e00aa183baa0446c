// Stand-in for NGUI's UICamera (NGUI is absent here): marks a camera that draws and receives UI events; keeps the list of them.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>Enabled UI cameras, in the order they were enabled.</summary>
	public static List<UICamera> list = new List<UICamera>();

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }
	protected virtual void OnDestroy() { list.Remove(this); }
}
