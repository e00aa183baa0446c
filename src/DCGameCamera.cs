using UnityEngine;

/// <summary>
/// The camera the player looks at the world through (DCGameManager.ActiveCamera).
/// </summary>
public class DCGameCamera : CCamera
{
	/// <summary>
	/// The ray through a point of the view (0..1 across it), from the camera's near side.
	/// </summary>
	public Ray ViewportPointToRay(Vector3 viewportPoint)
	{
		Vector3 near = UnityCamera.ViewportToWorldPoint(new Vector3(viewportPoint.x, viewportPoint.y, 0f));
		Ray ray = new Ray();
		ray.origin = near;
		ray.direction = UnityCamera.ViewportToWorldPoint(new Vector3(viewportPoint.x, viewportPoint.y, 1f)) - near;
		return ray;
	}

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
