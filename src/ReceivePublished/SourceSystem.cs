namespace Framework.PubSub.V3.ReceivePublished
{
    /// <summary>
    /// The systems that publish and subscribe to events.
    /// </summary>
    public enum SourceSystem
    {
        Unknown,
        Web,
        Service
    }
}
