/*
 * Drives PubSubClient through each transport setting against the shared PubSub service. Successes
 * are counted from delivery lines in the Trace output, and failures are read from the event log.
 * xUnit builds a new instance for each test, so each test gets its own filter and callback.
 * Subscriptions left in the static service by other tests therefore never match this test's
 * pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Framework.Configuration;
using Framework.PubSub.V3.ReceivePublished;
using Xunit;

namespace Framework.PubSub.V3.Client.Tests
{
    public class PubSubClientTests : TestSinks
    {
        private readonly Guid filter = Guid.NewGuid();
        /// <summary>
        /// A unique path keeps Deliveries from counting lines produced for another test's
        /// subscription.
        /// </summary>
        private readonly Uri callback = new Uri("http://localhost/" + Guid.NewGuid());
        private readonly KeyValuePair<string, string>[] data = { new KeyValuePair<string, string>("order", "42") };

        public PubSubClientTests()
        {
            // Every test starts with a valid product; UnsetProduct_IsReportedAndRethrown overrides
            // it.
            RegisteredSettings.Product = ProductType.Standard;
        }

        private int Deliveries()
        {
            // The pattern ends with "PubSubMsgId=", so Publish is expected to add the message id
            // after the caller's data before delivery.
            return Regex.Matches(TraceOutput.ToString(), "Delivered to " + callback + ": Web OrderPlaced " + filter + " order=42 PubSubMsgId=").Count;
        }

        [Theory]
        [InlineData(QueueTransportType.Nevisphere)]
        [InlineData(QueueTransportType.Msmq)]
        [InlineData(QueueTransportType.Repeater)]
        public void SubscribedCallbackReceivesMatchingPublishUntilUnsubscribed(QueueTransportType transport)
        {
            // The answers from these transports' Publish calls are not checked; only deliveries
            // are counted.
            RegisteredSettings.QueueTransport = transport;

            Assert.True(PubSubClient.Subscribe(SourceSystem.Web, "OrderPlaced", filter, callback));
            // Only this publish matches; the next three each change one key: system, event name,
            // then filter Guid.
            PubSubClient.Publish(SourceSystem.Web, "Shop", "OrderPlaced", filter, data);
            PubSubClient.Publish(SourceSystem.Service, "Shop", "OrderPlaced", filter, data);
            PubSubClient.Publish(SourceSystem.Web, "Shop", "OrderShipped", filter, data);
            PubSubClient.Publish(SourceSystem.Web, "Shop", "OrderPlaced", Guid.NewGuid(), data);
            Assert.Equal(1, Deliveries());

            Assert.True(PubSubClient.Unsubscribe(SourceSystem.Web, "OrderPlaced", filter, callback));
            PubSubClient.Publish(SourceSystem.Web, "Shop", "OrderPlaced", filter, data);
            // After unsubscribing, the count stays at the one delivery from before.
            Assert.Equal(1, Deliveries());
        }

        [Fact]
        public void SynchronousTransportPassesServiceAnswersBack()
        {
            // This transport returns the service's answers, so duplicates and misses come back as
            // false.
            RegisteredSettings.QueueTransport = QueueTransportType.SynchronousInMemoryQueue;

            Assert.True(PubSubClient.Subscribe(SourceSystem.Web, "OrderPlaced", filter, callback));
            // The same four values are already subscribed, so the service's set refuses the second
            // add.
            Assert.False(PubSubClient.Subscribe(SourceSystem.Web, "OrderPlaced", filter, callback));
            Assert.True(PubSubClient.Publish(SourceSystem.Web, "Shop", "OrderPlaced", filter, data));
            // A fresh Guid matches no subscription, so Publish reports false.
            Assert.False(PubSubClient.Publish(SourceSystem.Web, "Shop", "OrderPlaced", Guid.NewGuid(), data));
            Assert.True(PubSubClient.Unsubscribe(SourceSystem.Web, "OrderPlaced", filter, callback));
            // The subscription is already gone, so the second removal finds nothing.
            Assert.False(PubSubClient.Unsubscribe(SourceSystem.Web, "OrderPlaced", filter, callback));
        }

        [Fact]
        public void UnsetProduct_IsReportedAndRethrown()
        {
            // With Product None, Publish is expected to throw NotSupportedException after writing
            // the MessagePublished line and one error entry.
            RegisteredSettings.Product = ProductType.None;
            RegisteredSettings.QueueTransport = QueueTransportType.Msmq;

            var ex = Assert.Throws<NotSupportedException>(() => PubSubClient.Publish(SourceSystem.Web, "Shop", "OrderPlaced", filter, data));

            Assert.Contains("RegisteredSettings.Product", ex.Message);
            Assert.Contains("12444 MessagePublished", TraceOutput.ToString());
            Assert.StartsWith("PubSub Exception on Publish Web.OrderPlaced", EventLogEntries().Single().Message);
        }

        [Fact]
        public void UnknownTransport_WithNullCallback_IsReportedAndRethrown()
        {
            // An Unknown transport is expected to throw as well.
            RegisteredSettings.QueueTransport = QueueTransportType.Unknown;

            var ex = Assert.Throws<NotSupportedException>(() => PubSubClient.Subscribe(SourceSystem.Web, "OrderPlaced", filter, null));

            Assert.Contains("RegisteredSettings.QueueTransport", ex.Message);
            // A null callback is written as an empty value after "Other=".
            Assert.StartsWith("PubSub Exception on Subscribe Web.OrderPlaced;Guid=" + filter + ";Other=;", EventLogEntries().Single().Message);
        }
    }
}
