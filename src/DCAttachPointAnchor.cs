using UnityEngine;

/// <summary>
/// Holds an object over the entity it is attached to at its default local position and scale.
/// </summary>
public class DCAttachPointAnchor : MonoBehaviour
{
	public Vector3 defaultPosition = Vector3.zero;
	public Vector3 defaultScale = Vector3.one;

	private void Start()
	{
		transform.localPosition = defaultPosition;
		transform.localScale = defaultScale;
	}
}
