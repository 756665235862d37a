/*
 * Adapts a mock sensor's simulator to the satellite provider base class. Satellite updates raised
 * by the simulator reach OnSatellitesUpdate only while the streaming state is StreamingGeneric;
 * the start and stop methods set that state around resuming and suspending the simulator's
 * satellites. When the connection reaches ConnectedAndConfigured, streaming is reset to Disabled,
 * so a caller must start streaming again after each such connect. Satellite masks are read from
 * and written to the simulator's tracking settings, and a set merges the incoming parameters over
 * the current values.
 */
using System.Collections.Generic;

using Brimeto.Ssi.Driver.MockGnss;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Satellites;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Gnss.Satellites;

namespace App.MockSatellites
{
    /// <summary>
    /// Mock Satellites implementation
    /// </summary>
    internal class MockSatelliteProvider : SsiSatellitesBase
    {
        /// <summary>
        /// Set once by the constructor. It supplies both the simulator, whose calls and events
        /// drive this provider, and the connection-state event.
        /// </summary>
        private readonly MockSensor _parentSensor;

        /// <summary>
        /// Mock Satellites Constructor
        /// </summary>
        /// <param name="sensor">The parent sensor.</param>
        public MockSatelliteProvider(MockSensor sensor)
        {
            this._parentSensor = sensor;
            // From construction on, the simulator's satellite events and the sensor's connection
            // events call into this instance.
            this._parentSensor.Simulator.NewSatelliteValues += this.OnNewSatelliteValues;
            this._parentSensor.ConnectionStateChanged += this.OnStateManagerConnectionStateChanged;
        }

        #region Event Handling

        private void OnStateManagerConnectionStateChanged(object sender, Brimeto.Ssi.Connection.ConnectionStateChangedEventArgs e)
        {
            if (e.ConnectionState == Brimeto.Ssi.Connection.ConnectionState.ConnectedAndConfigured)
            {
                // Other connection states leave the streaming state as it is. Only this state
                // forces Disabled, which drops updates until StartSatelliteStreaming runs.
                this.CurrentStreamingState = StreamingState.Disabled;
            }
        }

        private void OnNewSatelliteValues(object sender, SatelliteUpdateEventArgs e)
        {
            // Updates that arrive while the state is Starting, Stopping or Disabled are discarded,
            // not queued.
            if (this.CurrentStreamingState == StreamingState.StreamingGeneric)
            {
                this.OnSatellitesUpdate(e.SatelliteContainer);
            }
        }
        #endregion

        /// <inheritdoc/>
        public override IEnumerable<SatelliteMaskParameterType> ListSupportedSatelliteMaskParameterTypes()
        {
            // mock supports all masking
            yield return SatelliteMaskParameterType.MinElevation;
            yield return SatelliteMaskParameterType.TrackGps;
            yield return SatelliteMaskParameterType.TrackGlonass;
            yield return SatelliteMaskParameterType.TrackGalileo;
            yield return SatelliteMaskParameterType.TrackBeiDou;
            yield return SatelliteMaskParameterType.TrackQzss;
        }

        /// <inheritdoc/>
        public override ISatelliteMaskParameter CreateSatelliteMaskParameter(SatelliteMaskParameterType satelliteMaskParameterType)
        {
            // A type that IsSupported rejects throws here, before any of the branches below are
            // tried.
            if (!this.IsSupported(satelliteMaskParameterType))
            {
                throw new System.ArgumentException("Satellite mask parameter type not supported.", "satellite mask parameter type");
            }

            if (satelliteMaskParameterType == SatelliteMaskParameterType.MinElevation)
            {
                // The parameter gets bounds of -10 and 90 and starts at 10. Every Track parameter
                // below starts as true.
                return new SatelliteMaskParameterMinElevation(-10D, 90D) { MinElevation = 10D };
            }
            else if (satelliteMaskParameterType == SatelliteMaskParameterType.TrackGps)
            {
                return new SatelliteMaskParameterTrackGPS { TrackGPS = true };
            }
            else if (satelliteMaskParameterType == SatelliteMaskParameterType.TrackGlonass)
            {
                return new SatelliteMaskParameterTrackGlonass { TrackGlonass = true };
            }
            else if (satelliteMaskParameterType == SatelliteMaskParameterType.TrackGalileo)
            {
                return new SatelliteMaskParameterTrackGalileo { TrackGalileo = true };
            }
            else if (satelliteMaskParameterType == SatelliteMaskParameterType.TrackBeiDou)
            {
                return new SatelliteMaskParameterTrackBeiDou { TrackBeiDou = true };
            }
            else if (satelliteMaskParameterType == SatelliteMaskParameterType.TrackQzss)
            {
                return new SatelliteMaskParameterTrackQZSS { TrackQZSS = true };
            }

            // Reached only for a type that IsSupported accepts but that none of the six branches
            // above matches.
            return null;
        }

