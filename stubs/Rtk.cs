// Stand-in for the Brimeto Precision SDK (not the real SDK): RTK survey, its link parameters, correction
// sources and features, written from what the driver calls.
using System;
using System.Collections.Generic;
using Brimeto.Ssi.DriverCommon.Core.Common.Extensions;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Gnss;
using Brimeto.Ssi.Interfaces.Gnss.Rtk;

namespace Brimeto.Ssi.Interfaces.Gnss.Rtk
{
    public enum LinkParameterType
    {
        Internet,
        ControllerInternet,
        Modem,
        BluetoothModem,
        ControllerModem,
        Radio,
        ExternalRadio,
        Bluetooth,
        RTXSatellite
    }

    public enum CorrectionDataSourceType
    {
        NTRIP,
        NTRIPWithVRSPosition,
        GSMInternal,
        GSMExternal,
        RadioRover,
        RadioBase,
        RTXViaSatellite,
        RTXViaIp,
        PPPService,
        IPRover
    }

    public enum RtkFeatureType
    {
        XFill,
        PPP,
        UserIdentification
    }

    public enum SurveyState
    {
        Idle,
        Starting,
        Surveying,
        Stopping
    }

    public enum CorrectionDataFormat
    {
        RTCM_20,
        RTCM_21,
        RTCM_30,
        CMR,
        CMR_Plus,
        LG_FLIP,
        LG_ASCII,
        BrimetoSpectra,
        BrimetoProprietary
    }

    public enum ReferenceFrameEpoch
    {
        Epoch_2010
    }

    public enum ReferenceFrame
    {
        ITRF2008
    }

    public enum TectonicPlate
    {
        NorthAmerican
    }

    public interface ILinkParameter
    {
        LinkParameterType Type { get; }
    }

    public interface IRtkFeature
    {
        RtkFeatureType Type { get; }
    }

    public interface ICorrectionDataSource
    {
        CorrectionDataSourceType Type { get; }
    }

    public interface IBluetoothDevice
    {
        string Name { get; }
    }

    public interface IRadioChannel
    {
        int Number { get; }
    }

    public interface IDatumTransformationTimeDependent
    {
    }

    public interface IVerticalAdjustment
    {
    }

    /// <summary>What a survey is started with.</summary>
    public class SurveySettings
    {
        public ICorrectionDataSource CorrectionDataSource { get; set; }
    }

    public class TectonicPlateInfo
    {
        public double Distance { get; set; }
        public bool Inside { get; set; }
        public TectonicPlate TectonicPlate { get; set; }
    }

