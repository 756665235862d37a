/*
 * Simulates the RTK side of a GNSS receiver on top of a mock sensor and its simulator. The
 * constructor subscribes to two simulator events: coordinate observations refresh a cached
 * position, and reference station updates are forwarded through the inherited
 * OnReferenceStationUpdate. Capability queries give fixed answers, mapping link types to
 * correction source types and source types to RTK features. Factory methods build the matching
 * settings objects, some seeded with the cached position or a fixed list of correction formats.
 * StartSurvey and EndSurvey move SurveyState through its transitional states and start or stop
 * reference station processing in the simulator, and StartSurvey also keeps the settings it was
 * given.
 */
using System;
using Brimeto.Ssi.Driver.MockGnss;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk;
using Brimeto.Ssi.Interfaces.Gnss.Rtk;

namespace App.MockSatellites
{
    /// <summary>
    /// RTK functionality of a MockSensor, backed by the sensor's MockSimulator.
    /// </summary>
    class MockRtkReceiver : Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.SsiRtkBase
    {
        /// <summary>
        /// Sensor whose simulator feeds this receiver and whose ThrowSensorErrors guards most
        /// public calls.
        /// </summary>
        private readonly MockSensor mockSensor;

        /// <summary>
        /// Set only at the end of a StartSurvey that does not throw, and never cleared, so after
        /// EndSurvey it still returns the last survey's settings.
        /// </summary>
        private SurveySettings surveySettings;
        /// <summary>
        /// Latest position reported by the simulator, used to seed the position-based correction
        /// sources built in CreateCorrectionDataSource.
        /// </summary>
        private Brimeto.Ssi.Interfaces.Gnss.Coordinates currentCoordinates;

        public MockRtkReceiver(MockSensor sensor)
        {
            mockSensor = sensor;
            // Starts at (0, 0, 0) so that a correction source created before any coordinate
            // observation arrives still gets a position, namely the origin.
            currentCoordinates = new Brimeto.Ssi.Interfaces.Gnss.Coordinates(0.0, 0.0, 0.0);

            // subscribe to get the current coordinates
            mockSensor.Simulator.NewPositioningObservations += (sender, e) =>
            {
                // A batch of observations may hold no coordinate, and then the cached position
                // keeps its previous value rather than being reset.
                if (e.GetObservations().HasObservation<Brimeto.Ssi.Interfaces.Gnss.Positioning.ICoordinateObservation>(Brimeto.Ssi.Interfaces.Gnss.Positioning.ObservationType.Coordinate))
                {
                    currentCoordinates = e.GetObservations()
                                          .GetObservation<Brimeto.Ssi.Interfaces.Gnss.Positioning.ICoordinateObservation>(Brimeto.Ssi.Interfaces.Gnss.Positioning.ObservationType.Coordinate)
                                          .Coordinates;
                }
            };

            // subscribe to get reference station updates
            mockSensor.Simulator.NewReferenceStationUpdate += (sender, e) =>
            {
                // Hands the simulator's event on to the base class handler unchanged, so anything
                // subscribed through the base type receives the simulated reference station
                // updates.
                OnReferenceStationUpdate(sender, e);
            };
        }

        // Gets the current SurveySettings that where provided in StartSurvey, otherwise null
        public override SurveySettings SurveySettings
        {
            get
            {
                return surveySettings;
            }
        }

        // Lists the LinkParameterTypes supported by MockSensor
        public override System.Collections.Generic.IEnumerable<LinkParameterType> ListSupportedLinkParameterTypes()
        {
            // This is an iterator, so the sensor error check runs when enumeration begins, not
            // when the method is called.
            mockSensor.ThrowSensorErrors();

            // The list is fixed and does not depend on sensor state. Bluetooth is not among these
            // values, although the next method still answers for it.
            yield return LinkParameterType.BluetoothModem;
            yield return LinkParameterType.ControllerInternet;
            yield return LinkParameterType.ControllerModem;
            yield return LinkParameterType.ExternalRadio;
            yield return LinkParameterType.Internet;
            yield return LinkParameterType.Modem;
            yield return LinkParameterType.Radio;
            yield return LinkParameterType.RTXSatellite;
        }

