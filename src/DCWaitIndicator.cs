using UnityEngine;

/// <summary>
/// The overlay shown while the game waits for the server ("WaitIndicator"), with an optional
/// message.
/// </summary>
public class DCWaitIndicator : CUIScreen
{
	public UILabel messageLabel;

	public void Show(string message)
	{
		messageLabel.text = message;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the game's wait indicator, without a message.
	/// </summary>
	public static void ShowIndicator()
	{
		DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Show(string.Empty);
	}

	public static void HideIndicator()
	{
		DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Hide();
	}

	/// <summary>
	/// The game's wait indicator shows.
	/// </summary>
	public static bool IsShowing
	{
		get { return DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").gameObject.activeSelf; }
	}
}
