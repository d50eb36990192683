using System;
using System.Collections.Generic;
using Framework.PubSub.V3.ReceivePublished;
using Framework.PubSub.V3.Service;

namespace Framework.PubSub.V3.Interfaces
{
    /// <summary>
    /// One-way client of the PubSub service: its calls return nothing, so a call that does not throw
    /// counts as sent. Created by RegisterPubSubService.Register.
    /// </summary>
    public class PubSubServiceClient
    {
        private readonly PubSubService service;

        internal PubSubServiceClient(PubSubService service)
        {
            this.service = service;
        }

        public static PubSubServiceClient Default { get; internal set; }

        public void Publish(SourceSystem system, string originatingService, string eventName, Guid guid,
            IEnumerable<KeyValuePair<string, string>> eventData)
        {
            service.Publish(system, originatingService, eventName, guid, eventData);
        }

        public void Subscribe(SourceSystem system, string eventName, Guid filterValue, Uri callbackAddress)
        {
            service.Subscribe(system, eventName, filterValue, callbackAddress);
        }

        public void Unsubscribe(SourceSystem system, string eventName, Guid filterValue, Uri callbackAddress)
        {
            service.Unsubscribe(system, eventName, filterValue, callbackAddress);
        }
    }
}
