/*
 * Turns a world-space widget to the world UI camera's orientation on Awake, on enable and every
 * frame.
 */
using UnityEngine;

public class DCUIWorldWidgetBillboard : MonoBehaviour 
{
	protected void Awake()
	{
		Billboard();
	}
	
	protected void OnEnable()
	{
		Billboard();
	}
	
	protected void Update()
	{
		Billboard();
	}
	
	protected void Billboard()
	{
		// Billboard relies on the camera rotation being set
		if (DCGameManager.Instance != null && DCGameManager.Instance.WorldUICamera != null)
		{
			// Aiming at a point one unit along the camera's forward axis copies the camera's
			// facing.
			Vector3 position = transform.position + DCGameManager.Instance.WorldUICamera.Rotation * Vector3.forward;
			Vector3 upvec = DCGameManager.Instance.WorldUICamera.Rotation * Vector3.up;

			transform.LookAt(position, upvec); 
		}
	}	
}
