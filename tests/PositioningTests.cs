/*
 * Checks positioning on a freshly connected mock sensor through the observation batches that
 * NewPositioningObservations delivers. The initpos option code moves the observed position, and
 * batches flow only while positioning is started and stop after a reconnect. Unknown option codes
 * fail with 1508, and argument checks come before a pending receiver error. The constructor
 * subscribes the collector before any test body runs, so each test sees every batch from its
 * start.
 */
using System;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Positioning;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Gnss;
using Brimeto.Ssi.Interfaces.Gnss.Positioning;
using Xunit;

namespace Brimeto.Ssi.Driver.MockGnss.Tests
{
    public class PositioningTests : IDisposable
    {
        private readonly HostedSensor host = new HostedSensor();
        private readonly Received<PositioningObservationEventArgs> batches = new Received<PositioningObservationEventArgs>();

        public PositioningTests()
        {
            Positioning.NewPositioningObservations += batches.Add;
        }

        private SsiPositioningBase Positioning => host.Get<SsiPositioningBase>();

        private SsiOptionCodeBase OptionCode => host.Get<SsiOptionCodeBase>();

        public void Dispose() => host.Dispose();

        private Coordinates NextCoordinates()
        {
            // Waits up to the default 3000 ms for the next batch and reads its coordinate
            // observation.
            return batches.Next().GetObservations().GetObservation<ICoordinateObservation>(ObservationType.Coordinate).Coordinates;
        }

        private static void AssertNear(double latitude, double longitude, double height, Coordinates coordinates)
        {
            // Tolerances are 0.00034 on each angle and 1 on height, so a small change between
            // ticks still passes.
            Assert.InRange(coordinates.Latitude, latitude - 0.00034, latitude + 0.00034);
            Assert.InRange(coordinates.Longitude, longitude - 0.00034, longitude + 0.00034);
            Assert.InRange(coordinates.Height, height - 1, height + 1);
        }

        [Fact]
        public void InitialPositionOptionCodeMovesTheObservedPosition()
        {
            // The code lists longitude first: "10.5,45.2,300" is expected back as latitude 45.2,
            // longitude 10.5, height 300.
            OptionCode.InstallOptionCode("initpos:10.5,45.2,300;");
            Positioning.StartPositioning(new PositioningSettings());

            AssertNear(45.2, 10.5, 300, NextCoordinates());
            // A second batch is checked too, so the position must stay near the installed one and
            // not just start there.
            AssertNear(45.2, 10.5, 300, NextCoordinates());
        }

        [Fact]
        public void PositioningDeliversABatchOnEachTickOnlyWhileStarted()
        {
            // Only the MotionState parameter is supported, and only the Static motion state.
            Assert.Equal(new[] { PositioningParameterType.MotionState }, Positioning.ListSupportedPositioningParameterTypes());
            var motionState = (PositioningParameterMotionState)Positioning.CreatePositioningParameter(PositioningParameterType.MotionState);
            Assert.Equal(new[] { MotionState.Static }, motionState.SupportedMotionStates);
            // No batch may arrive within 400 ms before positioning starts.
            Assert.True(batches.NoneWithin(400));

            Positioning.StartPositioning(new PositioningSettings());
            Assert.Equal(StreamingState.Running, Positioning.CurrentStreamingState);
            ObservationContainer observations = batches.Next().GetObservations();
            // Each batch must hold an observation of every ObservationType value.
            Assert.All(Enum.GetValues<ObservationType>(), type => Assert.True(observations.HasObservation<IObservation>(type), type.ToString()));
            Assert.Equal(SolutionType.DifferentialRTKFix, observations.GetObservation<SolutionTypeObservation>(ObservationType.SolutionType).SolutionType);
            // Another batch must follow within 300 ms, showing one batch per tick.
            batches.Next(300);

            // Reconnecting returns positioning to Idle and stops its batches; Clear drops those
            // queued before the reconnect.
            host.Sensor.Disconnect();
            host.Sensor.Connect();
            batches.Clear();
            Assert.Equal(StreamingState.Idle, Positioning.CurrentStreamingState);
            Assert.True(batches.NoneWithin(400));
        }

        [Fact]
        public void OptionCodesOtherThanTheKnownOnesFailWith1508()
        {
            // Both this initpos code and the braced code on the next line are accepted.
            OptionCode.InstallOptionCode("initpos:-1.25,2.5,10;");
            OptionCode.InstallOptionCode("{696C365F-3536-4538-A802-65AA0AF180CA}");
            // An initpos code with two values, another braced code and plain text must each fail
            // with SsiException code 1508.
            foreach (string code in new[] { "initpos:1,2;", "{00000000-0000-0000-0000-000000000000}", "unknown" })
            {
                Assert.Equal(1508, Assert.Throws<SsiException>(() => OptionCode.InstallOptionCode(code)).ErrorCode);
            }

            Positioning.StartPositioning(new PositioningSettings());
            // The last accepted initpos code sets the position: "-1.25,2.5,10" is expected back as
            // latitude 2.5, longitude -1.25, height 10. The refused codes and the braced code
            // leave it as it was.
            AssertNear(2.5, -1.25, 10, NextCoordinates());
        }

        [Fact]
        public void ArgumentErrorsComeBeforeAPendingReceiverErrorWhichLeavesTheStateAsItWas()
        {
            // Arms an SsiException with code 42 for the sensor's next receiver call.
            host.FailNextCall();
            // None of these argument errors uses up the pending error: a null code gives
            // ArgumentNullException, an empty code another kind of ArgumentException, and null
            // settings ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => OptionCode.InstallOptionCode(null));
            Assert.IsNotType<ArgumentNullException>(Assert.ThrowsAny<ArgumentException>(() => OptionCode.InstallOptionCode("")));
            Assert.Throws<ArgumentNullException>(() => Positioning.StartPositioning(null));
            // The first call with valid arguments gets the pending error.
            Assert.Equal(42, Assert.Throws<SsiException>(() => OptionCode.InstallOptionCode("initpos:1,2,3;")).ErrorCode);

            host.FailNextCall();
            // A start that fails this way must leave the state Idle and deliver no batches.
            Assert.Equal(42, Assert.Throws<SsiException>(() => Positioning.StartPositioning(new PositioningSettings())).ErrorCode);
            Assert.Equal(StreamingState.Idle, Positioning.CurrentStreamingState);
            Assert.True(batches.NoneWithin(300));
        }
    }
}
