// Stand-in for the PubSub service behind the Nevisphere, MSMQ and repeater transports, a server that
// can't be had here: it keeps subscriptions in process and delivers a publish by writing it through Trace.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Framework.PubSub.V3.ReceivePublished;

namespace Framework.PubSub.V3.Service
{
    public class PubSubService
    {
        /// <summary>
        /// The one service that every client connects to.
        /// </summary>
        public static readonly PubSubService Instance = new PubSubService();

        private readonly HashSet<Tuple<SourceSystem, string, Guid, Uri>> subscriptions =
            new HashSet<Tuple<SourceSystem, string, Guid, Uri>>();

        /// <summary>
        /// Returns false when the subscription already stands.
        /// </summary>
        public bool Subscribe(SourceSystem system, string eventName, Guid filterValue, Uri callbackAddress)
        {
            return subscriptions.Add(Tuple.Create(system, eventName, filterValue, callbackAddress));
        }

        /// <summary>
        /// Returns false when there was no such subscription.
        /// </summary>
        public bool Unsubscribe(SourceSystem system, string eventName, Guid filterValue, Uri callbackAddress)
        {
            return subscriptions.Remove(Tuple.Create(system, eventName, filterValue, callbackAddress));
        }

        /// <summary>
        /// Delivers the message to every subscription whose system, event name and filter match, and
        /// returns whether any did.
        /// </summary>
        public bool Publish(SourceSystem system, string originatingService, string eventName, Guid guid,
            IEnumerable<KeyValuePair<string, string>> eventData)
        {
            var matches = subscriptions.Where(s => s.Item1 == system && s.Item2 == eventName && s.Item3 == guid).ToList();
            foreach (var subscription in matches)
            {
                Trace.WriteLine("Delivered to " + subscription.Item4 + ": " + system + " " + eventName + " " + guid + " " +
                    string.Join(" ", eventData.Select(data => data.Key + "=" + data.Value)));
            }
            return matches.Count > 0;
        }
    }
}
