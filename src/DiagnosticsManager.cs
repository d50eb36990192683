/*
 * Records diagnostics for the publish client. FindOrAddPubSubMessageId reuses or appends a
 * "PubSubMsgId" pair in the event data, WriteMessageGuidEntry logs that id with the event name
 * through Logger, and ReportException writes a failure to the "PubSub" Windows event log and then
 * to Logger. Both writers catch their own exceptions, falling back from Logger to the event log
 * and from the event log to Trace, so a diagnostics failure never reaches their caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Framework.Extensions;
using Framework.Logging;
using Framework.PubSub.V3.Interfaces;

namespace Framework.PubSub.V3.Client
{
    public static class DiagnosticsManager
    {
        /// <summary>
        /// Returns true once Logger.Log accepts the MessagePublished entry with the event name and
        /// message id as artifacts. On any exception it writes the id and the error to the event
        /// log and returns false, so the id can still be traced when the monitor fails.
        /// </summary>
        public static bool WriteMessageGuidEntry(string originatingService, string eventName,
            string pubSubMessageGuid)
        {
            try
            {
                Logger.Log<MonitoringEventType, MonitoringArtifactType>(LogLevel.Informational,
                  MonitoringEventType.MessagePublished,
                  () => new[]
                           {
                               LoggingExtensions.ToArtifact(MonitoringArtifactType.EventName, eventName),
                               LoggingExtensions.ToArtifact(MonitoringArtifactType.PubSubMessageId, pubSubMessageGuid)
                           });

                return true;
            }
            catch (Exception ex)
            {
                // The fallback entries go to the event log; if this write throws too, Trace is the
                // last resort, so the caller still gets false.
                try
                {
                    using (var log = GetEventLog())
                    {
                        log.WriteEntry("PubSub client could not record PSMI: " + pubSubMessageGuid);
                        log.WriteEntry("Associated monitor error: " + ex);
                    }
                }
                catch (Exception logEx)
                {
                    Trace.TraceError("Could not write to PubSub event log: " + logEx);
                }
                return false;
            }
        }

        private static EventLog GetEventLog()
        {
            return new EventLog("PubSub") { Source = "PubSub" };
        }

        /// <summary>
        /// Makes two independent attempts in order: one detailed Error entry in the event log, then
        /// Logger.LogException. The second runs even if the first fails, for example when eventData
        /// is null and the foreach throws.
        /// </summary>
        public static void ReportException(Exception exception, string system, string eventName, Guid filterGuid, IEnumerable<KeyValuePair<string, string>> eventData, string operation
            , string other)
        {
            try
            {
                var kv = new StringBuilder();
                foreach (var data in eventData)
                {
                    kv.Append(data.Key.AppendItems(":",data.Value,"/"));
                }
                var message = "PubSub Exception on ".AppendItems(operation," ",system,".",eventName,";Guid=",filterGuid,";Other=",other,";KVP=",kv.ToString(),";",Environment.NewLine,Environment.NewLine,exception);
                using (var log = new EventLog("PubSub") { Source = "PubSub" })
                {
                    log.WriteEntry(message, EventLogEntryType.Error);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Could not write to PubSub event log: " + ex);
            }

            try
            {
                Logger.LogException(exception);
            }
            catch (Exception ex)
            {
                try
                {
                    using (var log = GetEventLog())
                    {
                        log.WriteEntry("PubSub failed as did writing to the Monitor [1]. Pub Sub Exception: " + exception);
                        log.WriteEntry("Associated monitor error: " + ex);
                    }
                }
                catch (Exception logEx)
                {
                    Trace.TraceError("Could not write to PubSub event log: " + logEx);
                }
            }
        }

        /// <summary>
        /// Scans the whole list without stopping, so with duplicate "PubSubMsgId" keys the last
        /// value wins. If the key is absent, a new Guid string is appended to the list passed in
        /// and returned.
        /// </summary>
        public static string FindOrAddPubSubMessageId(List<KeyValuePair<string, string>> newEventData)
        {
            var exists = false;
            var guid = string.Empty;
            
            for (var i = 0; i < newEventData.Count; i++)
            {
                var data = newEventData[i];
                if (data.Key == "PubSubMsgId")
                {
                    exists = true;
                    guid = data.Value;
                }
            }

            if (!exists)
            {
                guid = Guid.NewGuid().ToString();
                newEventData.Add(new KeyValuePair<string, string>("PubSubMsgId", guid));
            }

            return guid;
        } 
    }
}
