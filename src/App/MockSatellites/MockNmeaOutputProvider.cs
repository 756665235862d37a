/*
 * Mock NMEA output provider for a mock sensor. It advertises fixed device ports, hands out
 * settings objects for a port and accepts configuration requests. No method here passes settings
 * or ports to the simulator. Each call first checks its argument, then calls the sensor's
 * ThrowSensorErrors.
 */
using System;
using System.Collections.Generic;
using Brimeto.Ssi.Driver.MockBase;
using Brimeto.Ssi.Driver.MockGnss;
using Brimeto.Ssi.DriverCommon.Core.Common.Extensions;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.NMEA;
using Brimeto.Ssi.Interfaces.Gnss.NMEAOutput;

namespace App.MockSatellites
{
    internal class MockNmeaOutputProvider : SsiNmeaOutputBetaBase
    {
        readonly MockSensor sensor;

        public MockNmeaOutputProvider(MockSensor sensor)
        {
            this.sensor = sensor;
        }

        /// <summary>
        /// List all NMEA output capabilities of receiver
        /// </summary>
        public override IEnumerable<NmeaDevicePort> ListSupportedNmeaDevicePort()
        {
            // Because this is an iterator, ThrowSensorErrors runs only when enumeration begins.
            // The five ports are then yielded in this fixed order.
            sensor.ThrowSensorErrors();
            yield return NmeaDevicePort.BluetoothOne;
            yield return NmeaDevicePort.BluetoothTwo;
            yield return NmeaDevicePort.BluetoothThree;
            yield return NmeaDevicePort.SerialOne;
            yield return NmeaDevicePort.SerialTwo;
        }

        /// <summary>
        /// Configure NMEA outputs according to the settings passed in
        /// </summary>
        public override void ConfigureNmeaOutput(INmeaOutputSettings outputSettings)
        {
            if (outputSettings == null)
            {
                throw new ArgumentNullException("outputSettings");
            }

            sensor.ThrowSensorErrors();

            // The settings are only null-checked, never read or stored. The call just waits
            // through WaitTimeOut with 200.
            MockSimulatorBase.WaitTimeOut(200);
        }

        /// <summary>
        /// Create NMEA Output Settings
        /// </summary>
        public override INmeaOutputSettings CreateNmeaOutputSettings(NmeaDevicePort nmeaDevicePort)
        {
            if (nmeaDevicePort == null)
            {
                throw new ArgumentNullException("nmeaDevicePort");
            }

            sensor.ThrowSensorErrors();

            // The settings object is built for the given port only and is not registered with the
            // sensor or simulator.
            return new OutputSettings(nmeaDevicePort);
        }        
    }
}
