/*
 * Rotates Target by RotationAmount degrees every frame, a per-frame rather than per-second rate.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
	public Vector3 RotationAmount = new Vector3( 0.0f, 0.0f, 0.0f );
	
	public Transform Target;
	
	protected void Update()
	{
		Target.Rotate( RotationAmount );
	}
}
