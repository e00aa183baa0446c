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
}
