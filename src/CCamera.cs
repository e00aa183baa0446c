using UnityEngine;

/// <summary>
/// A camera rig: this object carries the pose, and the Unity camera sits on a child (made in Awake
/// when there is none) so that shaking can offset it locally. Moving, rotating and zooming tell
/// the listeners, so other cameras can mirror this one.
/// </summary>
public class CCamera : MonoBehaviour
{
	public delegate void CameraMoveDelegate(Vector3 position);
	public delegate void CameraZoomDelegate(float zoom);
	public delegate void CameraRotateDelegate(Quaternion rotation);
	public delegate void CameraShakeDelegate(Vector3 shake);

	public event CameraMoveDelegate onCameraMove;
	public event CameraZoomDelegate onCameraZoom;
	public event CameraRotateDelegate onCameraRotate;
	public event CameraShakeDelegate onCameraShake;

	private Camera unityCamera;

	public Camera UnityCamera
	{
		get
		{
			if (unityCamera == null)
			{
				unityCamera = GetComponentInChildren<Camera>(true);
				if (unityCamera == null)
				{
					GameObject child = new GameObject("Unity Camera");
					child.transform.SetParent(transform, false);
					unityCamera = child.AddComponent<Camera>();
				}
			}
			return unityCamera;
		}
	}

	protected virtual void Awake()
	{
		Camera created = UnityCamera;
	}

	/// <summary>
	/// The ray through the middle of the view.
	/// </summary>
	public Ray CameraCenterRay
	{
		get { return ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f)); }
	}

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

	public Vector3 Position
	{
		get { return transform.position; }
		set
		{
			transform.position = value;
			if (onCameraMove != null)
			{
				onCameraMove(value);
			}
		}
	}

	public Quaternion Rotation
	{
		get { return transform.rotation; }
		set
		{
			transform.rotation = value;
			if (onCameraRotate != null)
			{
				onCameraRotate(value);
			}
		}
	}

	/// <summary>
	/// The orthographic size of an orthographic camera, else the field of view.
	/// </summary>
	public float Zoom
	{
		get { return UnityCamera.orthographic ? UnityCamera.orthographicSize : UnityCamera.fieldOfView; }
		set
		{
			if (UnityCamera.orthographic)
			{
				UnityCamera.orthographicSize = value;
			}
			else
			{
				UnityCamera.fieldOfView = value;
			}
			if (onCameraZoom != null)
			{
				onCameraZoom(value);
			}
		}
	}
}
