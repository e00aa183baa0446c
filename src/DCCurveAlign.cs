/*
 * Lays out this object's children along a curve with three control points in local space, in edit
 * mode as well as play mode. Reposition splits the curve's parameter range into one equal slice
 * per child. It places each child at its slice's midpoint and turns the child's up axis toward the
 * curve's normal there. Height and Width grow with the child count. OnValidate reruns the layout
 * on every inspector change, and OnDrawGizmos draws the last computed curve.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class DCCurveAlign : MonoBehaviour
{
	/// <summary>
	/// When set, inactive children are left out of both the layout and the child count.
	/// </summary>
	public bool hideInactive;
	public float moveStrength = 1f;
	public float rotateSpeed = 1f;

	[Header("Curve")]
	public float baseHeight;
	public float baseWidth;

	[Header("Dynamic Resizing")]
	public float heightIncrease;
	public float widthIncrease;

	[Header("Tweening")]
	public bool tween;

	// Calculated at time of reposition.
	protected Vector3[] points;

	public float Height
	{
		get
		{
			return baseHeight + (heightIncrease * GetChildren().Count);
		}
	}

	public float Width
	{
		get
		{
			return baseWidth + (widthIncrease * GetChildren().Count);
		}
	}

	[ContextMenu("Execute")]
	public void Reposition()
	{
		List<Transform> children = GetChildren();

		points = GetCurvePoints();

		// Slices are equal in parameter, not in distance. With 4 children, unit is 0.25, so child
		// 1 spans 0.25 to 0.5 and sits at 0.375.
		float unit = 1f/ (float)children.Count;
		for (int i = 0; i < children.Count; i++)
		{
			float unitA = unit * (float) i;
			float unitB = unit * (float) (i + 1);
			float unitMidpoint = (unitA + unitB) / 2f;

			Vector3 pointA = UnityUtils.QuadraticCurveLerp(points, unitA);
			Vector3 pointB = UnityUtils.QuadraticCurveLerp(points, unitB);
			Vector3 pointMidpoint = UnityUtils.QuadraticCurveLerp(points, unitMidpoint);

			Vector3 tangent = pointA - pointB;
			// Crossing the chord with forward gives a vector perpendicular to it in the XY plane,
			// which becomes the child's up axis below.
			Vector3 normal = Vector3.Cross(tangent, Vector3.forward);

			Transform child = children[i];
			if (Application.isPlaying && tween)
			{
				// In play mode with tween set, SpringPosition eases the position while the
				// rotation still snaps at once.
				SpringPosition.Begin(child.gameObject, pointMidpoint, moveStrength);
				child.localRotation = Quaternion.LookRotation(child.forward, normal);
			}
			else
			{
				child.localPosition = pointMidpoint;
				child.localRotation = Quaternion.LookRotation(child.forward, normal);
			}
		}
	}

	public List<Transform> GetChildren()
	{
		List<Transform> children = new List<Transform>(transform.childCount);
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf)
			{
				children.Add(t);
			}
		}
		return children;
	}

	protected Vector3[] GetCurvePoints()
	{
		Vector3[] points = new Vector3[3];
		float halfWidth = Width / 2f;
		// The end points sit at plus and minus a quarter of Width on X; for example, a Width of 8
		// gives x = -2 and x = 2.
		points[0] = new Vector3((-halfWidth) / 2, 0f, 0f);
		points[2] = new Vector3(halfWidth / 2, 0f, 0f);
		Vector3 tangent = points[0] - points[2];
		Vector3 perpendicular = UnityUtils.CalculateMidpoint(points[0], points[2]);
		Vector3 normal = Vector3.Cross(tangent, Vector3.forward);

		// The chord points along -X, so the normal is +Y and the middle control point lies Height
		// above the origin.
		points[1] = perpendicular + (normal.normalized * Height);

		return points;
	}

	private void OnValidate()
	{
		Reposition();
	}

	protected void OnDrawGizmos()
	{
		if (points == null)
		{
			return;
		}
		float size = 10f;
		// 21 line segments approximate the curve, and every other segment also gets a yellow
		// normal line.
		int iterations = 21;


		// Draws in this object's local space, matching the local positions set by Reposition.
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(UnityUtils.QuadraticCurveLerp(points, 0), size);
		Gizmos.DrawWireSphere(UnityUtils.QuadraticCurveLerp(points, 0.5f), size);
		Gizmos.DrawWireSphere(UnityUtils.QuadraticCurveLerp(points, 1f), size);

		float iterationSize = 1f / iterations;
		for (int i = 0; i < iterations; i++)
		{
			float start = iterationSize * i;
			Vector3 pointA = UnityUtils.QuadraticCurveLerp(points, start);
			float end = iterationSize * (i + 1);
			Vector3 pointB = UnityUtils.QuadraticCurveLerp(points, end);

			Gizmos.color = Color.green;
			Gizmos.DrawLine(pointA, pointB);

			// Normal for tangent.
			if (i % 2 == 0)
			{
				Vector3 tangent = pointA - pointB;
				Vector3 normal = Vector3.Cross(tangent, Vector3.forward);
				Vector3 middle = UnityUtils.QuadraticCurveLerp(points, (start + end) / 2f);

				Gizmos.color = Color.yellow;
				Gizmos.DrawLine(middle, middle + normal);
			}
		}
	}
}
