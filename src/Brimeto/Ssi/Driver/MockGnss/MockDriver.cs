using Brimeto.Ssi.Driver.MockBase;

namespace Brimeto.Ssi.Driver.MockGnss
{
    /// <summary>
    /// Mock driver derived from MockDriverBase class that overrides CreateSensorInternal to return a MockSensor with a gnss simulator
    /// </summary>
    [SensorDriver(typeof(App.MockSatellites.MockDriverInformation))]
    public class MockDriver : MockDriverBase
    {
        // CONSTRUCTORS

        /// <summary>
        /// Default private constructor, passes any values needed in base constructor
        /// </summary>
        private MockDriver(IApplicationLicense license) : base(license) { }

        #region MockDriverBase method overrides
        /// <summary>
        /// Returns a fresh information object on each call; its values are constant, so repeated
        /// calls report the same identity.
        /// </summary>
        protected override IDriverInformation CreateDriverInformation()
        {
            return new App.MockSatellites.MockDriverInformation();
        }

        /// <summary>
        /// Called by MockDriverBase to create sensor emulator object to handle data simulation
        /// </summary>
        protected override ISensor CreateSensorInternal()
        {
            // Each sensor gets its own simulator instance, so simulation state is not shared
            // between sensors created by this driver.
            return new MockSensor(this, new MockSimulator());
        }
        #endregion
    }
}