        // Lists the CorrectionDataSourceTypes of a given LinkParameterType, supported by MockSensor
        public override System.Collections.Generic.IEnumerable<CorrectionDataSourceType> ListSupportedCorrectionDataSourceTypes(LinkParameterType linkParameterType)
        {
            // As with the previous method, errors surface only once the caller starts enumerating.
            mockSensor.ThrowSensorErrors();

            // Each link type maps to fixed source types. For example, Radio yields RadioRover and
            // then RadioBase, and ControllerInternet yields only NTRIP. Any value without a case
            // yields an empty sequence rather than throwing.
            switch (linkParameterType)
            {
                case LinkParameterType.Internet:
                case LinkParameterType.Modem:
                case LinkParameterType.ControllerModem:
                case LinkParameterType.BluetoothModem:
                    yield return CorrectionDataSourceType.NTRIP;
                    yield return CorrectionDataSourceType.NTRIPWithVRSPosition;
                    break;

                case LinkParameterType.Radio:
                case LinkParameterType.ExternalRadio:
                    yield return CorrectionDataSourceType.RadioRover;
                    yield return CorrectionDataSourceType.RadioBase;
                    break;

                case LinkParameterType.ControllerInternet:
                    yield return CorrectionDataSourceType.NTRIP;
                    break;

                case LinkParameterType.Bluetooth:
                    yield return CorrectionDataSourceType.GSMInternal;
                    break;

                case LinkParameterType.RTXSatellite:
                    yield return CorrectionDataSourceType.RTXViaSatellite;
                    break;
            }
        }

        // Lists the RtkFeatures of a given CorrectionDataSourceType, supported by MockSensor
        public override System.Collections.Generic.IEnumerable<RtkFeatureType> ListSupportedRtkFeatureTypes(CorrectionDataSourceType correctionDataSourceType)
        {
            // Only the six source types listed here report features, all three of them. RadioBase,
            // the RTX sources and any other value yield an empty sequence. Unlike the two listings
            // above, this one makes no sensor error check.
            switch (correctionDataSourceType)
            {
                case CorrectionDataSourceType.NTRIP:
                case CorrectionDataSourceType.GSMInternal:
                case CorrectionDataSourceType.GSMExternal:
                case CorrectionDataSourceType.RadioRover:
                case CorrectionDataSourceType.NTRIPWithVRSPosition:
                case CorrectionDataSourceType.IPRover:
                    yield return RtkFeatureType.XFill;
                    yield return RtkFeatureType.PPP;
                    yield return RtkFeatureType.UserIdentification;
                    break;
            }
        }

        // Creates the LinkParameter of a given LinkParameterType for MockSensor
        public override ILinkParameter CreateLinkParameter(LinkParameterType linkParameterType)
        {
            // Types that IsSupported rejects throw here. The default branch below catches values
            // that pass that check but have no case.
            if (!IsSupported(linkParameterType))
            {
                throw new ArgumentException("Given link parameter type is not supported.", "link parameter type");
            }

            switch (linkParameterType)
            {
                case LinkParameterType.Internet:
                    return new LinkParameterInternalInternetSettings();

                case LinkParameterType.ControllerInternet:
                    // The controller-internet settings take a callback, and this receiver has no
                    // action to run in it.
                    return new LinkParameterControllerInternetSettings(() =>
                    {
                        // nothing to do
                    });

                case LinkParameterType.Modem:
                    return new LinkParameterInternalModemSettings();

                case LinkParameterType.BluetoothModem:
                    // The method group is passed so the device list is built when the settings
                    // object calls for it, not when the parameter is created.
                    return new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.LinkParameterBluetoothModemSettings(GetBluetoothDevices);

                case LinkParameterType.ControllerModem:
                    return new LinkParameterControllerModemSettings();

                case LinkParameterType.Radio:
                    return new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.LinkParameterInternalRadioSettings(GetInternalRadioChannels);

                case LinkParameterType.ExternalRadio:
                    return new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.LinkParameterExternalRadioSettings(GetExternalRadioChannels);

                case LinkParameterType.Bluetooth:
                    return new LinkParameterInternalBluetoothSettings();

                case LinkParameterType.RTXSatellite:
                    return new LinkParameterRTXSatelliteSettings();

                default:
                    throw new ArgumentException("Invalid link parameter type.", "link parameter type");
            }
        }

        // Gets all supported Bluetooth devices
        private BluetoothDeviceListContainer GetBluetoothDevices()
        {
            // Always returns one fixed device, whatever the sensor state.
            var bluetoothDevices = new System.Collections.Generic.List<IBluetoothDevice>();

            bluetoothDevices.Add(new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.BluetoothDevice("0815", "BrimetoMockMobilePhone"));

            return new BluetoothDeviceListContainer(bluetoothDevices);
        }

        // gets the supported radio channels
        private System.Collections.Generic.IEnumerable<IRadioChannel> GetInternalRadioChannels()
        {
            // One fixed internal channel, built anew on each call.
            var ret = new System.Collections.Generic.List<IRadioChannel>();

            ret.Add(new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.RadioChannel(2, 99.99, true));

            return ret;
        }

