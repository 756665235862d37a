/*
 * Exercises the mock sensor's RTK interface through a hosted sensor that is already positioning
 * from an installed initial position. Surveys, source table selection and created settings are
 * checked against live observation batches. xUnit builds a new instance for each test, so the
 * constructor's setup and Dispose run once per test and no sensor state carries over between
 * tests. The Ntrip helper records every source table handed to mount point selection. NextSolution
 * reads the solution type from fresh batches, which shows how a survey changes the solution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Positioning;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Gnss.Positioning;
using Brimeto.Ssi.Interfaces.Gnss.Rtk;
using Xunit;

namespace Brimeto.Ssi.Driver.MockGnss.Tests
{
    public class RtkTests : IDisposable
    {
        private readonly HostedSensor host = new HostedSensor();
        /// <summary>
        /// Collects every positioning batch raised after the constructor subscribes; NextSolution
        /// and the coordinate check read from it.
        /// </summary>
        private readonly Received<PositioningObservationEventArgs> batches = new Received<PositioningObservationEventArgs>();

        public RtkTests()
        {
            // The installed initial position supplies the 45.2 latitude that the VRS and radio
            // base coordinates are later checked against.
            host.Get<SsiOptionCodeBase>().InstallOptionCode("initpos:10.5,45.2,300;");
            host.Get<SsiPositioningBase>().NewPositioningObservations += batches.Add;
            // Positioning must be running for batches to arrive, and with them the solution types
            // and coordinates.
            host.Get<SsiPositioningBase>().StartPositioning(new PositioningSettings());
        }

        /// <summary>
        /// Fetched from the host on each use rather than stored.
        /// </summary>
        private SsiRtkBase Rtk => host.Get<SsiRtkBase>();

        public void Dispose() => host.Dispose();

        private CorrectionDataSourceNTRIPSettings Ntrip(string mountPoint, List<IReadOnlyList<string[]>> sourceTables)
        {
            var source = (CorrectionDataSourceNTRIPSettings)Rtk.CreateCorrectionDataSource(CorrectionDataSourceType.NTRIP);
            source.MountPoint = mountPoint;
            // The callback always picks rows[1], the second row, so a table with fewer than two
            // rows would throw. Each call is logged, so a test can tell whether selection ran at
            // all.
            source.MountPointSelection = rows =>
            {
                sourceTables.Add(rows);
                return rows[1];
            };
            return source;
        }

        private SolutionType NextSolution()
        {
            // Clearing drops batches received earlier, and the first batch after that is discarded
            // too. The solution type therefore comes from at least the second batch after this
            // call.
            batches.Clear();
            batches.Next();
            return batches.Next().GetObservations().GetObservation<SolutionTypeObservation>(ObservationType.SolutionType).SolutionType;
        }

        [Fact]
        public void SurveyDeliversTheReferenceStationOnEachTickUntilItEnds()
        {
            Assert.Throws<ArgumentNullException>(() => Rtk.StartSurvey(null));
            var stations = new Received<ReferenceStationUpdateEventArgs>();
            Rtk.ReferenceStationUpdate += stations.Add;
            var sourceTables = new List<IReadOnlyList<string[]>>();
            var settings = new SurveySettings { CorrectionDataSource = Ntrip("MINE", sourceTables) };
            // Before any survey the mock reports an RTK fix and sends no reference station
            // updates.
            Assert.Equal(SolutionType.DifferentialRTKFix, NextSolution());
            Assert.True(stations.NoneWithin(300));

            // A non-empty mount point means selection must not run, which the still-empty source
            // table list confirms.
            Rtk.StartSurvey(settings);
            Assert.Equal(SurveyState.Surveying, Rtk.SurveyState);
            Assert.Same(settings, Rtk.SurveySettings);
            Assert.Equal("MINE", ((CorrectionDataSourceNTRIPSettings)settings.CorrectionDataSource).MountPoint);
            Assert.Empty(sourceTables);
            // The first update is expected to name the station NTRIP. Another must follow within
            // 300, the same window in which none arrived before the survey.
            Assert.Equal("NTRIP", stations.Next().ReferenceStation.Name);
            stations.Next(300);
            // While surveying, the solution drops from RTK fix to Inertial.
            Assert.Equal(SolutionType.Inertial, NextSolution());

            Rtk.EndSurvey();
            Assert.Equal(SurveyState.Idle, Rtk.SurveyState);
            // Updates raised before EndSurvey took effect are cleared, so only later ones count.
            stations.Clear();
            Assert.True(stations.NoneWithin(400));
        }

        [Fact]
        public void AnEmptyMountPointIsChosenFromTheSourceTable()
        {
            var sourceTables = new List<IReadOnlyList<string[]>>();
            // An empty mount point makes StartSurvey pass the source table to the selection
            // callback exactly once. rows[1] carries MOCK_MOUNT_POINT2 in its second column, and
            // that name is written back into the settings.
            CorrectionDataSourceNTRIPSettings source = Ntrip("", sourceTables);
            Rtk.StartSurvey(new SurveySettings { CorrectionDataSource = source });

            Assert.Equal(new[] { "MOCK_MOUNT_POINT1", "MOCK_MOUNT_POINT2" }, Assert.Single(sourceTables).Select(row => row[1]));
            Assert.Equal("MOCK_MOUNT_POINT2", source.MountPoint);
        }

        [Fact]
        public void EachListedTypeIsCreatedAndOthersAreRefused()
        {
            var links = new[]
            {
                LinkParameterType.BluetoothModem, LinkParameterType.ControllerInternet, LinkParameterType.ControllerModem, LinkParameterType.ExternalRadio,
                LinkParameterType.Internet, LinkParameterType.Modem, LinkParameterType.Radio, LinkParameterType.RTXSatellite
            };
            // The lists are compared in order, so reordering the mock's supported link types
            // breaks this assert.
            Assert.Equal(links, Rtk.ListSupportedLinkParameterTypes());
            Assert.All(links, link => Assert.Equal(link, Rtk.CreateLinkParameter(link).Type));
            // Plain Bluetooth is not in the list and is refused, unlike BluetoothModem.
            Assert.Throws<ArgumentException>(() => Rtk.CreateLinkParameter(LinkParameterType.Bluetooth));
            Assert.Equal(new[] { CorrectionDataSourceType.NTRIP }, Rtk.ListSupportedCorrectionDataSourceTypes(LinkParameterType.ControllerInternet));
            Assert.Equal(new[] { CorrectionDataSourceType.NTRIP, CorrectionDataSourceType.NTRIPWithVRSPosition }, Rtk.ListSupportedCorrectionDataSourceTypes(LinkParameterType.Modem));
            Assert.All(new[] { LinkParameterType.Radio, LinkParameterType.ExternalRadio }, link =>
                Assert.Equal(new[] { CorrectionDataSourceType.RadioRover, CorrectionDataSourceType.RadioBase }, Rtk.ListSupportedCorrectionDataSourceTypes(link)));
            // GSMInternal supports every feature type and RTXViaIp supports none.
            Assert.Equal(Enum.GetValues<RtkFeatureType>(), Rtk.ListSupportedRtkFeatureTypes(CorrectionDataSourceType.GSMInternal));
            Assert.Empty(Rtk.ListSupportedRtkFeatureTypes(CorrectionDataSourceType.RTXViaIp));

            var modem = (LinkParameterBluetoothModemSettings)Rtk.CreateLinkParameter(LinkParameterType.BluetoothModem);
            Assert.Equal("BrimetoMockMobilePhone", Assert.Single(modem.ListBluetoothDevices().Devices).Name);
            var radio = (LinkParameterInternalRadioSettings)Rtk.CreateLinkParameter(LinkParameterType.Radio);
            Assert.Equal(2, Assert.Single(radio.ListRadioChannels()).Number);
            var externalRadio = (LinkParameterExternalRadioSettings)Rtk.CreateLinkParameter(LinkParameterType.ExternalRadio);
            Assert.Equal(1, Assert.Single(externalRadio.ListRadioChannels(1, 38400, 8, 1, Parity.None)).Number);

            // Every feature type can be created with a matching Type; the cast integer value and
            // IPRover below throw ArgumentException instead.
            Assert.All(Enum.GetValues<RtkFeatureType>(), feature => Assert.Equal(feature, Rtk.CreateRtkFeature(feature).Type));
            Assert.Throws<ArgumentException>(() => Rtk.CreateRtkFeature((RtkFeatureType)9));
            Assert.All(Enum.GetValues<CorrectionDataSourceType>().Where(type => type != CorrectionDataSourceType.IPRover),
                type => Assert.Equal(type, Rtk.CreateCorrectionDataSource(type).Type));
            Assert.Throws<ArgumentException>(() => Rtk.CreateCorrectionDataSource(CorrectionDataSourceType.IPRover));

            // Two batches are awaited before creating the VRS and radio base sources, whose
            // coordinates must then lie within 0.00034 of the initial latitude.
            batches.Next();
            batches.Next();
            var vrs = (CorrectionDataSourceNTRIPWithVRSPositionSettings)Rtk.CreateCorrectionDataSource(CorrectionDataSourceType.NTRIPWithVRSPosition);
            var radioBase = (CorrectionDataSourceRadioBaseSettings)Rtk.CreateCorrectionDataSource(CorrectionDataSourceType.RadioBase);
            Assert.All(new[] { vrs.Coordinates, radioBase.Coordinates }, position => Assert.InRange(position.Latitude, 45.2 - 0.00034, 45.2 + 0.00034));

            // Neither datum transformation nor vertical adjustment is supported, and both create
            // calls return null rather than throwing.
            Assert.False(Rtk.IsDatumTransformationSupported() || Rtk.IsVerticalAdjustmentSupported());
            Assert.Null(Rtk.CreateDatumTransformation(true));
            Assert.Null(Rtk.CreateVerticalAdjustment(true));
        }
    }
}
