/*
 * Checks the antenna interface of a freshly connected mock sensor: what is set for each antenna
 * type comes back unchanged, a reconnect resets it, external serial numbers are trimmed or kept,
 * and bad arguments are refused. xUnit builds a new instance for each test, so the field
 * initializer connects a new sensor each time and Dispose disconnects it.
 */
using System;
using System.Linq;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Antenna;
using Brimeto.Ssi.Interfaces.Gnss.Antenna;
using Xunit;

namespace Brimeto.Ssi.Driver.MockGnss.Tests
{
    public class AntennaTests : IDisposable
    {
        /// <summary>
        /// Every MeasurementMethod value, passed as the supported list of each antenna built here.
        /// </summary>
        private static readonly MeasurementMethod[] Methods = Enum.GetValues<MeasurementMethod>();
        private readonly HostedSensor host = new HostedSensor();

        /// <summary>
        /// Looked up again on each use, so a test still gets the sensor's current interface after a
        /// reconnect.
        /// </summary>
        private SsiAntennaBase Antenna => host.Get<SsiAntennaBase>();

        public void Dispose() => host.Dispose();

        /// <summary>
        /// The cast exposes ID, SerialNumber and HeightConfiguration, which the asserts read; it
        /// throws InvalidCastException if the driver returns some other type.
        /// </summary>
        private AntennaBase Get(AntennaType type) => (AntennaBase)Antenna.GetAntenna(type);

        /// <summary>
        /// Height defaults to 1.0 and is always measured SlantToBumper, so callers only vary ID and
        /// serial.
        /// </summary>
        private void SetExternal(int id, string serialNumber, double height = 1.0)
        {
            Antenna.SetAntenna(new AntennaExternal(id, serialNumber, new AntennaHeightConfiguration(height, MeasurementMethod.SlantToBumper), Methods, 0.5618));
        }

        [Fact]
        public void EachAntennaGivesBackWhatWasSetUntilTheNextConnect()
        {
            // Expects exactly these two types, in this order.
            Assert.Equal(new[] { AntennaType.Internal, AntennaType.External }, Antenna.ListSupportedAntennaTypes());
            SetExternal(7, "SN42", 1.75);
            // The internal antenna is set after the external one, so the asserts below also show
            // that setting one type leaves the other as it was.
            Antenna.SetAntenna(new AntennaInternal(90, "12345678", new AntennaHeightConfiguration(0.25, MeasurementMethod.BottomOfAntennaMount), Methods, 0.5618));

            AntennaBase external = Get(AntennaType.External);
            Assert.Equal((AntennaType.External, 7, "SN42", 1.75, MeasurementMethod.SlantToBumper),
                (external.Type, external.ID, external.SerialNumber, external.HeightConfiguration.Height, external.HeightConfiguration.MeasurementMethod));
            AntennaBase @internal = Get(AntennaType.Internal);
            Assert.Equal((AntennaType.Internal, 90, "12345678", 0.25, MeasurementMethod.BottomOfAntennaMount),
                (@internal.Type, @internal.ID, @internal.SerialNumber, @internal.HeightConfiguration.Height, @internal.HeightConfiguration.MeasurementMethod));

            // A disconnect and connect is expected to drop both antennas' settings: external ID 0
            // and height 0.0, internal height 0.0.
            host.Sensor.Disconnect();
            host.Sensor.Connect();
            Assert.Equal((0, "", 0.0), (Get(AntennaType.External).ID, Get(AntennaType.External).SerialNumber, Get(AntennaType.External).HeightConfiguration.Height));
            Assert.Equal(0.0, Get(AntennaType.Internal).HeightConfiguration.Height);
        }

        [Fact]
        public void ExternalSerialKeepsItsLastEightCharactersAndAnEmptyOneKeepsThePrevious()
        {
            // "ABC123456789" has 12 characters; its last eight, "23456789", are kept.
            SetExternal(1, "ABC123456789");
            Assert.Equal("23456789", Get(AntennaType.External).SerialNumber);
            // An empty serial still takes the new ID 2 but keeps the previous serial, "23456789".
            SetExternal(2, "");
            Assert.Equal((2, "23456789"), (Get(AntennaType.External).ID, Get(AntennaType.External).SerialNumber));
            // Exactly eight characters are kept whole.
            SetExternal(3, "12345678");
            Assert.Equal("12345678", Get(AntennaType.External).SerialNumber);
        }

        [Fact]
        public void NullAntennaAndUnlistedTypeAreRefused()
        {
            Assert.Throws<ArgumentNullException>(() => Antenna.SetAntenna(null));
            // A cast value that is not in ListSupportedAntennaTypes must be refused with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => Antenna.GetAntenna((AntennaType)7));
        }
    }
}
