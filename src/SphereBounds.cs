using FixedMath;

/// <summary>
/// A sphere in simulation space: a centre and a radius.
/// </summary>
public struct SphereBounds
{
	public FixVector3 center;
	public Fix64 radius;

	public SphereBounds(FixVector3 center, Fix64 radius)
	{
		this.center = center;
		this.radius = radius;
	}

	/// <summary>
	/// The box that holds the sphere.
	/// </summary>
	public FixBounds AABB
	{
		get
		{
			Fix64 diameter = radius * (Fix64)2;
			return new FixBounds(center, new FixVector3(diameter, diameter, diameter));
		}
	}

	public bool Contains(FixVector3 point)
	{
		return (point - center).sqrMagnitude <= radius * radius;
	}

	public bool Intersects(SphereBounds other)
	{
		Fix64 reach = radius + other.radius;
		return (other.center - center).sqrMagnitude <= reach * reach;
	}

	public bool Intersects(FixBounds box)
	{
		return Contains(box.ClosestPoint(center));
	}

	public bool Intersects(FixOrientedBounds box)
	{
		return Contains(box.ClosestPoint(center));
	}

	public override string ToString()
	{
		return string.Format("(center {0}, radius {1})", center, radius);
	}
}
