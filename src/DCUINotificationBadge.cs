using UnityEngine;

/// <summary>
/// A count shown on a button (e.g. the outpost button's new building limits).
/// </summary>
public class DCUINotificationBadge : MonoBehaviour
{
	public UILabel countLabel;

	public int Count { get; private set; }

	/// <summary>
	/// Adds amount to the count, keeping it at least minimum; the badge shows while show is set
	/// and the count is above 0.
	/// </summary>
	public void IncrementCount(int amount, int minimum, bool show)
	{
		Count = Mathf.Max(Count + amount, minimum);
		countLabel.text = Count.ToString();
		gameObject.SetActive(show && Count > 0);
	}
}
