/*
 * Installs an option code on the mock sensor's simulator after rejecting null or empty input and
 * raising sensor errors.
 */
using System;
using Brimeto.Ssi.Driver.MockGnss;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss;

namespace App.MockSatellites
{
    internal class MockOptionCodeProvider : SsiOptionCodeBase
    {
        readonly MockSensor sensor;

        public MockOptionCodeProvider(MockSensor sensor)
        {
            this.sensor = sensor;
        }

        public override void InstallOptionCode(string code)
        {
            if (code == null)
            {
                throw new ArgumentNullException("Code");
            }
            // Only the exact empty string is rejected; whitespace-only codes pass to the
            // simulator.
            if (code == string.Empty)
            {
                throw new ArgumentException("Parameter must not be an empty string.", "Code");
            }
 
            sensor.ThrowSensorErrors();

            sensor.Simulator.ApplyOptionCode(code);
        }
    }
}
