/*
 * Draws a filled or wire gizmo sphere of the set color and radius at the object's position; a
 * non-positive radius draws nothing.
 */
using UnityEngine;

public class DCEditorGizmoSphere : MonoBehaviour
{
	public bool isFilled = false;
	public float radius = 0.1f;
	public Color color = Color.green;

	void OnDrawGizmos()
	{
		if (radius <= 0.0f)
		{
			return;
		}

		Gizmos.color = color; 

		if (isFilled)
		{
			Gizmos.DrawSphere(transform.position, radius);
		}
		else
		{ 
			Gizmos.DrawWireSphere(transform.position, radius);
		}
    }
}
