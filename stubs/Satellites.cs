// Stand-in for the Brimeto Precision SDK (not the real SDK): satellites, their updates and the satellite mask,
// written from what the driver calls.
using System;
using System.Collections.Generic;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Core.Common.Extensions;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Gnss.Satellites;

namespace Brimeto.Ssi.Interfaces.Gnss.Satellites
{
    public enum SatelliteType
    {
        GPS,
        SBAS,
        GLONASS,
        OMNISTAR,
        GALILEO,
        BEIDOU,
        QZSS,
        None,
        Galileo = GALILEO,
        BeiDou = BEIDOU
    }

    public interface ISatellite
    {
        SatelliteType SatelliteType { get; }
        int Number { get; }
        double Elevation { get; }
        bool Enabled { get; }
    }

    public interface ISatelliteContainer
    {
        IEnumerable<ISatellite> Satellites { get; }
    }

    public class SatelliteUpdateEventArgs : EventArgs
    {
        public SatelliteUpdateEventArgs(ISatelliteContainer satelliteContainer)
        {
            SatelliteContainer = satelliteContainer;
        }

        public ISatelliteContainer SatelliteContainer { get; }
    }

    public enum SatelliteMaskParameterType
    {
        MinElevation,
        TrackGps,
        TrackGlonass,
        TrackGalileo,
        TrackBeiDou,
        TrackQzss
    }

    public interface ISatelliteMaskParameter
    {
        SatelliteMaskParameterType Type { get; }
    }

    public interface ISatelliteMaskParameterMinElevation : ISatelliteMaskParameter
    {
        /// <summary>In degrees.</summary>
        double MinElevation { get; }
    }

    public interface ISatelliteMaskParameterTrackGPS : ISatelliteMaskParameter
    {
        bool TrackGPS { get; }
    }

    public interface ISatelliteMaskParameterTrackGlonass : ISatelliteMaskParameter
    {
        bool TrackGlonass { get; }
    }

    public interface ISatelliteMaskParameterTrackGalileo : ISatelliteMaskParameter
    {
        bool TrackGalileo { get; }
    }

    public interface ISatelliteMaskParameterTrackBeiDou : ISatelliteMaskParameter
    {
        bool TrackBeiDou { get; }
    }

    public interface ISatelliteMaskParameterTrackQZSS : ISatelliteMaskParameter
    {
        bool TrackQZSS { get; }
    }

    public class SatelliteMask
    {
        public SatelliteMask(List<ISatelliteMaskParameter> parameters)
        {
            Parameters = parameters;
        }

        public IReadOnlyList<ISatelliteMaskParameter> Parameters { get; }
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Satellites
{
    public abstract class SsiSatellitesBase : SsiStreamingInterfaceBase
    {
        protected SsiSatellitesBase()
            : base(StreamingState.Disabled)
        {
        }

        public event EventHandler<SatelliteUpdateEventArgs> SatellitesUpdate;

        public bool IsSupported(SatelliteMaskParameterType satelliteMaskParameterType)
        {
            return ListSupportedSatelliteMaskParameterTypes().IsSupported(satelliteMaskParameterType);
        }

        public abstract IEnumerable<SatelliteMaskParameterType> ListSupportedSatelliteMaskParameterTypes();

        public abstract ISatelliteMaskParameter CreateSatelliteMaskParameter(SatelliteMaskParameterType satelliteMaskParameterType);

        public abstract SatelliteMask GetSatelliteMask();

        public abstract void SetSatelliteMask(SatelliteMask satelliteMask);

        public abstract void StartSatelliteStreaming();

        public abstract void StopSatelliteStreaming();

        public abstract void SetSatelliteEnabled(ISatellite satellite, bool enabled);

        public abstract void ResetSatelliteTracking();

        public abstract IEnumerable<SatelliteType> ListSupportedSatelliteTypes();

        protected void OnSatellitesUpdate(ISatelliteContainer container)
        {
            SatellitesUpdate?.Invoke(this, new SatelliteUpdateEventArgs(container));
        }
    }

    public class Satellite : ISatellite
    {
        /// <summary>In radians.</summary>
        public double Elevation { get; set; }

        /// <summary>In radians.</summary>
        public double Azimuth { get; set; }

        public int Number { get; set; }
        public bool Enabled { get; set; }
        public SatelliteType SatelliteType { get; set; }
        public char SatelliteTypeChar { get; set; }
    }

    public class SatelliteMaskParameterMinElevation : ISatelliteMaskParameterMinElevation
    {
        private readonly double minimum;
        private readonly double maximum;
        private double minElevation;

        public SatelliteMaskParameterMinElevation(double minimum, double maximum)
        {
            this.minimum = minimum;
            this.maximum = maximum;
            minElevation = minimum;
        }

        public SatelliteMaskParameterType Type => SatelliteMaskParameterType.MinElevation;

        /// <summary>In degrees, within the limits the parameter was created with.</summary>
        public double MinElevation
        {
            get { return minElevation; }
            set
            {
                if (value < minimum || value > maximum)
                {
                    throw new ArgumentOutOfRangeException(nameof(MinElevation), value, "Minimum elevation is outside its limits.");
                }
                minElevation = value;
            }
        }
    }

    public class SatelliteMaskParameterTrackGPS : ISatelliteMaskParameterTrackGPS
    {
        public SatelliteMaskParameterType Type => SatelliteMaskParameterType.TrackGps;
        public bool TrackGPS { get; set; }
    }

    public class SatelliteMaskParameterTrackGlonass : ISatelliteMaskParameterTrackGlonass
    {
        public SatelliteMaskParameterType Type => SatelliteMaskParameterType.TrackGlonass;
        public bool TrackGlonass { get; set; }
    }

    public class SatelliteMaskParameterTrackGalileo : ISatelliteMaskParameterTrackGalileo
    {
        public SatelliteMaskParameterType Type => SatelliteMaskParameterType.TrackGalileo;
        public bool TrackGalileo { get; set; }
    }

    public class SatelliteMaskParameterTrackBeiDou : ISatelliteMaskParameterTrackBeiDou
    {
        public SatelliteMaskParameterType Type => SatelliteMaskParameterType.TrackBeiDou;
        public bool TrackBeiDou { get; set; }
    }

    public class SatelliteMaskParameterTrackQZSS : ISatelliteMaskParameterTrackQZSS
    {
        public SatelliteMaskParameterType Type => SatelliteMaskParameterType.TrackQzss;
        public bool TrackQZSS { get; set; }
    }
}
