using Framework.PubSub.V3.Service;

namespace Framework.PubSub.V3.Interfaces
{
    /// <summary>
    /// The one-way client used through the repeater transport.
    /// </summary>
    public class RepeaterPubSubServiceClient : PubSubServiceClient
    {
        internal RepeaterPubSubServiceClient(PubSubService service) : base(service)
        {
        }

        public static new RepeaterPubSubServiceClient Default { get; internal set; }
    }
}
