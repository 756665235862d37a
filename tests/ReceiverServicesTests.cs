/*
 * Checks NMEA output, RTX quick start and subscriptions on a freshly connected mock sensor.
 * Configuring NMEA output blocks for a receiver delay. Each RTX quick start call fails once with a
 * pending error and then succeeds. Only the RTX subscription is held, starting now and running for
 * thirty days.
 */
using System;
using System.Diagnostics;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.NMEA;
using Brimeto.Ssi.DriverCommon.Interfaces.Subscriptions;
using Brimeto.Ssi.Interfaces.Gnss;
using Brimeto.Ssi.Interfaces.Gnss.NMEAOutput;
using Brimeto.Ssi.Interfaces.Gnss.RtxQuickStart;
using Brimeto.Ssi.Interfaces.Gnss.Subscriptions;
using Brimeto.Ssi.Interfaces.Subscriptions;
using Xunit;

namespace Brimeto.Ssi.Driver.MockGnss.Tests
{
    public class ReceiverServicesTests : IDisposable
    {
        private readonly HostedSensor host = new HostedSensor();

        public void Dispose() => host.Dispose();

        [Fact]
        public void NmeaOutputIsConfiguredForEachPortAfterTheReceiversDelay()
        {
            var nmea = host.Get<SsiNmeaOutputBetaBase>();
            // Every NmeaDevicePort value is expected, in declaration order.
            Assert.Equal(Enum.GetValues<NmeaDevicePort>(), nmea.ListSupportedNmeaDevicePort());
            Assert.Equal(NmeaDevicePort.SerialTwo, nmea.CreateNmeaOutputSettings(NmeaDevicePort.SerialTwo).Port);
            Assert.Throws<ArgumentNullException>(() => nmea.ConfigureNmeaOutput(null));

            var clock = Stopwatch.StartNew();
            nmea.ConfigureNmeaOutput(nmea.CreateNmeaOutputSettings(NmeaDevicePort.BluetoothOne));
            // ConfigureNmeaOutput must block for at least about 190 ms before it returns.
            Assert.True(clock.ElapsedMilliseconds >= 190);
        }

        [Fact]
        public void RtxQuickStartAcceptsItsCallsWhenNotInitializedAfterAnyPendingReceiverError()
        {
            var rtx = host.Get<SsiRtxQuickStartBetaBase>();
            Assert.Equal(RtxInitializationState.NotInitialized, rtx.CurrentState);
            Assert.Throws<ArgumentNullException>(() => rtx.InitRtxReferencePosition(null));
            // Method groups are used directly as Actions, so each call can be made twice in the
            // loop below.
            foreach (Action call in new Action[] { () => rtx.InitRtxReferencePosition(new Coordinates(45.2, 10.5, 300)), rtx.CompleteInitialization, rtx.CancelInitRtxReferencePosition })
            {
                // Each armed error is used up by exactly one call, and the repeat of the same call
                // must then succeed.
                host.FailNextCall();
                Assert.Equal(42, Assert.Throws<SsiException>(call).ErrorCode);
                call();
            }
        }

        [Fact]
        public void OnlyTheRtxSubscriptionIsHeldForThirtyDaysFromNow()
        {
            var subscriptions = host.Get<SsiSubscriptionsBase>();
            Assert.Equal(new[] { SubscriptionTypeGnss.xFill, SubscriptionTypeGnss.RTX }, subscriptions.ListSupportedSubscriptionTypes());
            // A new SubscriptionType with the same name matches, since SubscriptionType equality
            // compares Name.
            Assert.True(subscriptions.HasSubscription(new SubscriptionType("RTX")));
            Assert.False(subscriptions.HasSubscription(SubscriptionTypeGnss.xFill));
            // GetSubscription gives null for a type that is not held.
            Assert.Null(subscriptions.GetSubscription(SubscriptionTypeGnss.xFill));

            ISubscription rtx = subscriptions.GetSubscription(SubscriptionTypeGnss.RTX);
            Assert.Equal(SubscriptionTypeGnss.RTX, rtx.Type);
            // Start must fall within the last 5 seconds, and Expiry must be 30 days after Start,
            // at most 1 second more.
            Assert.InRange(rtx.Start, DateTime.Now.AddSeconds(-5), DateTime.Now);
            Assert.InRange(rtx.Expiry - rtx.Start, TimeSpan.FromDays(30), TimeSpan.FromDays(30).Add(TimeSpan.FromSeconds(1)));
        }
    }
}
