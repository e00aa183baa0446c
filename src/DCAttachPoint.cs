/*
 * Marks named, typed attachment points on an entity's models and answers lookups for them. Each
 * DCAttachPoint component tags a Transform. The static Exists and TryGetAttach overloads fetch a
 * Cache per entity name. On the first request they build it by scanning the given GameObjects for
 * these components and recording each one as an AttachPointInfo relative to the root. Later calls
 * with the same entity name reuse that cache and ignore the root and objects they pass, so the
 * stored offsets come from the first instance looked up.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pose of an attach point relative to an entity root: position in root-local space, rotation
/// relative to the root's rotation, and the point's own local scale.
/// </summary>
public struct AttachPointInfo
{
	private Vector3 mLocalPoint;
	private Quaternion mLocalRotation;
	private Vector3 mLocalScale;

	public AttachPointInfo(Transform root, Transform t)
	{
		// The conversion uses the root's full matrix, so root scale also affects the stored point;
		// for example, a root scaled by 2 turns a point 1 unit away into a local offset of 0.5.
		mLocalPoint = root.worldToLocalMatrix.MultiplyPoint3x4(t.position);
		mLocalRotation = Quaternion.Inverse(root.rotation) * t.rotation;
		mLocalScale = t.localScale;
	}

	/// <summary>
	/// Neutral pose: at the origin, with no rotation and unit scale.
	/// </summary>
	public static AttachPointInfo zero
	{
		get
		{
			return new AttachPointInfo
			{
				localPoint = Vector3.zero,
				localRotation = Quaternion.identity,
				localScale = Vector3.one
			};
		}
	}

	public Vector3 localPoint
	{
		get
		{
			return mLocalPoint;
		}
		set
		{
			mLocalPoint = value;
		}
	}

	public Quaternion localRotation
	{
		get
		{
			return mLocalRotation;
		}
		set
		{
			mLocalRotation = value;
		}
	}

	public Vector3 localScale
	{
		get
		{
			return mLocalScale;
		}
		set
		{
			mLocalScale = value;
		}
	}
}

public class DCAttachPoint : MonoBehaviour
{
	/// <summary>
	/// Lookup tables for one entity, keyed by point name and by point type.
	/// </summary>
	private class Cache
	{
		private Dictionary<string, AttachPointInfo> mAttachPoints;
		private Dictionary<Type, AttachPointInfo> mAttachPointsByType;

		public Cache(string entityName, Transform root, GameObject[] searchGOs)
		{
			for (int i = 0; i < searchGOs.Length; i++)
			{
				// Null or destroyed entries are skipped.
				if (searchGOs[i])
				{
					Populate(root, searchGOs[i]);
				}
			}
		}

		private void Populate(Transform root, GameObject go)
		{
			// Inactive children are included, so disabled attach points are still recorded.
			DCAttachPoint[] attachPts = go.GetComponentsInChildren<DCAttachPoint>(true);

			if (mAttachPoints == null)
			{
				mAttachPoints = new Dictionary<string, AttachPointInfo>();
			}
			if (mAttachPointsByType == null)
			{
				mAttachPointsByType = new Dictionary<Type, AttachPointInfo>();
			}

			for (int i = 0; i < attachPts.Length; i++)
			{
				string name = attachPts[i].name;
				AttachPointInfo comp = new AttachPointInfo(root, attachPts[i].transform);
				// A name or type seen again overwrites the earlier entry, so the last component
				// found wins. Across searchGOs the later object wins, which for CViewEntity
				// lookups means ent.GameObject over ent.GameObjectExtension.
				if (mAttachPoints.ContainsKey(name))
				{
					mAttachPoints[name] = comp;
				}
				else
				{
					mAttachPoints.Add(name, comp);
				}

				// Points left at Type.None are recorded under None like any other type.
				if (mAttachPointsByType.ContainsKey(attachPts[i].type))
				{
					mAttachPointsByType[attachPts[i].type] = comp;
				}
				else
				{
					mAttachPointsByType.Add(attachPts[i].type, comp);
				}
			}
		}

		public bool Exists(string name)
		{
			return mAttachPoints.ContainsKey(name);
		}

		/// <summary>
		/// Indexer lookup that throws KeyNotFoundException when the name is absent, unlike
		/// TryGetData.
		/// </summary>
		public AttachPointInfo GetData(string name)
		{
			return mAttachPoints[name];
		}

		public bool TryGetData(string name, out AttachPointInfo dat)
		{
			return mAttachPoints.TryGetValue(name, out dat);
		}

		public bool Exists(Type type)
		{
			return mAttachPointsByType.ContainsKey(type);
		}

		public AttachPointInfo GetData(Type type)
		{
			return mAttachPointsByType[type];
		}

		public bool TryGetData(Type type, out AttachPointInfo dat)
		{
			return mAttachPointsByType.TryGetValue(type, out dat);
		}
	}

	public enum Type
	{
		None,
		Timer,
		HealthBar,
		InteractStrip,
		CameraFocus,
		UpgradeReady,
		Notification,
		Label
	}

	private static Dictionary<string, Cache> mCaches;

	public Type type;
	public Color color = new Color(0f, 1f, 0f, 0.7f);
	public float radius = 0.5f;

	private static Cache GetOrAddCache(string entityName, Transform root, GameObject[] searchGOs)
	{
		if (mCaches == null)
		{
			mCaches = new Dictionary<string, Cache>();
		}
		Cache cache;
		// The key is only the entity name, so every entity with the same name shares the first
		// cache built.
		if (!mCaches.TryGetValue(entityName, out cache))
		{
			cache = new Cache(entityName, root, searchGOs);
			mCaches.Add(entityName, cache);
		}
		return cache;
	}

	public static bool Exists(CViewEntity ent, string name)
	{
		// Searches the extension object first and the main object second; this order decides which
		// point wins when names repeat.
		return Exists(ent.GameEntity.EntityName, ent.RootGameObject.transform, new GameObject[] {
			ent.GameObjectExtension,
			ent.GameObject
		}, name);
	}

	public static bool Exists(string entityName, Transform root, GameObject[] searchGOs, string name)
	{
		Cache cache = GetOrAddCache(entityName, root, searchGOs);

		return cache.Exists(name);
	}

	public static bool TryGetAttach(CViewEntity ent, string name, out AttachPointInfo result)
	{
		return TryGetAttach(ent.GameEntity.EntityName, ent.RootGameObject.transform, new GameObject[] {
			ent.GameObjectExtension,
			ent.GameObject
		}, name, out result);
	}

	public static bool TryGetAttach(string entityName, Transform root, GameObject[] searchGOs, string name, out AttachPointInfo result)
	{
		Cache cache = GetOrAddCache(entityName, root, searchGOs);
		return cache.TryGetData(name, out result);
	}

	public static bool Exists(CViewEntity ent, Type type)
	{
		return Exists(ent.GameEntity.EntityName, ent.RootGameObject.transform, new GameObject[] {
			ent.GameObjectExtension,
			ent.GameObject
		}, type);
	}

	public static bool Exists(string entityName, Transform root, GameObject[] searchGOs, Type type)
	{
		Cache cache = GetOrAddCache(entityName, root, searchGOs);

		return cache.Exists(type);
	}

	public static bool TryGetAttach(CViewEntity ent, Type type, out AttachPointInfo result)
	{
		return TryGetAttach(ent.GameEntity.EntityName, ent.RootGameObject.transform, new GameObject[] {
			ent.GameObjectExtension,
			ent.GameObject
		}, type, out result);
	}

	public static bool TryGetAttach(string entityName, Transform root, GameObject[] searchGOs, Type type, out AttachPointInfo result)
	{
		Cache cache = GetOrAddCache(entityName, root, searchGOs);
		return cache.TryGetData(type, out result);
	}

	/// <summary>
	/// Draws the marker only in the editor view, and only when the radius is positive.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (radius > 0)
		{
			Gizmos.color = color;
			Gizmos.DrawSphere(transform.position, radius);
		}
	}
}
