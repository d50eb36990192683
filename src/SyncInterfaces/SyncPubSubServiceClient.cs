/*
 * Passes each publish, subscribe and unsubscribe call unchanged to the PubSub service it was built
 * with, and returns the service's bool answer. The caller therefore learns whether a publish
 * matched, or whether a subscription was added or removed.
 */
using System;
using System.Collections.Generic;
using Framework.PubSub.V3.ReceivePublished;
using Framework.PubSub.V3.Service;

namespace Framework.PubSub.V3.SyncInterfaces
{
    /// <summary>
    /// Client of the PubSub service that waits for its answer and passes it back.
    /// Created by RegisterPubSubService.Register.
    /// </summary>
    public class SyncPubSubServiceClient
    {
        /// <summary>
        /// Set once in the constructor; every call goes to this instance.
        /// </summary>
        private readonly PubSubService service;

        internal SyncPubSubServiceClient(PubSubService service)
        {
            this.service = service;
        }

        /// <summary>
        /// Null until Register runs; only this assembly can set it.
        /// </summary>
        public static SyncPubSubServiceClient Default { get; internal set; }

        public bool Publish(SourceSystem system, string originatingService, string eventName, Guid guid,
            IEnumerable<KeyValuePair<string, string>> eventData)
        {
            // True when at least one subscription matches system, event name and Guid.
            return service.Publish(system, originatingService, eventName, guid, eventData);
        }

        public bool Subscribe(SourceSystem system, string eventName, Guid filterValue, Uri callbackAddress)
        {
            // False when these four values are already subscribed.
            return service.Subscribe(system, eventName, filterValue, callbackAddress);
        }

        public bool Unsubscribe(SourceSystem system, string eventName, Guid filterValue, Uri callbackAddress)
        {
            // False when no subscription has these four values.
            return service.Unsubscribe(system, eventName, filterValue, callbackAddress);
        }
    }
}
