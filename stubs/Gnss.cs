// Stand-in for the Brimeto Precision SDK (not the real SDK): coordinates, antenna, option code, NMEA output,
// RTX quick start and electronic bubble, written from what the driver calls.
using System;
using System.Collections.Generic;
using Brimeto.Ssi.DriverCommon.Core.Common.Extensions;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Gnss;
using Brimeto.Ssi.Interfaces.Gnss.Antenna;
using Brimeto.Ssi.Interfaces.Gnss.ElectronicBubble;
using Brimeto.Ssi.Interfaces.Gnss.NMEAOutput;
using Brimeto.Ssi.Interfaces.Gnss.RtxQuickStart;

namespace Brimeto.Ssi.Interfaces.Gnss
{
    public class Coordinates
    {
        public Coordinates(double latitude, double longitude, double height)
        {
            Latitude = latitude;
            Longitude = longitude;
            Height = height;
        }

        public double Latitude { get; }
        public double Longitude { get; }
        public double Height { get; }
    }

    public class CalibrationAgeInformation
    {
        public CalibrationAgeInformation(DateTime time, int calibrationHours)
        {
            Time = time;
            CalibrationHours = calibrationHours;
        }

        public DateTime Time { get; }
        public int CalibrationHours { get; }
    }
}

namespace Brimeto.Ssi.Interfaces.Gnss.Antenna
{
    public enum AntennaType
    {
        Internal,
        External
    }

    public enum MeasurementMethod
    {
        AntennaPhaseCenter,
        BottomOfAntennaMount,
        SlantToBumper
    }

    public interface IAntenna
    {
        AntennaType Type { get; }
        AntennaHeightConfiguration HeightConfiguration { get; }
    }

    public class AntennaHeightConfiguration
    {
        public AntennaHeightConfiguration(double height, MeasurementMethod measurementMethod)
        {
            Height = height;
            MeasurementMethod = measurementMethod;
        }

        public double Height { get; }
        public MeasurementMethod MeasurementMethod { get; }
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Antenna
{
    public abstract class SsiAntennaBase : ISsiInterface
    {
        public bool IsSupported(AntennaType type)
        {
            return ListSupportedAntennaTypes().IsSupported(type);
        }

        public abstract IAntenna GetAntenna(AntennaType type);

        public abstract IEnumerable<AntennaType> ListSupportedAntennaTypes();

        public abstract void SetAntenna(IAntenna antenna);
    }

    /// <summary>An antenna of either type, with its id, serial number and height.</summary>
    public abstract class AntennaBase : IAntenna
    {
        protected AntennaBase(AntennaType type, int id, string serialNumber, AntennaHeightConfiguration heightConfiguration)
        {
            Type = type;
            ID = id;
            SerialNumber = serialNumber;
            HeightConfiguration = heightConfiguration;
        }

        public AntennaType Type { get; }
        public int ID { get; }
        public string SerialNumber { get; }
        public AntennaHeightConfiguration HeightConfiguration { get; }
    }

    public class AntennaExternal : AntennaBase
    {
        public AntennaExternal(int id, string serialNumber, AntennaHeightConfiguration heightConfiguration,
            IEnumerable<MeasurementMethod> supportedMeasurementMethods, double radius)
            : base(AntennaType.External, id, serialNumber, heightConfiguration)
        {
        }
    }

    public class AntennaInternal : AntennaBase
    {
        public AntennaInternal(int id, string serialNumber, AntennaHeightConfiguration heightConfiguration,
            IEnumerable<MeasurementMethod> supportedMeasurementMethods, double radius)
            : base(AntennaType.Internal, id, serialNumber, heightConfiguration)
        {
        }
    }
}

namespace Brimeto.Ssi.Interfaces.Gnss.NMEAOutput
{
    public enum NmeaDevicePort
    {
        BluetoothOne,
        BluetoothTwo,
        BluetoothThree,
        SerialOne,
        SerialTwo
    }

    public interface INmeaOutputSettings
    {
        NmeaDevicePort Port { get; }
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Gnss.NMEA
{
    public abstract class SsiNmeaOutputBetaBase : ISsiInterface
    {
        public abstract IEnumerable<NmeaDevicePort> ListSupportedNmeaDevicePort();

        public abstract void ConfigureNmeaOutput(INmeaOutputSettings outputSettings);

        public abstract INmeaOutputSettings CreateNmeaOutputSettings(NmeaDevicePort nmeaDevicePort);
    }

    public class OutputSettings : INmeaOutputSettings
    {
        public OutputSettings(NmeaDevicePort port)
        {
            Port = port;
        }

        public NmeaDevicePort Port { get; }
    }
}

namespace Brimeto.Ssi.Interfaces.Gnss.RtxQuickStart
{
    public enum RtxInitializationState
    {
        NotInitialized,
        Initializing,
        Initialized
    }
}

namespace Brimeto.Ssi.Interfaces.Gnss.ElectronicBubble
{
    public enum MotionSensorState
    {
        NotSupported,
        IN_PROGRESS
    }

    public class TiltValues
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class TiltValuesChangedEventArgs : EventArgs
    {
        public TiltValuesChangedEventArgs(TiltValues tiltValues)
        {
            TiltValues = tiltValues;
        }

        public TiltValues TiltValues { get; }
    }

    public class ElectronicBubbleStateChangedEventArgs : EventArgs
    {
        public ElectronicBubbleStateChangedEventArgs(MotionSensorState electronicBubbleState)
        {
            ElectronicBubbleState = electronicBubbleState;
        }

        public MotionSensorState ElectronicBubbleState { get; }
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Gnss
{
    public abstract class SsiOptionCodeBase : ISsiInterface
    {
        public abstract void InstallOptionCode(string code);
    }

    public abstract class SsiRtxQuickStartBetaBase : ISsiInterface
    {
        public RtxInitializationState CurrentState { get; protected set; } = RtxInitializationState.NotInitialized;

        public abstract void InitRtxReferencePosition(Coordinates coordinates);

        public abstract void CompleteInitialization();

        public abstract void CancelInitRtxReferencePosition();
    }

    public abstract class SsiElectronicBubbleBase : ISsiInterface
    {
        protected SsiElectronicBubbleBase(MotionSensorState electronicBubbleState)
        {
        }

        public event EventHandler<TiltValuesChangedEventArgs> TiltValuesChanged;

        public event EventHandler<ElectronicBubbleStateChangedEventArgs> ElectronicBubbleStateChanged;

        public StreamingState StreamingState { get; protected set; }

        public abstract TiltValues GetTiltValues();

        public abstract void StartStreamingTiltValues();

        public abstract void StopStreamingTiltValues();

        /// <summary>Runs a tilt calibration with the given limit in hours.</summary>
        public abstract void StartCalibration(int hoursLimit);

        /// <summary>Cancels the calibration under way.</summary>
        public abstract void CancelCalibration();

        public abstract void SetCalibrationAgeLimit(int calibrationAgeLimit);

        public abstract CalibrationAgeInformation GetCalibrationAgeInformation();

        protected void OnTiltValuesChanged(TiltValues tiltValues)
        {
            TiltValuesChanged?.Invoke(this, new TiltValuesChangedEventArgs(tiltValues));
        }

        protected void OnElectronicBubbleStateChanged(MotionSensorState state)
        {
            ElectronicBubbleStateChanged?.Invoke(this, new ElectronicBubbleStateChangedEventArgs(state));
        }
    }
}
