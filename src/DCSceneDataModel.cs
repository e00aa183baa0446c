using System;
using FixedMath;
using UnityEngine;

/// <summary>
/// The size of a scene's building grid, in tiles.
/// </summary>
[Serializable]
public class DCSceneDataModelGrid
{
	public int width;
	public int length;
}

/// <summary>
/// An entity placed in a scene: blueprint name, level, position and rotation (euler degrees).
/// </summary>
[Serializable]
public class DCSceneDataModelEntity
{
	public string name;
	public int level = 1;
	public FixVector3 position;
	public Vector3 eulerAngles;

	public FixQuaternion rotation
	{
		get { return (FixQuaternion)Quaternion.Euler(eulerAngles); }
	}
}

/// <summary>
/// An enhancer of a battlefield: the entity and the radius it enhances within.
/// </summary>
[Serializable]
public class GroupedEnhancerModels
{
	public DCSceneDataModelEntity entityModel = new DCSceneDataModelEntity();
	public DCSceneDataModelEnhancer enhancerModel = new DCSceneDataModelEnhancer();
}

/// <summary>
/// The radius an enhancer reaches (kept as a float in the scene file).
/// </summary>
[Serializable]
public class DCSceneDataModelEnhancer
{
	[SerializeField]
	private float m_radius;

	public Fix64 radius
	{
		get { return (Fix64)m_radius; }
	}
}

/// <summary>
/// A box of the scene (centre and size on the ground) that may block building placement and
/// line of sight, and may carry a nest restriction or tar.
/// </summary>
[Serializable]
public class DCSceneDataModelBlocker
{
	public FixVector3 position;
	public FixVector3 size;
	public bool blockBuildingPlacement;
	public bool blockLineOfSight;

	/// <summary>
	/// Set when no defender nest may be built in the blocker.
	/// </summary>
	public DCSceneDataModelBlockerNest nest;

	/// <summary>
	/// Set when the blocker is a tar pit.
	/// </summary>
	public DCSceneDataModelBlockerTar tar;

	public FixBounds Bounds
	{
		get { return new FixBounds(position, size); }
	}

	public FixBounds LineOfSightBounds
	{
		get { return Bounds; }
	}

	/// <summary>
	/// Whether the point lies inside the blocker seen from above (height ignored).
	/// </summary>
	public bool ContainsOnGround(FixVector3 point)
	{
		FixBounds bounds = Bounds;
		return point.x >= bounds.min.x && point.x <= bounds.max.x && point.z >= bounds.min.z && point.z <= bounds.max.z;
	}

	public bool HasDecorator<T>() where T : DCSceneDataModelBlockerDecorator
	{
		return GetDecorator<T>() != null;
	}

	/// <summary>
	/// The blocker's decorator of type T, or null.
	/// </summary>
	public T GetDecorator<T>() where T : DCSceneDataModelBlockerDecorator
	{
		if (nest is T)
		{
			nest.Blocker = this;
			return (T)(DCSceneDataModelBlockerDecorator)nest;
		}
		if (tar is T)
		{
			tar.Blocker = this;
			return (T)(DCSceneDataModelBlockerDecorator)tar;
		}
		return null;
	}
}

/// <summary>
/// Extra behaviour of a scene blocker.
/// </summary>
[Serializable]
public abstract class DCSceneDataModelBlockerDecorator
{
	[NonSerialized]
	public DCSceneDataModelBlocker Blocker;
}

[Serializable]
public class DCSceneDataModelBlockerNest : DCSceneDataModelBlockerDecorator
{
}

/// <summary>
/// Tar: units inside move at speedMultiplier of their speed.
/// </summary>
[Serializable]
public class DCSceneDataModelBlockerTar : DCSceneDataModelBlockerDecorator
{
	public float speedMultiplier = 0.5f;
}
