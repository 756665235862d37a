using System.Collections.Generic;
using Brimeto.Ssi.Driver.MockBase;
using Brimeto.Ssi.Driver.MockBase.Features;

namespace Brimeto.Ssi.Driver.MockGnss
{
    /// <summary>
    /// Device simulator class that implements the ISensor interface
    /// </summary>
    public class MockSensor : MockSensorBase
    {
        // PROPERTIES

        /// <summary>
        /// Simulates GNSS data
        /// </summary>
        public MockSimulator Simulator { get; private set; }

        #region CONSTRUCTORS
        /// <summary>
        /// The simulator is passed to the base and also kept here, so Simulator and the base refer
        /// to the same object.
        /// </summary>
        internal MockSensor(MockDriverBase driver, MockSimulator gnsssimulator)
            : base(driver, gnsssimulator)
        {
            Simulator = gnsssimulator;
        }
        #endregion CONSTRUCTORS

        /// <summary>
        /// Called when the sensor connects
        /// </summary>
        protected override void OnConnected()
        {
            // Allow the base to do any setup first
            base.OnConnected();

            // Reset the simulator
            Simulator.Reset();
        }

        /// <summary>
        /// Called by MockSensorBase to create the interfaces this sensor supports
        /// </summary>
        protected override IEnumerable<ISsiInterface> CreateInterfaces()
        {
            // The sensor yields interfaces lazily, so each enumeration builds a new set of
            // interface objects.
            yield return new SsiSensorProperties(this);
            yield return new SsiPower(this);

            // Each provider receives this sensor, so all of them read from the simulator held
            // here.
            yield return new App.MockSatellites.MockOptionCodeProvider(this);
            yield return new App.MockSatellites.MockAntennaProvider(this);
            yield return new App.MockSatellites.RtxInitializer(this);
            yield return new App.MockSatellites.MockPositioningDriver(this);
            yield return new App.MockSatellites.SimulatedElectronicBubble(this);
            yield return new App.MockSatellites.MockRtkReceiver(this);
            yield return new App.MockSatellites.MockSatelliteProvider(this);
            yield return new App.MockSatellites.MockNmeaOutputProvider(this);
            // Only the subscriptions feature is built without a reference to this sensor.
            yield return new Features.SsiSubscriptions();
        }
    }
}
