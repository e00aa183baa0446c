// Stand-in for the PubNub real-time messaging service (absent here; no network): channels in the same process, a message published on one reaching every subscriber of it.
using System;
using System.Collections.Generic;

namespace PubNubMessaging
{
    public sealed class Pubnub
    {
        static readonly Dictionary<string, List<Action<object>>> channels = new Dictionary<string, List<Action<object>>>();

        /// <summary>Stand-in only: drops every subscription.</summary>
        public static void Reset() { channels.Clear(); }

        public void Subscribe(string channel, Action<object> onMessage)
        {
            List<Action<object>> subscribers;
            if (!channels.TryGetValue(channel, out subscribers)) channels[channel] = subscribers = new List<Action<object>>();
            subscribers.Add(onMessage);
        }

        public void Unsubscribe(string channel, Action<object> onMessage)
        {
            List<Action<object>> subscribers;
            if (channels.TryGetValue(channel, out subscribers)) subscribers.Remove(onMessage);
        }

        /// <summary>Hands the message to every subscriber of the channel.</summary>
        public void Publish(string channel, object message)
        {
            List<Action<object>> subscribers;
            if (channels.TryGetValue(channel, out subscribers))
                foreach (Action<object> subscriber in subscribers.ToArray()) subscriber(message);
        }
    }
}