    public class ReferenceStation
    {
        public ReferenceStation(Coordinates coordinates, string name, int id, double distance, string description)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class ReferenceStationUpdateEventArgs : EventArgs
    {
        public ReferenceStationUpdateEventArgs(ReferenceStation referenceStation)
        {
            ReferenceStation = referenceStation;
        }

        public ReferenceStation ReferenceStation { get; }
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Rtk
{
    public abstract class SsiRtkBase : ISsiInterface
    {
        public SurveyState SurveyState { get; protected set; } = SurveyState.Idle;

        public abstract SurveySettings SurveySettings { get; }

        public event EventHandler<ReferenceStationUpdateEventArgs> ReferenceStationUpdate;

        public bool IsSupported(LinkParameterType linkParameterType)
        {
            return ListSupportedLinkParameterTypes().IsSupported(linkParameterType);
        }

        public abstract IEnumerable<LinkParameterType> ListSupportedLinkParameterTypes();

        public abstract IEnumerable<CorrectionDataSourceType> ListSupportedCorrectionDataSourceTypes(LinkParameterType linkParameterType);

        public abstract IEnumerable<RtkFeatureType> ListSupportedRtkFeatureTypes(CorrectionDataSourceType correctionDataSourceType);

        public abstract ILinkParameter CreateLinkParameter(LinkParameterType linkParameterType);

        public abstract IRtkFeature CreateRtkFeature(RtkFeatureType rtkFeatureType);

        public abstract ICorrectionDataSource CreateCorrectionDataSource(CorrectionDataSourceType correctionDataSourceType);

        public abstract void StartSurvey(SurveySettings settings);

        public abstract void EndSurvey();

        public abstract void DisconnectCorrectionSource(LinkParameterType linkParameterType);

        public abstract bool IsDatumTransformationSupported();

        public abstract IDatumTransformationTimeDependent CreateDatumTransformation(bool useLocalSettings);

        public abstract bool IsVerticalAdjustmentSupported();

        public abstract IVerticalAdjustment CreateVerticalAdjustment(bool useLocalSettings);

        protected void OnReferenceStationUpdate(object sender, ReferenceStationUpdateEventArgs e)
        {
            ReferenceStationUpdate?.Invoke(sender, e);
        }
    }

    public class LinkParameterInternalInternetSettings : ILinkParameter
    {
        public LinkParameterType Type => LinkParameterType.Internet;
    }

    public class LinkParameterControllerInternetSettings : ILinkParameter
    {
        /// <param name="connect">What the controller runs to open its internet connection; the stand-in opens none.</param>
        public LinkParameterControllerInternetSettings(Action connect)
        {
        }

        public LinkParameterType Type => LinkParameterType.ControllerInternet;
    }

    public class LinkParameterInternalModemSettings : ILinkParameter
    {
        public LinkParameterType Type => LinkParameterType.Modem;
    }

    public class LinkParameterBluetoothModemSettings : ILinkParameter
    {
        private readonly Func<BluetoothDeviceListContainer> listDevices;

        public LinkParameterBluetoothModemSettings(Func<BluetoothDeviceListContainer> listDevices)
        {
            this.listDevices = listDevices;
        }

        public LinkParameterType Type => LinkParameterType.BluetoothModem;

        public BluetoothDeviceListContainer ListBluetoothDevices()
        {
            return listDevices();
        }
    }

    public class LinkParameterControllerModemSettings : ILinkParameter
    {
        public LinkParameterType Type => LinkParameterType.ControllerModem;
    }

    public class LinkParameterInternalRadioSettings : ILinkParameter
    {
        private readonly Func<IEnumerable<IRadioChannel>> listChannels;

        public LinkParameterInternalRadioSettings(Func<IEnumerable<IRadioChannel>> listChannels)
        {
            this.listChannels = listChannels;
        }

        public LinkParameterType Type => LinkParameterType.Radio;

        public IEnumerable<IRadioChannel> ListRadioChannels()
        {
            return listChannels();
        }
    }

    public class LinkParameterExternalRadioSettings : ILinkParameter
    {
        private readonly Func<int, int, int, int, Parity, IEnumerable<IRadioChannel>> listChannels;

        public LinkParameterExternalRadioSettings(Func<int, int, int, int, Parity, IEnumerable<IRadioChannel>> listChannels)
        {
            this.listChannels = listChannels;
        }

        public LinkParameterType Type => LinkParameterType.ExternalRadio;

        /// <summary>The channels of the radio on the given serial port.</summary>
        public IEnumerable<IRadioChannel> ListRadioChannels(int port, int baudRate, int dataBits, int stopBits, Parity parity)
        {
            return listChannels(port, baudRate, dataBits, stopBits, parity);
        }
    }

    public class LinkParameterInternalBluetoothSettings : ILinkParameter
    {
        public LinkParameterType Type => LinkParameterType.Bluetooth;
    }

    public class LinkParameterRTXSatelliteSettings : ILinkParameter
    {
        public LinkParameterType Type => LinkParameterType.RTXSatellite;
    }

    public class BluetoothDeviceListContainer
    {
        public BluetoothDeviceListContainer(List<IBluetoothDevice> devices)
        {
            Devices = devices;
        }

        public IReadOnlyList<IBluetoothDevice> Devices { get; }
    }

    public class BluetoothDevice : IBluetoothDevice
    {
        public BluetoothDevice(string address, string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class RadioChannel : IRadioChannel
    {
        public RadioChannel(int number, double frequency, bool isAvailable)
        {
            Number = number;
        }

        public int Number { get; }
    }

    public class RtkFeatureXFill : IRtkFeature
    {
        public RtkFeatureType Type => RtkFeatureType.XFill;
    }

    public class RtkFeaturePPP : IRtkFeature
    {
        public RtkFeatureType Type => RtkFeatureType.PPP;
    }

    public class RtkFeatureUserIdentification : IRtkFeature
    {
        public RtkFeatureType Type => RtkFeatureType.UserIdentification;
    }

    /// <summary>A correction source of the given type.</summary>
    public abstract class CorrectionDataSourceSettings : ICorrectionDataSource
    {
        protected CorrectionDataSourceSettings(CorrectionDataSourceType type, IEnumerable<CorrectionDataFormat> supportedFormats)
        {
            Type = type;
        }

        public CorrectionDataSourceType Type { get; }
    }

    public class CorrectionDataSourceNTRIPSettings : CorrectionDataSourceSettings
    {
        public CorrectionDataSourceNTRIPSettings(IEnumerable<CorrectionDataFormat> supportedFormats)
            : base(CorrectionDataSourceType.NTRIP, supportedFormats)
        {
        }

        public string MountPoint { get; set; }

        /// <summary>Set by the caller: gets the source table's rows (type, mount point, format) and returns the chosen row.</summary>
        public Func<IReadOnlyList<string[]>, string[]> MountPointSelection { get; set; }

        /// <summary>Asks for the source table and keeps the mount point of the row the selection handler chooses.</summary>
        public void RequestMountPoint(Func<string[][]> requestSourceTable)
        {
            string[] chosen = MountPointSelection?.Invoke(requestSourceTable());
            if (chosen != null)
            {
                MountPoint = chosen[1];
            }
        }
    }

    public class CorrectionDataSourceNTRIPWithVRSPositionSettings : CorrectionDataSourceSettings
    {
        public CorrectionDataSourceNTRIPWithVRSPositionSettings(IEnumerable<CorrectionDataFormat> supportedFormats, Coordinates coordinates)
            : base(CorrectionDataSourceType.NTRIPWithVRSPosition, supportedFormats)
        {
            Coordinates = coordinates;
        }

        public Coordinates Coordinates { get; }
    }

    public class CorrectionDataSourceGSMInternalSettings : CorrectionDataSourceSettings
    {
        public CorrectionDataSourceGSMInternalSettings(IEnumerable<CorrectionDataFormat> supportedFormats)
            : base(CorrectionDataSourceType.GSMInternal, supportedFormats)
        {
        }
    }

    public class CorrectionDataSourceGSMExternalSettings : CorrectionDataSourceSettings
    {
        public CorrectionDataSourceGSMExternalSettings(IEnumerable<CorrectionDataFormat> supportedFormats)
            : base(CorrectionDataSourceType.GSMExternal, supportedFormats)
        {
        }
    }

    public class CorrectionDataSourceRadioRoverSettings : CorrectionDataSourceSettings
    {
        public CorrectionDataSourceRadioRoverSettings(IEnumerable<CorrectionDataFormat> supportedFormats)
            : base(CorrectionDataSourceType.RadioRover, supportedFormats)
        {
        }
    }

    public class CorrectionDataSourceRadioBaseSettings : CorrectionDataSourceSettings
    {
        public CorrectionDataSourceRadioBaseSettings(IEnumerable<CorrectionDataFormat> supportedFormats)
            : base(CorrectionDataSourceType.RadioBase, supportedFormats)
        {
        }

        public Coordinates Coordinates { get; set; }
    }

    public class CorrectionDataSourceRtxViaSatelliteSettings : ICorrectionDataSource
    {
        public CorrectionDataSourceType Type => CorrectionDataSourceType.RTXViaSatellite;
    }

    public class CorrectionDataSourceRtxViaIpSettings : ICorrectionDataSource
    {
        public CorrectionDataSourceType Type => CorrectionDataSourceType.RTXViaIp;
    }

    public class CorrectionDataSourcePPPServiceSettings : ICorrectionDataSource
    {
        public CorrectionDataSourceType Type => CorrectionDataSourceType.PPPService;
    }
}
