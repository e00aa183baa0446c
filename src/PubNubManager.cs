using System;
using PubNubMessaging;

/// <summary>
/// The game's connection to the real-time messaging service: publishing on channels and
/// subscribing to them.
/// </summary>
public class PubNubManager : Singleton<PubNubManager>
{
	private Pubnub pubnub = new Pubnub();

	public void Subscribe(string channel, Action<object> onMessage)
	{
		pubnub.Subscribe(channel, onMessage);
	}

	public void Publish(string channel, object message)
	{
		pubnub.Publish(channel, message);
	}
}
