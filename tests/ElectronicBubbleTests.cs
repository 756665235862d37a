/*
 * Checks the electronic bubble of a freshly connected mock sensor. Tilt values stream only between
 * start and stop, and a calibration raises IN_PROGRESS unless it is cancelled while it runs. The
 * calibration age reports the limit last set and the current time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Gnss.ElectronicBubble;
using Xunit;

namespace Brimeto.Ssi.Driver.MockGnss.Tests
{
    public class ElectronicBubbleTests : IDisposable
    {
        private readonly HostedSensor host = new HostedSensor();

        private SsiElectronicBubbleBase Bubble => host.Get<SsiElectronicBubbleBase>();

        public void Dispose() => host.Dispose();

        [Fact]
        public void TiltValuesStreamOnEachTickFromStartToStop()
        {
            var tilts = new Received<TiltValuesChangedEventArgs>();
            Bubble.TiltValuesChanged += tilts.Add;
            // Nothing must arrive within 300 ms before streaming starts.
            Assert.True(tilts.NoneWithin(300));

            Bubble.StartStreamingTiltValues();
            Assert.Equal(StreamingState.StreamingGeneric, Bubble.StreamingState);
            // The first event may take up to the default 3000 ms. The right-hand tuple takes X
            // from one later event and Y from the next, and each must arrive within 300 ms of the
            // previous one.
            TiltValues first = tilts.Next().TiltValues;
            Assert.NotEqual((first.X, first.Y), (tilts.Next(300).TiltValues.X, tilts.Next(300).TiltValues.Y));
            // Two direct reads in a row are expected to give different X values.
            Assert.NotEqual(Bubble.GetTiltValues().X, Bubble.GetTiltValues().X);

            Bubble.StopStreamingTiltValues();
            Assert.Equal(StreamingState.Stopped, Bubble.StreamingState);
            // Clear drops events queued before the stop, so only events raised after it can fail
            // the check.
            tilts.Clear();
            Assert.True(tilts.NoneWithin(300));
        }

        [Fact]
        public void CalibrationRaisesInProgressUnlessCancelledWhileItRuns()
        {
            var states = new Received<ElectronicBubbleStateChangedEventArgs>();
            Bubble.ElectronicBubbleStateChanged += states.Add;
            Bubble.StartCalibration(24);
            // A timeout of 0 means the state event must already be queued when StartCalibration
            // returns.
            Assert.Equal(MotionSensorState.IN_PROGRESS, states.Next(0).ElectronicBubbleState);

            // LongRunning gives the blocking call its own thread, and the 100 ms sleep lets that
            // call start before the cancel reaches it.
            Task cancelled = Task.Factory.StartNew(() => Bubble.StartCalibration(24), TaskCreationOptions.LongRunning);
            Thread.Sleep(100);
            Bubble.CancelCalibration();
            // GetAwaiter().GetResult() rethrows the task's exception unwrapped, not inside an
            // AggregateException.
            Assert.Throws<OperationCanceledException>(() => cancelled.GetAwaiter().GetResult());
            // The cancelled run must have raised no state event.
            Assert.True(states.NoneWithin(0));

            // After a cancel, a new calibration must work and raise IN_PROGRESS again.
            Bubble.StartCalibration(24);
            Assert.Equal(MotionSensorState.IN_PROGRESS, states.Next(0).ElectronicBubbleState);
        }

        [Fact]
        public void CalibrationAgeGivesTheCurrentTimeAndTheLimitSet()
        {
            Bubble.SetCalibrationAgeLimit(36);
            var age = Bubble.GetCalibrationAgeInformation();
            Assert.Equal(36, age.CalibrationHours);
            // Time must be the current time, within the last 5 seconds.
            Assert.InRange(age.Time, DateTime.Now.AddSeconds(-5), DateTime.Now);
        }
    }
}
