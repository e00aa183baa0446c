using System;

/// <summary>
/// The chat ("Chat"): a line for each message of the channel, old and new.
/// </summary>
public class DCUIChatScreen : CUIScreen
{
	public const string itemPrefabName = "Chat_Item";

	public UITable lines;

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

	private void OnDestroy()
	{
		Singleton<CChatManager>.Instance.onChatEntryAdded -= AddLine;
	}
}
