/*
 * Logger event kinds; DiagnosticsManager logs published messages as MessagePublished.
 */
using Framework.Logging;

namespace Framework.PubSub.V3.Client
{
    enum MonitoringEventType
    {
        ExceptionOccurred = 32764,
        MessagePublished = 12444,
    }
}
