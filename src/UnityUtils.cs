using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers over the engine's objects and math that the game shares.
/// </summary>
public static class UnityUtils
{
	/// <summary>
	/// True on the touch platforms, where input comes from touches instead of the mouse.
	/// </summary>
	public static bool IsAndroidOrIPhonePlatform()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	/// <summary>
	/// Instantiates the prefab under parent (at the root when parent is null), keeping the
	/// prefab's local position, rotation and scale relative to the parent.
	/// </summary>
	public static GameObject InstantiateAsChild(GameObject prefab, GameObject parent)
	{
		GameObject obj = UnityEngine.Object.Instantiate(prefab);
		if (parent != null)
		{
			obj.transform.SetParent(parent.transform, false);
		}
		return obj;
	}

	/// <summary>
	/// Instantiates the prefab under parent at the local position and rotation.
	/// </summary>
	public static GameObject InstantiateAsChild(GameObject prefab, GameObject parent, Vector3 localPosition, Quaternion localRotation)
	{
		GameObject obj = InstantiateAsChild(prefab, parent);
		obj.transform.localPosition = localPosition;
		obj.transform.localRotation = localRotation;
		return obj;
	}

	/// <summary>
	/// As above, giving the new object's component T.
	/// </summary>
	public static T InstantiateAsChild<T>(GameObject prefab, GameObject parent, Vector3 localPosition, Quaternion localRotation) where T : Component
	{
		return InstantiateAsChild(prefab, parent, localPosition, localRotation).GetComponent<T>();
	}

	/// <summary>
	/// Instantiates the prefab under parent, giving the new object's component T.
	/// </summary>
	public static T InstantiateAsChild<T>(GameObject prefab, GameObject parent) where T : Component
	{
		return InstantiateAsChild(prefab, parent).GetComponent<T>();
	}

	/// <summary>
	/// Instantiates the prefab as a child of this transform.
	/// </summary>
	public static GameObject InstantiateAsChild(this Transform parent, GameObject prefab)
	{
		return InstantiateAsChild(prefab, parent != null ? parent.gameObject : null);
	}

	/// <summary>
	/// Puts the object and everything under it on the layer.
	/// </summary>
	public static void ChangeLayer(this GameObject go, int layer)
	{
		go.layer = layer;
		for (int i = 0; i < go.transform.childCount; i++)
		{
			go.transform.GetChild(i).gameObject.ChangeLayer(layer);
		}
	}

	/// <summary>
	/// The bounds that hold every renderer under go; a zero-size box at its position when it has
	/// none.
	/// </summary>
	public static Bounds CalculateTotalRenderBounds(GameObject go)
	{
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		if (renderers.Length == 0)
		{
			return new Bounds(go.transform.position, Vector3.zero);
		}
		Bounds bounds = renderers[0].bounds;
		for (int i = 1; i < renderers.Length; i++)
		{
			bounds.Encapsulate(renderers[i].bounds);
		}
		return bounds;
	}

	/// <summary>
	/// The point at t (0..1) on the quadratic Bezier curve through points[0] and points[2] with
	/// points[1] as its control point.
	/// </summary>
	public static Vector3 QuadraticCurveLerp(Vector3[] points, float t)
	{
		float u = 1f - t;
		return (u * u) * points[0] + (2f * u * t) * points[1] + (t * t) * points[2];
	}

	/// <summary>
	/// A smoother copy of the path: each segment is cut into pieces no longer than
	/// maxSegmentLength, then, iterations times, every point but the two ends moves strength (0..1)
	/// of the way to the middle of its two neighbours.
	/// </summary>
	public static List<Vector3> PathSmoothSimple(List<Vector3> path, float maxSegmentLength, float strength, int iterations)
	{
		List<Vector3> smoothed = new List<Vector3>();
		if (path.Count == 0)
		{
			return smoothed;
		}
		smoothed.Add(path[0]);
		for (int i = 1; i < path.Count; i++)
		{
			int pieces = maxSegmentLength > 0f ? Mathf.Max(1, Mathf.CeilToInt(Vector3.Distance(path[i - 1], path[i]) / maxSegmentLength)) : 1;
			for (int j = 1; j <= pieces; j++)
			{
				smoothed.Add(Vector3.Lerp(path[i - 1], path[i], (float)j / pieces));
			}
		}
		for (int n = 0; n < iterations; n++)
		{
			Vector3[] before = smoothed.ToArray();
			for (int i = 1; i < before.Length - 1; i++)
			{
				smoothed[i] = Vector3.Lerp(before[i], (before[i - 1] + before[i + 1]) * 0.5f, strength);
			}
		}
		return smoothed;
	}

