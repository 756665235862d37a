/*
 * Checks satellite streaming, masking and per-satellite enabling on the mock sensor, with each
 * test hosting its own sensor. Mask builds a mask that always carries a minimum elevation, and
 * Settings flattens a sensor mask into a tuple that can be compared. Streamed subscribes, opens
 * the mask to -10, starts streaming and returns the first update's satellites. Satellite positions
 * are random, so the streaming test tries up to ten sensors until one has a GPS satellite above
 * 30°. The mask it then sets has something to remove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Satellites;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Gnss.Satellites;
using Xunit;

namespace Brimeto.Ssi.Driver.MockGnss.Tests
{
    public class SatelliteTests
    {
        /// <summary>
        /// Streamed elevations are compared in radians, so the 30° threshold is converted once
        /// here.
        /// </summary>
        private static readonly double ThirtyDegrees = 30 * Math.PI / 180;

        private static SatelliteMask Mask(double minElevation, params ISatelliteMaskParameter[] more)
        {
            // Every mask built here starts with a minimum elevation in degrees, set after
            // construction, followed by any extra parameters.
            var parameters = new List<ISatelliteMaskParameter> { new SatelliteMaskParameterMinElevation(-10, 90) { MinElevation = minElevation } };
            parameters.AddRange(more);
            return new SatelliteMask(parameters);
        }

        private static (double, bool, bool, bool, bool, bool) Settings(SatelliteMask mask)
        {
            // Single requires exactly one parameter of each kind, so this works only on complete
            // masks such as the one the sensor returns.
            T Get<T>() => mask.Parameters.OfType<T>().Single();
            return (Get<ISatelliteMaskParameterMinElevation>().MinElevation, Get<ISatelliteMaskParameterTrackGPS>().TrackGPS,
                Get<ISatelliteMaskParameterTrackGlonass>().TrackGlonass, Get<ISatelliteMaskParameterTrackGalileo>().TrackGalileo,
                Get<ISatelliteMaskParameterTrackBeiDou>().TrackBeiDou, Get<ISatelliteMaskParameterTrackQZSS>().TrackQZSS);
        }

        private static List<ISatellite> Streamed(HostedSensor host, Received<SatelliteUpdateEventArgs> updates)
        {
            var satellites = host.Get<SsiSatellitesBase>();
            satellites.SatellitesUpdate += updates.Add;
            // A minimum of -10 admits every satellite at or above -10, so the first update shows
            // the broad set before a test narrows it.
            satellites.SetSatelliteMask(Mask(-10));
            satellites.StartSatelliteStreaming();
            Assert.Equal(StreamingState.StreamingGeneric, satellites.CurrentStreamingState);
            return updates.Next().SatelliteContainer.Satellites.ToList();
        }

        [Fact]
        public void StreamingGivesTrackedSatellitesAtOrAboveTheMinimumElevationUntilStopped()
        {
            // The simulator places its satellites at random: take a sensor that has a GPS satellite above 30°.
            for (int attempt = 0; attempt < 10; attempt++)
            {
                using var host = new HostedSensor();
                var updates = new Received<SatelliteUpdateEventArgs>();
                var satellites = host.Get<SsiSatellitesBase>();
                if (!Streamed(host, updates).Any(s => s.SatelliteType == SatelliteType.GPS && s.Elevation >= ThirtyDegrees))
                {
                    continue;
                }

                // From here GPS satellites and anything under 30° must be gone. One update after
                // clearing is discarded before checking, so the mask has had time to apply.
                satellites.SetSatelliteMask(Mask(30, new SatelliteMaskParameterTrackGPS { TrackGPS = false }));
                updates.Clear();
                updates.Next();
                List<ISatellite> masked = updates.Next().SatelliteContainer.Satellites.ToList();
                Assert.All(masked, s => Assert.True(s.Elevation >= ThirtyDegrees && s.SatelliteType != SatelliteType.GPS));

                satellites.StopSatelliteStreaming();
                Assert.Equal(StreamingState.Disabled, satellites.CurrentStreamingState);
                updates.Clear();
                // After stopping, no update may arrive within 1200.
                Assert.True(updates.NoneWithin(1200));

                satellites.StartSatelliteStreaming();
                // Reconnecting leaves streaming Disabled even though it was started just before.
                host.Sensor.Disconnect();
                host.Sensor.Connect();
                Assert.Equal(StreamingState.Disabled, satellites.CurrentStreamingState);
                return;
            }
            Assert.Fail("no simulated GPS satellite above 30° in ten sensors");
        }

        [Fact]
        public void MaskGivesBackWhatWasSetAndKeepsWhatItDidNotCarry()
        {
            using var host = new HostedSensor();
            var satellites = host.Get<SsiSatellitesBase>();
            Assert.Equal(Enum.GetValues<SatelliteMaskParameterType>(), satellites.ListSupportedSatelliteMaskParameterTypes());
            var created = new SatelliteMask(satellites.ListSupportedSatelliteMaskParameterTypes().Select(satellites.CreateSatelliteMaskParameter).ToList());
            // Default parameters created by the sensor give 10 with every constellation tracked,
            // and this matches the mask the sensor starts with.
            Assert.Equal((10.0, true, true, true, true, true), Settings(created));
            Assert.Equal(Settings(created), Settings(satellites.GetSatelliteMask()));
            Assert.Throws<ArgumentNullException>(() => satellites.SetSatelliteMask(null));

            satellites.SetSatelliteMask(Mask(25, new SatelliteMaskParameterTrackBeiDou { TrackBeiDou = false }, new SatelliteMaskParameterTrackGPS { TrackGPS = false }));
            Assert.Equal((25.0, false, true, true, false, true), Settings(satellites.GetSatelliteMask()));
            // A mask carrying only Glonass changes only Glonass; minimum elevation, GPS and BeiDou
            // keep their earlier values of 25, false and false.
            satellites.SetSatelliteMask(new SatelliteMask(new List<ISatelliteMaskParameter> { new SatelliteMaskParameterTrackGlonass { TrackGlonass = false } }));
            Assert.Equal((25.0, false, false, true, false, true), Settings(satellites.GetSatelliteMask()));
        }

        [Fact]
        public void DisablingASatelliteByTypeAndNumberTakesEffectFromTheNextReshuffle()
        {
            using var host = new HostedSensor();
            var satellites = host.Get<SsiSatellitesBase>();
            Assert.Throws<ArgumentNullException>(() => satellites.SetSatelliteEnabled(null, false));
            var updates = new Received<SatelliteUpdateEventArgs>();
            ISatellite first = Streamed(host, updates)[0];
            // A new Satellite holding only type and number stands for the streamed one, so
            // enabling is keyed by these values rather than by the instance received.
            var same = new Satellite { SatelliteType = first.SatelliteType, Number = first.Number };

            foreach (bool enabled in new[] { false, true })
            {
                satellites.SetSatelliteEnabled(same, enabled);
                // The change is expected at the head of one of the next eight updates, not
                // immediately. The match checks number and enabled state only. Disabling is
                // checked first, then re-enabling.
                Assert.Contains(Enumerable.Range(0, 8).Select(_ => updates.Next().SatelliteContainer.Satellites.First()),
                    s => s.Number == first.Number && s.Enabled == enabled);
            }
        }
    }
}
