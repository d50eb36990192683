/*
 * Routes publish, subscribe and unsubscribe calls to one of three service clients, chosen by
 * RegisteredSettings.QueueTransport. Each method first rejects ProductType.None, then calls the
 * matching RegisterPubSubService.Register before using that client's Default instance. Publish
 * also gives the event data a message id and logs it before routing. Any exception goes to
 * DiagnosticsManager.ReportException and is then rethrown, so callers see the original failure
 * while it is also recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework.PubSub.V3.ReceivePublished;
using Framework.PubSub.V3.Interfaces;
using Framework.PubSub.V3.SyncInterfaces;
using Framework.Configuration;

namespace Framework.PubSub.V3.Client
{
    public static class PubSubClient
    {
        /// <summary>
        /// Returns true whenever the Nevisphere or Repeater client call returns without throwing.
        /// The SynchronousInMemoryQueue and Msmq routes return the sync client's own result.
        /// </summary>
        public static bool Publish(SourceSystem system, string originatingService, string eventName, Guid guid,
            IEnumerable<KeyValuePair<string, string>> eventData)
        {
            // The copy is made outside the try, so a null eventData throws ArgumentNullException
            // without being reported. The message id is added to this copy, which leaves the
            // caller's sequence unchanged.
            var storableData = eventData.ToList();

            try
            {
                // The id is added before the settings checks, so even a publish that fails on
                // configuration has an id in the KVP part of its exception report.
                var pubSubMessageId = DiagnosticsManager.FindOrAddPubSubMessageId(storableData);
                // The result is ignored: a monitor failure only falls back to the event log and
                // does not stop the publish.
                DiagnosticsManager.WriteMessageGuidEntry(originatingService, eventName, pubSubMessageId);

                if (RegisteredSettings.Product == ProductType.None)
                {
                    throw new NotSupportedException(
                        "Product is unknown. Set this value in RegisteredSettings.Product");
                }

                // Paired transports share a client; for example, MsmqAndNevisphere takes the same
                // route as Nevisphere.
                switch (RegisteredSettings.QueueTransport)
                {
                    case QueueTransportType.Nevisphere:
                    case QueueTransportType.MsmqAndNevisphere:
                        Interfaces.RegisterPubSubService.Register();
                        PubSubServiceClient.Default.Publish(system, originatingService, eventName, guid, storableData);
                        return true;
                    case QueueTransportType.SynchronousInMemoryQueue:
                    case QueueTransportType.Msmq:
                        SyncInterfaces.RegisterPubSubService.Register();
                        return SyncPubSubServiceClient.Default.Publish(system, originatingService, eventName, guid, storableData);
                    case QueueTransportType.Repeater:
                        Interfaces.RegisterPubSubService.Register();
                        RepeaterPubSubServiceClient.Default.Publish(system, originatingService, eventName, guid, storableData);
                        return true;
                    // Unknown is rejected explicitly; any other unmatched value leaves the switch
                    // and ends at return false.
                    case QueueTransportType.Unknown:
                        throw new NotSupportedException(
                            "QueueTransport is unknown. Set this value in RegisteredSettings.QueueTransport");
                }
            }
            catch (Exception ex)
            {
                DiagnosticsManager.ReportException(ex, system.ToString(), eventName, guid, storableData, "Publish", originatingService);
                // A bare throw keeps the original stack trace. Because ReportException swallows
                // its own errors, the original exception is the one that escapes.
                throw;
            }
        
            // Reached only when the transport matches no case of the switch.
            return false;
        }

        /// <summary>
        /// Uses the same checks and routing as Publish, without a message id. The Nevisphere and
        /// Repeater routes return true when the call does not throw.
        /// </summary>
        public static bool Subscribe(SourceSystem system, string eventName, Guid filterValue, Uri callbackAddress)
        {
            try
            {
                // This is checked before the transport, so when both are unset the reported error
                // names the product setting.
                if (RegisteredSettings.Product == ProductType.None)
                {
                    throw new NotSupportedException(
                        "Product is unknown. Set this value in RegisteredSettings.Product");
                }

                switch (RegisteredSettings.QueueTransport)
                {
                    case QueueTransportType.Nevisphere:
                    case QueueTransportType.MsmqAndNevisphere:
                        Interfaces.RegisterPubSubService.Register();
                        PubSubServiceClient.Default.Subscribe(system, eventName, filterValue, callbackAddress);
                        return true;
                    case QueueTransportType.SynchronousInMemoryQueue:
                    case QueueTransportType.Msmq:
                        SyncInterfaces.RegisterPubSubService.Register();
                        return SyncPubSubServiceClient.Default.Subscribe(system, eventName, filterValue, callbackAddress);
                    case QueueTransportType.Repeater:
                        Interfaces.RegisterPubSubService.Register();
                        RepeaterPubSubServiceClient.Default.Subscribe(system, eventName, filterValue, callbackAddress);
                        return true;
                    case QueueTransportType.Unknown:
                        throw new NotSupportedException(
                            "QueueTransport is unknown. Set this value in RegisteredSettings.QueueTransport");
                }
            }
            catch (Exception ex)
            {
                // Subscription failures report an empty key-value list. A null callbackAddress
                // is reported as an empty Other.
                DiagnosticsManager.ReportException(ex, system.ToString(), eventName, filterValue, new List<KeyValuePair<string, string>>(), "Subscribe", callbackAddress?.ToString());
                throw;
            }
            return false;
        }

        /// <summary>
        /// Mirrors Subscribe but calls Unsubscribe on the chosen client, with the same return
        /// rules.
        /// </summary>
        public static bool Unsubscribe(SourceSystem system, string eventName, Guid filterValue, Uri callbackAddress)
        {
            try
            {
                if (RegisteredSettings.Product == ProductType.None)
                {
                    throw new NotSupportedException(
                        "Product is unknown. Set this value in RegisteredSettings.Product");
                }

                switch (RegisteredSettings.QueueTransport)
                {
                    case QueueTransportType.Nevisphere:
                    case QueueTransportType.MsmqAndNevisphere:
                        Interfaces.RegisterPubSubService.Register();
                        PubSubServiceClient.Default.Unsubscribe(system, eventName, filterValue, callbackAddress);
                        return true;
                    case QueueTransportType.SynchronousInMemoryQueue:
                    case QueueTransportType.Msmq:
                        SyncInterfaces.RegisterPubSubService.Register();
                        return SyncPubSubServiceClient.Default.Unsubscribe(system, eventName, filterValue, callbackAddress);
                    case QueueTransportType.Repeater:
                        Interfaces.RegisterPubSubService.Register();
                        RepeaterPubSubServiceClient.Default.Unsubscribe(system, eventName, filterValue, callbackAddress);
                        return true;
                    case QueueTransportType.Unknown:
                        throw new NotSupportedException(
                            "QueueTransport is unknown. Set this value in RegisteredSettings.QueueTransport");
                }
            }
            catch (Exception ex)
            {
                // A null callbackAddress is reported in the same way as in Subscribe.
                DiagnosticsManager.ReportException(ex, system.ToString(), eventName, filterValue, new List<KeyValuePair<string, string>>(), "Unsubscribe", callbackAddress?.ToString());
                throw;
            }
            // As in Publish, this is reached only for a transport value with no case.
            return false;
        }
    }
}
