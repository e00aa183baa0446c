using UnityEngine;

/// <summary>
/// Lets an object stand under another parent for a while (a train car in a cutscene's transition
/// pane) and go back: SwapTo places it at the target, Revert returns it to the parent and the
/// local pose it had before the first swap.
/// </summary>
public class DCSwapParent : MonoBehaviour
{
	private bool swapped;
	private Transform originalParent;
	private Vector3 originalLocalPosition;
	private Quaternion originalLocalRotation;

	public void SwapTo(Transform target)
	{
		if (!swapped)
		{
			swapped = true;
			originalParent = transform.parent;
			originalLocalPosition = transform.localPosition;
			originalLocalRotation = transform.localRotation;
		}
		transform.SetParent(target, false);
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}

	public void Revert()
	{
		if (!swapped)
		{
			return;
		}
		swapped = false;
		transform.SetParent(originalParent, false);
		transform.localPosition = originalLocalPosition;
		transform.localRotation = originalLocalRotation;
	}
}
