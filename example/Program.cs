/*
 * Runs one subscribe, publish, unsubscribe round through PubSubClient on the transport named by
 * the first argument, and prints each call's result. It sets Product and QueueTransport before any
 * client call, because the client reads both. It sends Trace output to the console, so deliveries
 * and log lines appear beside the results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Framework.Configuration;
using Framework.PubSub.V3.Client;
using Framework.PubSub.V3.ReceivePublished;

namespace Framework.PubSub.V3.Example
{
    /// <summary>
    /// Subscribes, publishes a matching and a non-matching event, unsubscribes and publishes again,
    /// through the transport named by the first argument.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            RegisteredSettings.Product = ProductType.Standard;
            // With no argument, args[0] throws; a name that is not a QueueTransportType member
            // makes Enum.Parse throw.
            RegisteredSettings.QueueTransport = (QueueTransportType)Enum.Parse(typeof(QueueTransportType), args[0]);
            Trace.Listeners.Add(new ConsoleTraceListener());

            // This Guid is the filter value: only a publish that carries the same Guid matches the
            // subscription.
            var filter = Guid.NewGuid();
            var callback = new Uri("http://localhost:8080/orders");
            var data = new[] { new KeyValuePair<string, string>("order", "42") };

            Console.WriteLine("Subscribe: " + PubSubClient.Subscribe(SourceSystem.Web, "OrderPlaced", filter, callback));
            Console.WriteLine("Publish matching: " + PubSubClient.Publish(SourceSystem.Web, "Shop", "OrderPlaced", filter, data));
            // A fresh Guid differs from filter, so no subscription matches and nothing is
            // delivered.
            Console.WriteLine("Publish other: " + PubSubClient.Publish(SourceSystem.Web, "Shop", "OrderPlaced", Guid.NewGuid(), data));
            Console.WriteLine("Unsubscribe: " + PubSubClient.Unsubscribe(SourceSystem.Web, "OrderPlaced", filter, callback));
            // The subscription was removed on the line before, so this same publish matches
            // nothing.
            Console.WriteLine("Publish matching: " + PubSubClient.Publish(SourceSystem.Web, "Shop", "OrderPlaced", filter, data));
        }
    }
}
