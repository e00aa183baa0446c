using System;

/// <summary>
/// The chat ("Chat"): a line for each message of the channel, old and new, and the input field
/// whose text the send button sends as the player.
/// </summary>
public class DCUIChatScreen : CUIScreen
{
	public const string itemPrefabName = "Chat_Item";

	public UITable lines;
	public UIInput input;

	public override void Setup()
	{
		Singleton<CChatManager>.Instance.Join();
		Singleton<CChatManager>.Instance.onChatEntryAdded += AddLine;
		foreach (CChatEntry entry in Singleton<CChatManager>.Instance.Entries)
		{
			AddLine(entry);
		}
	}

	private void AddLine(CChatEntry entry)
	{
		UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab(itemPrefabName), lines.gameObject).GetComponent<DCUIChatItem>().Populate(entry);
		lines.Reposition();
	}

	/// <summary>
	/// Sends the input's text and clears it (the send button calls this).
	/// </summary>
	public void Send()
	{
		Singleton<CChatManager>.Instance.SendChatMessage(input.value);
		input.value = "";
	}

	private void OnDestroy()
	{
		Singleton<CChatManager>.Instance.onChatEntryAdded -= AddLine;
	}
}
