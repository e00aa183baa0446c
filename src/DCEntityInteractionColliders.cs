/*
 * Holds an entity's interaction colliders; HasValue reports whether any are assigned.
 */
using UnityEngine;

public class DCEntityInteractionColliders : MonoBehaviour
{
	public Collider[] colliders;

	public bool HasValue
	{
		get
		{
			return colliders != null && colliders.Length > 0;
		}
	}
}
