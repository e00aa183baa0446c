using System;
using System.Collections.Generic;

/// <summary>
/// The game's chat: the messages of its channel, and sending the player's own.
/// </summary>
public class CChatManager : Singleton<CChatManager>
{
	public const string Channel = "chat_global";

	public List<CChatEntry> Entries = new List<CChatEntry>();

	public event Action<CChatEntry> onChatEntryAdded;

	private bool subscribed;

	/// <summary>
	/// Listens to the channel (once).
	/// </summary>
	public void Join()
	{
		if (!subscribed)
		{
			subscribed = true;
			Singleton<PubNubManager>.Instance.Subscribe(Channel, message => Add(CChatEntry.FromDict((Dictionary<string, object>)message)));
		}
	}

	/// <summary>
	/// Sends the text as the player.
	/// </summary>
	public void SendChatMessage(string text)
	{
		DCPlayer player = DCGameManager.Instance.Player;
		CChatEntry entry = new CChatEntry { PlayerId = SessionManager.Instance.PlayerID, Name = player.Nickname, PlayerLevel = player.Level.ToString(), Message = text, UnixTimestamp = TFUtils.EpochTime(TFUtils.ServerTime) };
		Singleton<PubNubManager>.Instance.Publish(Channel, entry.ToDict());
	}

	private void Add(CChatEntry entry)
	{
		Entries.Add(entry);
		if (onChatEntryAdded != null)
		{
			onChatEntryAdded(entry);
		}
	}
}
