// Stand-in for the maker's shared framework library (Framework.Configuration): the settings the client reads.
namespace Framework.Configuration
{
    public enum ProductType
    {
        None,
        Standard
    }

    public enum QueueTransportType
    {
        Unknown,
        Nevisphere,
        MsmqAndNevisphere,
        SynchronousInMemoryQueue,
        Msmq,
        Repeater
    }

    /// <summary>
    /// Settings set by the calling program; unset, they are None and Unknown.
    /// </summary>
    public static class RegisteredSettings
    {
        public static ProductType Product { get; set; }

        public static QueueTransportType QueueTransport { get; set; }
    }
}