        // gets the supported radio channels
        private System.Collections.Generic.IEnumerable<IRadioChannel> GetExternalRadioChannels(int port, int baudRate, int dataBits, int stopBits, Brimeto.Ssi.Interfaces.Parity parity)
        {
            // The serial port arguments are ignored, and channel 1 is returned whatever port, baud
            // rate or framing is given.
            var ret = new System.Collections.Generic.List<IRadioChannel>();

            ret.Add(new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.RadioChannel(1, 99.99, true));

            return ret;
        }

        // Creates the RtkFeature of a given RtkFeatureType for MockSensor
        public override IRtkFeature CreateRtkFeature(RtkFeatureType rtkFeatureType)
        {
            // Each supported feature type gets a new default-configured object. Any other value
            // throws ArgumentException.
            switch (rtkFeatureType)
            {
                case RtkFeatureType.XFill:
                    return new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.RtkFeatureXFill();

                case RtkFeatureType.PPP:
                    return new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.RtkFeaturePPP();

                case RtkFeatureType.UserIdentification:
                    return new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.RtkFeatureUserIdentification();

                default:
                    throw new ArgumentException("The given RTK feature type is not supported.", "Rtk feature type");
            }
        }

        // Starts a survey on MockSensor, provided the SurveySettings
        public override void StartSurvey(SurveySettings settings)
        {
            // This check comes before the sensor error check, so a null argument is reported even
            // when the sensor is faulted.
            if (null == settings)
            {
                throw new ArgumentNullException("Settings");
            }

            mockSensor.ThrowSensorErrors();

            // Starting is set before the NTRIP setup and simulator call. If either throws, the
            // state stays Starting and surveySettings keeps its earlier value.
            SurveyState = SurveyState.Starting;

            // request the mount points if none is set
            var ntripSettings = (settings.CorrectionDataSource as Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.CorrectionDataSourceNTRIPSettings);
            // The as cast gives null for sources whose settings are not of the NTRIP settings
            // type, and for those the mount point step is skipped.
            if (null != ntripSettings)
            {
                // A mount point the caller has already chosen is kept. Only an empty or null one
                // triggers the request.
                if (String.IsNullOrEmpty(ntripSettings.MountPoint))
                {
                    // The callback supplies two fixed table rows of three strings each, and
                    // RequestMountPoint decides what to do with them.
                    ntripSettings.RequestMountPoint(() =>
                        {
                            return new[]
                            {
                                new[] { "STR", "MOCK_MOUNT_POINT1", "RTCM" },
                                new[] { "STR", "MOCK_MOUNT_POINT2", "CMR" }
                            };
                        });
                }
            }

            // start processing the correction data source
            this.mockSensor.Simulator.ProcessReferenceStation(settings.CorrectionDataSource.Type.ToString());

            // Surveying is set only after the simulator has accepted the source, so callers that
            // watch SurveyState do not see it before processing has started.
            SurveyState = SurveyState.Surveying;

            // Stored last, so SurveySettings exposes these settings only once the survey is
            // running.
            this.surveySettings = settings;
        }

        // Stops a survey on MockSensor
        public override void EndSurvey()
        {
            // A faulted sensor throws before any state change, so the survey keeps its current
            // state.
            mockSensor.ThrowSensorErrors();

            // The transitional Stopping state brackets the simulator call in the same way Starting
            // brackets it in StartSurvey.
            SurveyState = SurveyState.Stopping;

            this.mockSensor.Simulator.StopReferenceStation();

            SurveyState = SurveyState.Idle;
        }

        //Disconnect the correction source
        public override void DisconnectCorrectionSource(LinkParameterType linkParameterType)
        {
            // Returns at once for every link type, so it has no effect on the simulator or on
            // SurveyState.
            return;
        }

