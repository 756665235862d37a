/*
 * Serves antenna reads and writes for a mock sensor by going through its simulator. Each method
 * calls the sensor's ThrowSensorErrors before touching simulator state. GetAntenna builds an
 * external or internal antenna from values the simulator returns. SetAntenna writes values back
 * through matching setters, so a later GetAntenna reflects them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.Driver.MockGnss;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Antenna;
using Brimeto.Ssi.Interfaces.Gnss.Antenna;
using Brimeto.Ssi.DriverCommon.Core.Common.Extensions;

namespace App.MockSatellites
{
    internal class MockAntennaProvider : SsiAntennaBase
    {
        readonly MockSensor sensor;

        public MockAntennaProvider(MockSensor sensor)
        {
            this.sensor = sensor;
        }

        /// <summary>
        /// Returns the gps information for the specified antenna type.
        /// </summary>
        public override IAntenna GetAntenna(AntennaType type)
        {
            if (!IsSupported(type))
            {
                throw new ArgumentException("Given antenna type is not supported", "type");
            }

            // ThrowSensorErrors runs before any simulator read, so if it throws, no antenna object
            // is built.
            sensor.ThrowSensorErrors();
            if (!IsSupported(type))
            {
                throw new ArgumentException("Given antenna type is not supported", "type");
            }

            if (type == AntennaType.External)
            {
                // The identifier and serial come from the last SetAntennaInfo call, and the height
                // comes from SetAntennaHeight. Every MeasurementMethod enum value is offered as
                // allowed.
                return new AntennaExternal(sensor.Simulator.GetAntennaTypeLastSet(), sensor.Simulator.GetAntennaSnLastSet(), sensor.Simulator.GetAntennaHeight(), Enum.GetValues(typeof(MeasurementMethod)).Cast<MeasurementMethod>(), 0.5618);
            }

            if (type == AntennaType.Internal)
            {
                // Internal values come from their own simulator getters, separate from the
                // external ones, so setting one antenna type leaves the other unchanged.
                return new AntennaInternal(sensor.Simulator.GetInternalAntennaType(), sensor.Simulator.GetInternalAntennaSn(), sensor.Simulator.GetInternalAntennaHeight(), Enum.GetValues(typeof(MeasurementMethod)).Cast<MeasurementMethod>(), 0.5618);
            }

            // Reached only for a type that is neither External nor Internal and still passed
            // IsSupported.
            throw new ArgumentException("Unknown antenna type", "type");
        }

        /// <summary>
        /// As an iterator, this method calls ThrowSensorErrors only when enumeration starts, not
        /// when the method is called.
        /// </summary>
        public override IEnumerable<AntennaType> ListSupportedAntennaTypes()
        {
            sensor.ThrowSensorErrors();
            yield return AntennaType.Internal;
            yield return AntennaType.External;
        }

        /// <summary>
        /// Sets the specified antenna
        /// </summary>
        public override void SetAntenna(IAntenna antenna)
        {
            if (antenna == null)
            {
                throw new ArgumentNullException("Antenna");
            }

            sensor.ThrowSensorErrors();

            if (antenna.Type == AntennaType.External)
            {
                // The cast needs an External antenna to be an AntennaExternal instance; any other
                // class raises InvalidCastException before anything is stored.
                sensor.Simulator.SetAntennaInfo(((AntennaExternal)antenna).ID, ((AntennaExternal)antenna).SerialNumber);
                // The external branch stores its height through SetAntennaHeight, while every
                // other type goes to SetInternalAntennaHeight below, as GetAntenna reads them.
                sensor.Simulator.SetAntennaHeight(antenna.HeightConfiguration);
                return;
            }

            // Every non-external type lands here. Only its height is stored; the identifier and
            // serial are not written.
            sensor.Simulator.SetInternalAntennaHeight(antenna.HeightConfiguration);
        }
    }
}
