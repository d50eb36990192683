/*
 * Artifact kinds attached to Logger entries written by DiagnosticsManager.
 */
using Framework.Logging;

namespace Framework.PubSub.V3.Client
{
    enum MonitoringArtifactType
    {
        EventName = 0x0001,
        PubSubMessageId = 0x1E61
    }
}
