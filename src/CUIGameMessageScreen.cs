using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Short messages to the player ("GameMessage"), shown over the other screens; each goes after
/// messageTime seconds.
/// </summary>
public class CUIGameMessageScreen : CUIScreen
{
	public UILabel messageLabel;
	public float messageTime = 3f;

	private List<string> messages = new List<string>();

	public void AddMessage(string message)
	{
		messages.Add(message);
		Show();
		Debug.Log("CUIGameMessageScreen: " + message);
		StartCoroutine(RemoveLater(message));
	}

	private System.Collections.IEnumerator RemoveLater(string message)
	{
		yield return new WaitForSeconds(messageTime);
		messages.Remove(message);
		Show();
	}

	private void Show()
	{
		messageLabel.text = string.Join("\n", messages.ToArray());
		gameObject.SetActive(messages.Count > 0);
	}
}
