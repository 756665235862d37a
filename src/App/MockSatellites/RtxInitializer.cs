/*
 * Simulates the RTX quick-start component for a mock sensor. The constructor subscribes to the
 * simulator's positioning observations, and each event that carries a coordinate overwrites the
 * stored coordinates. Each overridden operation first raises any pending sensor errors.
 * Initialization and completion then succeed only in the NotInitialized state, and cancellation
 * has no state check.
 */
using System;
using Brimeto.Ssi;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss;
using Brimeto.Ssi.Driver.MockGnss;
using Brimeto.Ssi.Interfaces.Gnss;
using Brimeto.Ssi.Interfaces.Gnss.Positioning;
using Brimeto.Ssi.Interfaces.Gnss.RtxQuickStart;
namespace App.MockSatellites
{
    class RtxInitializer : SsiRtxQuickStartBetaBase
    {
        /// <summary>
        /// The associated sensor.
        /// </summary>
        private readonly MockSensor sensor;

        /// <summary>
        /// Stores the last received coordinates.
        /// </summary>
        private Coordinates coordinates;

        public RtxInitializer(MockSensor sensor)
        {
            this.sensor = sensor;

            // Starting at the origin keeps the field non-null before the first observation event
            // arrives.
            coordinates = new Coordinates(0d, 0d, 0d);
            sensor.Simulator.NewPositioningObservations += SaveObservations;
            
        }

        /// <summary>
        /// Stores the coordinates of a new positioning observations event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event instance containing the event data.</param>
        private void SaveObservations(object sender, PositioningObservationEventArgs e)
        {
            // Events without a coordinate observation leave the previous value in place, so a set
            // with only other observation types keeps the last coordinates.
            if (e.GetObservations().HasObservation<ICoordinateObservation>(ObservationType.Coordinate))
                coordinates = e.GetObservations().GetObservation<ICoordinateObservation>(ObservationType.Coordinate).Coordinates;
            
        }

        public override void InitRtxReferencePosition(Coordinates coordinates)
        {
            // The null check runs before the sensor error check, so a null argument is reported
            // even when the sensor has errors.
            if (coordinates == null)
                throw new ArgumentNullException(nameof(Coordinates));
            sensor.ThrowSensorErrors();
            // Any state other than NotInitialized throws. In NotInitialized the call returns
            // without using the given coordinates or changing the state.
            switch (CurrentState)
            {
                case RtxInitializationState.NotInitialized:
                    break;
                default:
                    throw new NotSupportedModeException("RTX reference position is not initializable");
            }
        }

        public override void CompleteInitialization()
        {
            sensor.ThrowSensorErrors();
            // As with reference position initialization, every state except NotInitialized is
            // rejected.
            switch (CurrentState)
            {
                case RtxInitializationState.NotInitialized:
                    break;

                default:
                    throw new NotSupportedModeException(
                        "RTX reference position initialization is not completable.");
            }
        }

        public override void CancelInitRtxReferencePosition()
        {
            // Cancellation does nothing beyond surfacing sensor errors.
            sensor.ThrowSensorErrors();
        }
    }
}
