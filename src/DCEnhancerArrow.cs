/*
 * An arrow that turns to face a given direction and switches its sprite between two inspector
 * colors to show on and off.
 */
using UnityEngine;

public class DCEnhancerArrow : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer arrowSprite;

	[SerializeField]
	private Color onColor;

	[SerializeField]
	private Color offColor;

	public void Point(Vector3 direction)
	{
		transform.rotation = Quaternion.LookRotation(direction.normalized);
	}

	public void On()
	{
		this.arrowSprite.color = onColor;
	}

	public void Off()
	{
		this.arrowSprite.color = offColor;
	}
}
