/*
 * Checks that the driver found through its SensorDriverAttribute reports the same identity as an
 * instance of the information type that the attribute names. It also checks that a connected
 * sensor lists eleven interfaces, and that exactly one of them fits each expected base type.
 */
using System;
using System.Linq;
using System.Reflection;
using Brimeto.Ssi.Driver.MockBase.Features;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Antenna;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.NMEA;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Positioning;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Satellites;
using Brimeto.Ssi.DriverCommon.Interfaces.Subscriptions;
using Xunit;

namespace Brimeto.Ssi.Driver.MockGnss.Tests
{
    public class DriverTests
    {
        [Fact]
        public void DriverFoundByItsAttributeReportsItsInformationAndSensorGivesElevenInterfaces()
        {
            // Builds the attribute's information type directly, which needs a public parameterless
            // constructor, so its values can be compared with those the created driver reports.
            var named = (IDriverInformation)Activator.CreateInstance(HostedSensor.DriverType.GetCustomAttribute<SensorDriverAttribute>().DriverInformationType);
            IDriverInformation reported = HostedSensor.CreateDriver().DriverInformation;
            Assert.Equal(new Guid("12326F74-615E-444f-B900-ACCBE3F4EF98"), reported.UniqueId);
            Assert.Equal("Brimeto Mock Gnss", reported.DisplayName);
            Assert.Equal((named.UniqueId, named.Version, named.LicenseName), (reported.UniqueId, reported.Version, reported.LicenseName));

            using var host = new HostedSensor();
            Assert.Equal(11, host.Sensor.ListInterfaces().Count());
            // GetInterface must return the very instance the list holds, not a copy of equal type.
            Assert.Same(host.Get<SsiPositioningBase>(), host.Sensor.ListInterfaces().OfType<SsiPositioningBase>().Single());
            // Assert.Single with a predicate fails unless exactly one listed interface is an
            // instance of each type.
            Assert.All(new[]
            {
                typeof(SsiSensorProperties), typeof(SsiPower), typeof(SsiOptionCodeBase), typeof(SsiAntennaBase),
                typeof(SsiRtxQuickStartBetaBase), typeof(SsiPositioningBase), typeof(SsiElectronicBubbleBase), typeof(SsiRtkBase),
                typeof(SsiSatellitesBase), typeof(SsiNmeaOutputBetaBase), typeof(SsiSubscriptionsBase)
            }, type => Assert.Single(host.Sensor.ListInterfaces(), type.IsInstanceOfType));
        }
    }
}
