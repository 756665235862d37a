using System;
using System.Collections.Generic;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Positioning;
using Brimeto.Ssi.Driver.MockBase;
using Brimeto.Ssi.Driver.MockGnss;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Gnss.Positioning;

namespace App.MockSatellites
{
  /// <summary>
  /// Positioning interface backed by the mock sensor
  /// </summary>
  internal class MockPositioningDriver : SsiPositioningBase
  {
    private readonly MockSensor Sensor;

    /// <summary>
    /// Positioning interface backed by the mock sensor
    /// </summary>
    public MockPositioningDriver(MockSensor sensor)
      : base(sensor)
    {
      // The handlers are never unsubscribed, so the sensor and simulator keep this driver alive.
      Sensor = sensor;

      // make sure state is right and bubble up property
      Sensor.ConnectionStateChanged += HandleSensorStateChange;

      // forward to underlying mock simulation
      Sensor.Simulator.NewPositioningObservations += HandleNewPositioningObservation;
    }

    /// <summary>
    /// Handler for sensor connection state change
    /// </summary>
    void HandleSensorStateChange(object sender, ConnectionStateChangedEventArgs e)
    {
      if (e.ConnectionState == ConnectionState.Connected)
      {
        // Any new connection resets streaming to Idle, so positioning must be started again after
        // every reconnect.
        CurrentStreamingState = StreamingState.Idle;
      }
    }

    /// <summary>
    /// Handler for new positioning observations events from the mock sensor
    /// Re-emit only if we are running
    /// </summary>
    void HandleNewPositioningObservation(object sender, PositioningObservationEventArgs e)
    {
      // Observations arriving in Idle or Starting are dropped, not queued; only the Running state
      // passes them on.
      if (CurrentStreamingState == StreamingState.Running)
      {
        OnNewPositioningObservations(sender, e);
      }
    }

    /// <summary>
    /// Emit positioning type
    /// </summary>
    public override IEnumerable<PositioningParameterType> ListSupportedPositioningParameterTypes()
    {
      yield return PositioningParameterType.MotionState;
    }

    /// <summary>
    /// We only need to create motion state
    /// </summary>
    public override IPositioningParameter CreatePositioningParameter(PositioningParameterType positioningParameterType)
    {
      if (!IsSupported(positioningParameterType))
      {
        throw new ArgumentException("Given positioning parameter type is not supported.", "positioning parameter type");
      }

      if (positioningParameterType == PositioningParameterType.MotionState)
      {
        // The created parameter offers Static as its only motion state.
        return new PositioningParameterMotionState(new[] { MotionState.Static });
      }

      // Reached only if IsSupported accepts a type other than MotionState; callers then get null.
      return null;
    }


    /// <summary>
    /// Start positioning. On success set state to running
    /// </summary>
    public override void StartPositioning(PositioningSettings settings)
    {
      if (settings == null)
      {
        throw new ArgumentNullException("Settings");
      }

      // throw sensor error if any
      Sensor.ThrowSensorErrors();

      // Starting is set before the simulator is called, so observations raised during startup are
      // not forwarded.
      CurrentStreamingState = StreamingState.Starting;

      // Just forward
      Sensor.Simulator.StartPositioning();
      // Running is set only after the simulator call returns, so if it throws, the state stays
      // Starting and observations keep being dropped.
      CurrentStreamingState = StreamingState.Running;
    }
  }
}
