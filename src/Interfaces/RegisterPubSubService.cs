using Framework.PubSub.V3.Service;

namespace Framework.PubSub.V3.Interfaces
{
    public static class RegisterPubSubService
    {
        /// <summary>
        /// Creates the Default one-way and repeater clients and connects them to the PubSub service;
        /// later calls keep them.
        /// </summary>
        public static void Register()
        {
            if (PubSubServiceClient.Default == null)
            {
                PubSubServiceClient.Default = new PubSubServiceClient(PubSubService.Instance);
                RepeaterPubSubServiceClient.Default = new RepeaterPubSubServiceClient(PubSubService.Instance);
            }
        }
    }
}
