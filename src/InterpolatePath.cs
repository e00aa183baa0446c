using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A path through points, walked by the fraction of its length: 0 is the first point, 1 the last,
/// and equal steps of the fraction cover equal distances.
/// </summary>
public class InterpolatePath
{
	public struct LerpResult
	{
		public Vector3 position;
		public Quaternion lookRotation;
	}

	private List<Vector3> points;
	/// <summary>
	/// The distance along the path to each point.
	/// </summary>
	private float[] distances;

	public InterpolatePath(List<Vector3> points)
	{
		this.points = new List<Vector3>(points);
		distances = new float[this.points.Count];
		for (int i = 1; i < this.points.Count; i++)
		{
			distances[i] = distances[i - 1] + Vector3.Distance(this.points[i - 1], this.points[i]);
		}
	}

	public int Count
	{
		get { return points.Count; }
	}

	public Vector3 this[int index]
	{
		get { return points[index]; }
	}

	/// <summary>
	/// The point at the fraction t of the path, turned (with up as its up) towards the point
	/// lookAhead further along; near the end, where that point comes no further, it keeps the
	/// heading from the point lookAhead behind.
	/// </summary>
	public LerpResult LerpPosAndRot(float t, Vector3 up, float lookAhead)
	{
		LerpResult result = new LerpResult();
		result.position = PointAt(t);
		Vector3 heading = PointAt(t + lookAhead) - result.position;
		if (heading.sqrMagnitude < 1e-8f)
		{
			heading = result.position - PointAt(t - lookAhead);
		}
		result.lookRotation = heading.sqrMagnitude < 1e-8f ? Quaternion.identity : Quaternion.LookRotation(heading, up);
		return result;
	}

	/// <summary>
	/// The point at the fraction t (clamped to 0..1) of the path's length.
	/// </summary>
	private Vector3 PointAt(float t)
	{
		if (points.Count == 0)
		{
			return Vector3.zero;
		}
		float distance = Mathf.Clamp01(t) * distances[distances.Length - 1];
		for (int i = 1; i < points.Count; i++)
		{
			if (distance <= distances[i])
			{
				float segment = distances[i] - distances[i - 1];
				return segment > 0f ? Vector3.Lerp(points[i - 1], points[i], (distance - distances[i - 1]) / segment) : points[i];
			}
		}
		return points[points.Count - 1];
	}
}
