/*
 * Checks how DiagnosticsManager records a message id, reports exceptions and tags message data.
 * Each test reads what was written through Trace into TraceOutput and what landed in the PubSub
 * event log. BreakMonitor adds a listener that throws, which lets the tests see the event-log
 * fallback used when a Trace write fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Xunit;

namespace Framework.PubSub.V3.Client.Tests
{
    public class DiagnosticsManagerTests : TestSinks
    {
        [Fact]
        public void WriteMessageGuidEntry_LogsEventIdAndArtifacts()
        {
            // True means the monitor entry was written.
            Assert.True(DiagnosticsManager.WriteMessageGuidEntry("Shop", "OrderPlaced", "id-1"));

            // The Logger format gives the level, the event's numeric id and then its name,
            // followed by each artifact as name=value.
            Assert.Contains("Informational 12444 MessagePublished EventName=OrderPlaced PubSubMessageId=id-1", TraceOutput.ToString());
            // A successful monitor write leaves the event log untouched.
            Assert.Empty(EventLogEntries());
        }

        [Fact]
        public void WriteMessageGuidEntry_MonitorFails_FallsBackToEventLog()
        {
            // From here on, every Trace write, and so every Logger call, throws "monitor down".
            BreakMonitor();

            // On monitor failure the method returns false instead of throwing.
            Assert.False(DiagnosticsManager.WriteMessageGuidEntry("Shop", "OrderPlaced", "id-1"));

            var messages = EventLogEntries().Select(entry => entry.Message).ToArray();
            // The first entry names the message id and the second holds the monitor's exception.
            Assert.Equal("PubSub client could not record PSMI: id-1", messages[0]);
            Assert.StartsWith("Associated monitor error: System.InvalidOperationException: monitor down", messages[1]);
        }

        [Fact]
        public void ReportException_WritesErrorEntryAndMonitor()
        {
            var guid = Guid.NewGuid();
            // With keys a then b, the expected KVP text is "a:1/b:2/": each pair is written as
            // key:value followed by a slash.
            var data = new Dictionary<string, string> { { "a", "1" }, { "b", "2" } };

            DiagnosticsManager.ReportException(new InvalidOperationException("boom"), "Web", "OrderPlaced", guid, data, "Publish", "Shop");

            // Exactly one entry is expected, of type Error, even though the monitor write
            // succeeds.
            var entry = Assert.Single(EventLogEntries());
            Assert.Equal(EventLogEntryType.Error, entry.EntryType);
            Assert.StartsWith("PubSub Exception on Publish Web.OrderPlaced;Guid=" + guid + ";Other=Shop;KVP=a:1/b:2/;", entry.Message);
            Assert.Contains("Exception System.InvalidOperationException: boom", TraceOutput.ToString());
        }

        [Fact]
        public void ReportException_NullEventData_StillCallsMonitor()
        {
            // With null event data, no event log entry is expected, but the exception still
            // reaches the monitor.
            DiagnosticsManager.ReportException(new InvalidOperationException("boom"), "Web", "OrderPlaced", Guid.NewGuid(), null, "Publish", "Shop");

            Assert.Empty(EventLogEntries());
            Assert.Contains("Exception System.InvalidOperationException: boom", TraceOutput.ToString());
        }

        [Fact]
        public void ReportException_MonitorFails_FallsBackToEventLog()
        {
            BreakMonitor();

            DiagnosticsManager.ReportException(new InvalidOperationException("boom"), "Web", "OrderPlaced", Guid.NewGuid(), new Dictionary<string, string>(), "Publish", "Shop");

            var messages = EventLogEntries().Select(entry => entry.Message).ToArray();
            // Three entries are expected when the monitor fails; only the second and third are
            // checked.
            Assert.Equal(3, messages.Length);
            Assert.StartsWith("PubSub failed as did writing to the Monitor [1]. Pub Sub Exception: System.InvalidOperationException: boom", messages[1]);
            Assert.StartsWith("Associated monitor error: System.InvalidOperationException: monitor down", messages[2]);
        }

        [Fact]
        public void FindOrAddPubSubMessageId_AddsOnlyWhenMissing()
        {
            var data = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("a", "1") };

            // The first call appends a new Guid string under "PubSubMsgId" at the end of the list
            // and returns it.
            var added = DiagnosticsManager.FindOrAddPubSubMessageId(data);
            Assert.True(Guid.TryParse(added, out _));
            Assert.Equal(new KeyValuePair<string, string>("PubSubMsgId", added), data[1]);

            // The second call finds the id and returns it, so the list stays at two items.
            Assert.Equal(added, DiagnosticsManager.FindOrAddPubSubMessageId(data));
            Assert.Equal(2, data.Count);
        }
    }
}
