// Stand-in for the maker's shared framework library (Framework.Logging): the monitoring logger, which
// writes each entry through System.Diagnostics.Trace, so a Trace listener that throws makes it throw.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Framework.Logging
{
    public enum LogLevel
    {
        Informational
    }

    public static class LoggingExtensions
    {
        public static KeyValuePair<TArtifact, string> ToArtifact<TArtifact>(this TArtifact artifactType, string value)
        {
            return new KeyValuePair<TArtifact, string>(artifactType, value);
        }
    }

    public static class Logger
    {
        /// <summary>
        /// Writes the level, the event's numeric id and name, and each artifact as name=value.
        /// </summary>
        public static void Log<TEvent, TArtifact>(LogLevel level, TEvent eventType,
            Func<IEnumerable<KeyValuePair<TArtifact, string>>> artifacts)
        {
            Trace.WriteLine(string.Format("{0} {1:D} {1} {2}", level, eventType,
                string.Join(" ", artifacts().Select(artifact => artifact.Key + "=" + artifact.Value))));
        }

        public static void LogException(Exception exception)
        {
            Trace.WriteLine("Exception " + exception);
        }
    }
}