	public static Vector3 CalculateMidpoint(Vector3 a, Vector3 b)
	{
		return (a + b) * 0.5f;
	}

	/// <summary>
	/// Seconds needed to go in a straight line from start to end at speed (units per second).
	/// </summary>
	public static float CalculateTimeOverDistance(Vector3 start, Vector3 end, float speed)
	{
		return Vector3.Distance(start, end) / speed;
	}

	/// <summary>
	/// Shows the texture loaded from Resources at resourcePath; none when the path has no texture.
	/// </summary>
	public static void SetTexture(this UITexture texture, string resourcePath)
	{
		texture.mainTexture = Resources.Load<Texture>(resourcePath);
	}

	/// <summary>
	/// One "key: value" line per entry, for logs.
	/// </summary>
	public static string DictionaryToString(Dictionary<string, string> dict)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (KeyValuePair<string, string> pair in dict)
		{
			sb.Append(pair.Key).Append(": ").Append(pair.Value).Append('\n');
		}
		return sb.ToString();
	}

	/// <summary>
	/// One "key: type" line per entry under a heading, for logs.
	/// </summary>
	public static string DictionaryToString(Dictionary<string, Type> dict, string name)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append(name).Append(" (").Append(dict.Count).Append(")\n");
		foreach (KeyValuePair<string, Type> pair in dict)
		{
			sb.Append(pair.Key).Append(": ").Append(pair.Value != null ? pair.Value.Name : "null").Append('\n');
		}
		return sb.ToString();
	}

	/// <summary>
	/// A primitive of the colour, named, under the parent at its origin, for seeing state in the
	/// scene.
	/// </summary>
	public static GameObject CreateDebugPrimitive(PrimitiveType type, string name, Color color, Transform parent)
	{
		GameObject go = GameObject.CreatePrimitive(type);
		go.name = name;
		go.transform.SetParent(parent, false);
		go.GetComponent<Renderer>().material.color = color;
		return go;
	}

	/// <summary>
	/// Where value lies between min and max, from 0 to 1 (clamped).
	/// </summary>
	public static float GetNormalizedValue(float value, float min, float max)
	{
		if (max == min)
		{
			return value >= max ? 1f : 0f;
		}
		return Mathf.Clamp01((value - min) / (max - min));
	}

	/// <summary>
	/// Where a 0..1 value lies between min and max (the inverse of GetNormalizedValue).
	/// </summary>
	public static float GetUnnormalizedValue(float value, float min, float max)
	{
		return min + value * (max - min);
	}

	/// <summary>
	/// The first object named name under root (not root itself), depth first; inactive objects
	/// and their children are searched only with includeInactive. Null when there is none.
	/// </summary>
	public static GameObject FindChildRecursive(GameObject root, string name, bool includeInactive)
	{
		if (root == null)
		{
			return null;
		}
		foreach (Transform child in root.transform)
		{
			if (!includeInactive && !child.gameObject.activeSelf)
			{
				continue;
			}
			if (child.name == name)
			{
				return child.gameObject;
			}
			GameObject found = FindChildRecursive(child.gameObject, name, includeInactive);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The component T of the first object named name under root; null when there is none.
	/// </summary>
	public static T FindChildRecursive<T>(GameObject root, string name, bool includeInactive) where T : Component
	{
		GameObject found = FindChildRecursive(root, name, includeInactive);
		return found != null ? found.GetComponent<T>() : null;
	}

	/// <summary>
	/// A smooth bump over [0, length]: 0 at both ends and 1 in the middle.
	/// </summary>
	public static AnimationCurve CreateAnimationBellCurve(float length)
	{
		return new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(length * 0.5f, 1f, 0f, 0f), new Keyframe(length, 0f, 0f, 0f));
	}
}
