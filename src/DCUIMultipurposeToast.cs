using UnityEngine;

/// <summary>
/// A toast that drops in over a screen with a title and a line of text, then goes away by itself
/// after displayTime seconds.
/// </summary>
public class DCUIMultipurposeToast : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel bodyLabel;
	/// <summary>
	/// Shows the count given to the toast; hidden for a negative count.
	/// </summary>
	public UILabel countLabel;
	public float displayTime = 3f;

	public void ShowBuildingUpgradeToast(string title, string body, int count)
	{
		titleLabel.text = title;
		bodyLabel.text = body;
		countLabel.gameObject.SetActive(count >= 0);
		countLabel.text = count.ToString();
		gameObject.SetActive(true);
		Debug.Log("DCUIMultipurposeToast: " + title + " " + body);
		Destroy(gameObject, displayTime);
	}
}
