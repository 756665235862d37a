// Stand-in for the Brimeto Precision SDK (not the real SDK): positioning, its observations and parameters,
// written from what the driver and the host example call.
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Core.Common.Extensions;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Positioning;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Gnss;
using Brimeto.Ssi.Interfaces.Gnss.Positioning;

namespace Brimeto.Ssi.Interfaces.Gnss.Positioning
{
    public enum ObservationType
    {
        Coordinate,
        SolutionType,
        DilutionOfPrecision,
        Precision,
        Satellites,
        GpsTime
    }

    public enum SolutionType
    {
        DifferentialRTKFix,
        Inertial
    }

    public enum MotionState
    {
        Static,
        Kinematic
    }

    public interface IObservation
    {
        ObservationType ObservationType { get; }
    }

    public interface ICoordinateObservation : IObservation
    {
        Coordinates Coordinates { get; }
    }

    public class PositioningObservationEventArgs : EventArgs
    {
        private readonly ObservationContainer observations;

        public PositioningObservationEventArgs(ObservationContainer observations)
        {
            this.observations = observations;
        }

        public ObservationContainer GetObservations()
        {
            return observations;
        }
    }

    public enum PositioningParameterType
    {
        MotionState
    }

    public interface IPositioningParameter
    {
        PositioningParameterType Type { get; }
    }

    /// <summary>What positioning is started with.</summary>
    public class PositioningSettings
    {
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Positioning
{
    public abstract class SsiPositioningBase : SsiStreamingInterfaceBase
    {
        protected SsiPositioningBase(ISensor sensor)
            : base(StreamingState.Idle)
        {
        }

        public event EventHandler<PositioningObservationEventArgs> NewPositioningObservations;

        public bool IsSupported(PositioningParameterType positioningParameterType)
        {
            return ListSupportedPositioningParameterTypes().IsSupported(positioningParameterType);
        }

        public abstract IEnumerable<PositioningParameterType> ListSupportedPositioningParameterTypes();

        public abstract IPositioningParameter CreatePositioningParameter(PositioningParameterType positioningParameterType);

        public abstract void StartPositioning(PositioningSettings settings);

        protected void OnNewPositioningObservations(object sender, PositioningObservationEventArgs e)
        {
            NewPositioningObservations?.Invoke(sender, e);
        }
    }

    public class PositioningParameterMotionState : IPositioningParameter
    {
        public PositioningParameterMotionState(MotionState[] supportedMotionStates)
        {
            SupportedMotionStates = supportedMotionStates;
        }

        public PositioningParameterType Type => PositioningParameterType.MotionState;

        public IReadOnlyList<MotionState> SupportedMotionStates { get; }
    }

    /// <summary>One batch of observations, looked up by type.</summary>
    public class ObservationContainer
    {
        private readonly List<IObservation> observations = new List<IObservation>();

        public void Add(IObservation observation)
        {
            observations.Add(observation);
        }

        public bool HasObservation<T>(ObservationType observationType) where T : IObservation
        {
            return observations.OfType<T>().Any(o => o.ObservationType == observationType);
        }

        /// <summary>The first observation of the type that is a T, or null.</summary>
        public T GetObservation<T>(ObservationType observationType) where T : IObservation
        {
            return observations.OfType<T>().FirstOrDefault(o => o.ObservationType == observationType);
        }
    }

    public class SolutionTypeObservation : IObservation
    {
        public SolutionTypeObservation(SolutionType solutionType)
        {
            SolutionType = solutionType;
        }

        public ObservationType ObservationType => ObservationType.SolutionType;
        public SolutionType SolutionType { get; }
    }

    public class DilutionOfPrecisionObservation : IObservation
    {
        public DilutionOfPrecisionObservation(double positionDilution, double horizontalDilution, double verticalDilution)
        {
        }

        public ObservationType ObservationType => ObservationType.DilutionOfPrecision;
    }

    public class PrecisionObservation : IObservation
    {
        public PrecisionObservation(double horizontalPrecision, double verticalPrecision)
        {
        }

        public ObservationType ObservationType => ObservationType.Precision;
    }

    public class CoordinateObservation : ICoordinateObservation
    {
        public CoordinateObservation(Coordinates coordinates)
        {
            Coordinates = coordinates;
        }

        public ObservationType ObservationType => ObservationType.Coordinate;
        public Coordinates Coordinates { get; }
    }

    public class SatellitesObservation : IObservation
    {
        public SatellitesObservation(int satelliteCount)
        {
        }

        public ObservationType ObservationType => ObservationType.Satellites;
    }

    public class GpsTimeObservation : IObservation
    {
        public GpsTimeObservation(DateTime time, int leapSeconds)
        {
        }

        public ObservationType ObservationType => ObservationType.GpsTime;
    }
}
