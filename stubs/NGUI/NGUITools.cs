// Stand-in for NGUI's NGUITools (NGUI is absent here): child creation, activation and camera lookup helpers.
using UnityEngine;

public static class NGUITools
{
	/// <summary>A new empty child of <paramref name="parent"/>, on its layer.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	/// <summary>A copy of <paramref name="prefab"/> as a child of <paramref name="parent"/>: local pose reset, layer of the parent.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		Attach(parent, go);
		return go;
	}

	/// <summary>A new child holding a T, named after T.</summary>
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.SetParent(parent.transform, false);
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>The camera whose culling mask includes the layer; cameras with a UICamera first.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera uc in UICamera.list)
		{
			Camera c = uc != null ? uc.cachedCamera : null;
			if (c != null && (c.cullingMask & mask) != 0) return c;
		}
		foreach (Camera c in Object.FindObjectsOfType<Camera>())
			if (c != null && (c.cullingMask & mask) != 0) return c;
		return null;
	}

	/// <summary>Tells every UIRect on and under the object that its parent changed.</summary>
	public static void MarkParentAsChanged(GameObject go)
	{
		if (go == null) return;
		foreach (UIRect r in go.GetComponentsInChildren<UIRect>()) r.ParentHasChanged();
	}
}