        /// <inheritdoc/>
        public override SatelliteMask GetSatelliteMask()
        {
            // The maxPdop value is read here but is not placed in the mask.
            this._parentSensor.Simulator.GetTrackingSettings(out double minElevation, out double maxPdop, out bool trackGps, out bool trackGlonass, out bool trackGalileo, out bool trackBeiDou, out bool trackQzss);

            var parameters = new List<ISatelliteMaskParameter>();
            // It uses the same -10 and 90 bounds as CreateSatelliteMaskParameter.
            parameters.Add(new SatelliteMaskParameterMinElevation(-10D, 90D) { MinElevation = minElevation });
            parameters.Add(new SatelliteMaskParameterTrackGPS { TrackGPS = trackGps });
            parameters.Add(new SatelliteMaskParameterTrackGlonass { TrackGlonass = trackGlonass });
            parameters.Add(new SatelliteMaskParameterTrackGalileo { TrackGalileo = trackGalileo });
            parameters.Add(new SatelliteMaskParameterTrackBeiDou { TrackBeiDou = trackBeiDou });
            parameters.Add(new SatelliteMaskParameterTrackQZSS { TrackQZSS = trackQzss });

            // The returned mask holds all six parameters, in this order, whatever the simulator's
            // settings are.
            return new SatelliteMask(parameters);
        }

        /// <inheritdoc/>
        public override void SetSatelliteMask(SatelliteMask satelliteMask)
        {
            if (satelliteMask == null)
            {
                throw new System.ArgumentNullException("Satellite Mask");
            }

            bool trackGps;
            bool trackGlonass;
            bool trackGalileo;
            bool trackBeiDou;
            bool trackQzss;
            double minElevation = 0.0D;

            // The current settings are read first, so any parameter missing from the mask keeps
            // its current value. An empty mask therefore writes the settings back unchanged. The
            // maxPdop value is read but not passed on.
            this._parentSensor.Simulator.GetTrackingSettings(out minElevation, out double maxPdop, out trackGps, out trackGlonass, out trackGalileo, out trackBeiDou, out trackQzss);

            // If a type appears more than once, the last one wins. For example, TrackGps false
            // followed by TrackGps true leaves trackGps true.
            foreach (var mask in satelliteMask.Parameters)
            {
                switch (mask.Type)
                {
                    case SatelliteMaskParameterType.MinElevation:
                        // The cast trusts mask.Type. A parameter that reports MinElevation but
                        // does not implement the interface throws InvalidCastException.
                        minElevation = ((ISatelliteMaskParameterMinElevation)mask).MinElevation;
                        break;
                    case SatelliteMaskParameterType.TrackGps:
                        trackGps = ((ISatelliteMaskParameterTrackGPS)mask).TrackGPS;
                        break;
                    case SatelliteMaskParameterType.TrackGlonass:
                        trackGlonass = ((ISatelliteMaskParameterTrackGlonass)mask).TrackGlonass;
                        break;
                    case SatelliteMaskParameterType.TrackGalileo:
                        trackGalileo = ((ISatelliteMaskParameterTrackGalileo)mask).TrackGalileo;
                        break;
                    case SatelliteMaskParameterType.TrackBeiDou:
                        trackBeiDou = ((ISatelliteMaskParameterTrackBeiDou)mask).TrackBeiDou;
                        break;
                    case SatelliteMaskParameterType.TrackQzss:
                        trackQzss = ((ISatelliteMaskParameterTrackQZSS)mask).TrackQZSS;
                        break;
                    // Any other parameter type is ignored, and the current settings stay as they
                    // are.
                    default:
                        break;
                }
            }

            // All six values are written in a single call, so untouched settings are written back
            // with the values read above.
            this._parentSensor.Simulator.SetSatelliteTrackingSetup(minElevation, trackGps, trackGlonass, trackGalileo, trackBeiDou, trackQzss);
        }

        /// <inheritdoc/>
        public override void StartSatelliteStreaming()
        {
            // Sensor errors are raised first, so a failing sensor leaves the streaming state
            // unchanged.
            this._parentSensor.ThrowSensorErrors();
            // While ResumeSatellites runs, the state is Starting, so OnNewSatelliteValues drops
            // any update raised during the resume. If ResumeSatellites throws, the state stays
            // Starting.
            this.CurrentStreamingState = StreamingState.Starting;
            this._parentSensor.Simulator.ResumeSatellites();
            this.CurrentStreamingState = StreamingState.StreamingGeneric;
        }

        /// <inheritdoc/>
        public override void StopSatelliteStreaming()
        {
            // As in StartSatelliteStreaming, errors are raised before any state change.
            this._parentSensor.ThrowSensorErrors();
            this.CurrentStreamingState = StreamingState.Stopping;
            // The state is Stopping during the suspend and becomes Disabled only after it returns.
            // If SuspendSatellites throws, the state stays Stopping.
            this._parentSensor.Simulator.SuspendSatellites();
            this.CurrentStreamingState = StreamingState.Disabled;
        }

        /// <inheritdoc/>
        public override void SetSatelliteEnabled(ISatellite satellite, bool enabled)
        {
            if (satellite == null)
            {
                throw new System.ArgumentNullException("Satellite");
            }

            // The satellite and the flag are passed to the simulator unchanged. Unlike the
            // streaming methods, this call does not check sensor errors first.
            this._parentSensor.Simulator.SetSatelliteExcluded(satellite, enabled);
        }

        /// <inheritdoc/>
        public override void ResetSatelliteTracking() => this._parentSensor.ThrowSensorErrors();

        /// <inheritdoc/>
        public override IEnumerable<SatelliteType> ListSupportedSatelliteTypes()
        {
            // Seven values are listed, and SBAS and None are among them. No mask parameter type
            // above covers SBAS.
            yield return SatelliteType.BeiDou;
            yield return SatelliteType.Galileo;
            yield return SatelliteType.SBAS;
            yield return SatelliteType.None;
            yield return SatelliteType.GLONASS;
            yield return SatelliteType.QZSS;
            yield return SatelliteType.GPS;
        }
    }
}
