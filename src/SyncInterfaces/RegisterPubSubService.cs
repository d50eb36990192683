using Framework.PubSub.V3.Service;

namespace Framework.PubSub.V3.SyncInterfaces
{
    public static class RegisterPubSubService
    {
        /// <summary>
        /// Creates the Default client and connects it to the PubSub service; later calls keep it.
        /// </summary>
        public static void Register()
        {
            if (SyncPubSubServiceClient.Default == null)
            {
                SyncPubSubServiceClient.Default = new SyncPubSubServiceClient(PubSubService.Instance);
            }
        }
    }
}
