/*
 * Gives each test instance its own event log store and captures Trace output in TraceOutput. Test
 * parallelization is turned off for the assembly because Trace listeners, RegisteredSettings and
 * the service's subscriptions are static and shared between tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Framework.PubSub.V3.Client.Tests
{
    /// <summary>
    /// Gives each test a new "PubSub" event log folder and captures what is written through Trace.
    /// </summary>
    public abstract class TestSinks
    {
        protected readonly StringWriter TraceOutput = new StringWriter();

        protected TestSinks()
        {
            // A new Guid folder per instance means entries from earlier tests never appear in
            // EventLogEntries.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE",
                "local:" + Path.Combine(Path.GetTempPath(), "pubsub-tests", Guid.NewGuid().ToString()));
            // Clearing drops the default listener and any ThrowingListener left by an earlier
            // test.
            Trace.Listeners.Clear();
            Trace.Listeners.Add(new TextWriterTraceListener(TraceOutput));
        }

        protected static EventLogEntry[] EventLogEntries()
        {
            // The log exists only after something writes to it; until then this returns an empty
            // array.
            return EventLog.Exists("PubSub") ? new EventLog("PubSub").Entries.Cast<EventLogEntry>().ToArray() : new EventLogEntry[0];
        }

        protected static void BreakMonitor()
        {
            // It is added after the capture listener, which receives each line before this one
            // throws.
            Trace.Listeners.Add(new ThrowingListener());
        }

        private class ThrowingListener : TraceListener
        {
            /// <summary>
            /// Both Write overloads throw, so Write and WriteLine calls fail alike.
            /// </summary>
            public override void Write(string message)
            {
                throw new InvalidOperationException("monitor down");
            }

            public override void WriteLine(string message)
            {
                throw new InvalidOperationException("monitor down");
            }
        }
    }
}
