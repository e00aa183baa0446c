using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A toast that drops in over a screen with a title and a line of text, then goes away by itself
/// after displayTime seconds; a tap on it may open something.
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
	/// <summary>
	/// Tapping the toast.
	/// </summary>
	public UIButton button;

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

	/// <summary>
	/// Shows title and body in their colours; a tap on the toast runs onTap. It shows after
	/// delay, for duration, then fades out over fadeTime.
	/// </summary>
	public void ShowGenericToast(string title, string body, Color32 titleColor, Color bodyColor, EventDelegate onTap, float delay, float duration, float fadeTime)
	{
		titleLabel.color = titleColor;
		bodyLabel.color = bodyColor;
		button.onClick.Clear();
		button.onClick.Add(onTap);
		displayTime = delay + duration + fadeTime;
		ShowBuildingUpgradeToast(title, body, -1);
	}

	/// <summary>
	/// Shows the title and one line for each kind of building whose limit changed ("tower +1"),
	/// with the count (hidden when negative); onFinished, when given, runs when the toast goes.
	/// </summary>
	public void ShowOutpostPointsSequence(string title, Dictionary<string, int> points, EventDelegate onFinished, int count)
	{
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, int> point in points)
		{
			if (point.Value != 0)
			{
				lines.Add(point.Key + " " + point.Value.ToString("+0;-0"));
			}
		}
		finished = onFinished;
		ShowBuildingUpgradeToast(title, string.Join("\n", lines.ToArray()), count);
	}

	private EventDelegate finished;

	private void OnDestroy()
	{
		if (finished != null)
		{
			finished.Execute();
		}
	}
}