        //Create the CorrectionDataSource.
        public override ICorrectionDataSource CreateCorrectionDataSource(CorrectionDataSourceType correctionDataSourceType)
        {
            // NTRIP and GSM sources get the GetSupported formats, and radio sources get the
            // GetRadioSupported formats. The RTX and PPP service sources take no format list.
            switch (correctionDataSourceType)
            {
                case CorrectionDataSourceType.NTRIP:
                    return new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.CorrectionDataSourceNTRIPSettings(GetSupported());

                case CorrectionDataSourceType.NTRIPWithVRSPosition:
                    // Gets the position cached at call time, e.g. (0, 0, 0) if no coordinate
                    // observation has arrived yet. Later observations do not change a source that
                    // has already been created.
                    return new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.CorrectionDataSourceNTRIPWithVRSPositionSettings(GetSupported(), currentCoordinates);

                case CorrectionDataSourceType.GSMInternal:
                    return new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.CorrectionDataSourceGSMInternalSettings(GetSupported());
                case CorrectionDataSourceType.GSMExternal:
                    return new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.CorrectionDataSourceGSMExternalSettings(GetSupported());

                case CorrectionDataSourceType.RadioRover:
                    return new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.CorrectionDataSourceRadioRoverSettings(GetRadioSupported());

                case CorrectionDataSourceType.RadioBase:
                    // The base station position is set through the initializer from the same
                    // cached value, so it reflects the last observation before this call.
                    return new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.CorrectionDataSourceRadioBaseSettings(GetRadioSupported())
                    {
                        Coordinates = currentCoordinates
                    };

                case CorrectionDataSourceType.RTXViaSatellite:
                    return new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.CorrectionDataSourceRtxViaSatelliteSettings();

                case CorrectionDataSourceType.RTXViaIp:
                    return new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.CorrectionDataSourceRtxViaIpSettings();

                case CorrectionDataSourceType.PPPService:
                    return new Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk.CorrectionDataSourcePPPServiceSettings();

                default:
                    // Types that have no case here, such as IPRover, throw even though
                    // ListSupportedRtkFeatureTypes reports features for them.
                    throw new System.ArgumentException("Invalid correction data source type", "Correction data source type");
            }
        }

        // Returns the supported reference frame epochs of MockSensor
        private System.Collections.Generic.IEnumerable<ReferenceFrameEpoch> GetSupportedReferenceFrameEpochs()
        {
            // Yields the single epoch the mock reports.
            yield return ReferenceFrameEpoch.Epoch_2010;
        }

        // Returns the supported correction data formats of MockSensor
        // List has to be sorted ascending by CorrectionDataFormat enum value
        private System.Collections.Generic.IEnumerable<CorrectionDataFormat> GetRadioSupported()
        {
            // Six formats are yielded in a fixed order, and the comment above requires that order
            // to follow the enum values.
            yield return CorrectionDataFormat.RTCM_20;
            yield return CorrectionDataFormat.RTCM_21;
            yield return CorrectionDataFormat.RTCM_30;
            yield return CorrectionDataFormat.CMR;
            yield return CorrectionDataFormat.LG_FLIP;
            yield return CorrectionDataFormat.LG_ASCII;
        }

        // Returns the currently active tectonic plates
        private System.Collections.Generic.IEnumerable<TectonicPlateInfo> GetTectonicPlates(Brimeto.Ssi.Interfaces.Gnss.Coordinates coordinates)
        {
            // Ignores the coordinates given and always reports one plate, at distance 0.0 and with
            // the point inside it.
            yield return new TectonicPlateInfo()
            {
                Distance = 0.0,
                Inside = true,
                TectonicPlate = TectonicPlate.NorthAmerican
            };
        }

        // Returns the supported correction data formats of MockSensor
        // List has to be sorted ascending by CorrectionDataFormat enum value
        private System.Collections.Generic.IEnumerable<CorrectionDataFormat> GetSupported()
        {
            // The same ascending-order rule applies to this list as to the radio formats above.
            yield return CorrectionDataFormat.CMR_Plus;
            yield return CorrectionDataFormat.BrimetoSpectra;
            yield return CorrectionDataFormat.BrimetoProprietary;
        }

        // Returns the supported reference frames of MockSensor
        private System.Collections.Generic.IEnumerable<ReferenceFrame> GetSupportedReferenceFrames()
        {
            // Yields the single reference frame the mock reports.
            yield return ReferenceFrame.ITRF2008;
        }

        // Lists the each source's RTK datum transformation capability of MockSensor
        public override bool IsDatumTransformationSupported()
        {
            // Always false, so datum transformation is reported as unavailable.
            return false;
        }

        // Attempts to create the RTK datum transformation if it were supported
        public override Brimeto.Ssi.Interfaces.Gnss.Rtk.IDatumTransformationTimeDependent CreateDatumTransformation(bool useLocalSettings)
        {
            // Returns null whatever useLocalSettings is, in line with the false answer from
            // IsDatumTransformationSupported.
            return null;
        }

        // Lists the each source's RTK vertical adjustment capability of MockSensor
        public override bool IsVerticalAdjustmentSupported()
        {
            // Always false, so vertical adjustment is reported as unavailable.
            return false;
        }

        // Attempts to create the RTK vertical adjustment if it were supported
        public override Brimeto.Ssi.Interfaces.Gnss.Rtk.IVerticalAdjustment CreateVerticalAdjustment(bool useLocalSettings)
        {
            // Returns null whatever useLocalSettings is, in line with the false answer from
            // IsVerticalAdjustmentSupported.
            return null;
        }
    }
}
