using UnityEngine;

/// <summary>
/// The camera the player looks at the world through (DCGameManager.ActiveCamera).
/// </summary>
public class DCGameCamera : DCCamera
{
	/// <summary>
	/// Where the ray meets the ground (y = 0); the ray's origin when it never does.
	/// </summary>
	public Vector3 GetGroundPlaneIntersectionOfRay(Ray ray)
	{
		float enter;
		if (!new Plane(Vector3.up, Vector3.zero).Raycast(ray, out enter))
		{
			return ray.origin;
		}
		return ray.origin + ray.direction * enter;
	}
}
