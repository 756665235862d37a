/*
 * Adapts a mock sensor's simulator to the electronic bubble base class, so callers get tilt
 * readings, streaming and calibration as if from a device. The constructor subscribes to the
 * simulator's tilt and bubble-state events and forwards each to the base class notifiers. Most
 * calls run ThrowSensorErrors first, so any error it raises ends the call before the simulator is
 * touched; CancelCalibration and SetCalibrationAgeLimit skip it.
 */
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss;
using Brimeto.Ssi.Driver.MockGnss;
using Brimeto.Ssi.Interfaces.Gnss;
using Brimeto.Ssi.Interfaces.Gnss.ElectronicBubble;
using CalibrationAgeInformation = Brimeto.Ssi.Interfaces.Gnss.CalibrationAgeInformation;
using StreamingState = Brimeto.Ssi.Interfaces.StreamingState;

namespace App.MockSatellites
{
	internal class SimulatedElectronicBubble : SsiElectronicBubbleBase
	{
		private readonly MockSensor mockSensor;

		/// <summary>
		/// Motion sensor support is reported to the base as NotSupported.
		/// </summary>
		public SimulatedElectronicBubble(MockSensor sensor)
			: base(MotionSensorState.NotSupported)
		{
			mockSensor = sensor;
			mockSensor.Simulator.NewTiltValues += OnSimulatorTiltValues;
			mockSensor.Simulator.NewElectronicBubbleState += OnSimulatorElectronicBubbleState;
		}

		private void OnSimulatorTiltValues(object sender, TiltValuesChangedEventArgs e)
		{
			OnTiltValuesChanged(e.TiltValues);
		}

		private void OnSimulatorElectronicBubbleState(object sender, ElectronicBubbleStateChangedEventArgs e)
		{
			OnElectronicBubbleStateChanged(e.ElectronicBubbleState);
		}

		public override TiltValues GetTiltValues()
		{
			mockSensor.ThrowSensorErrors();
			return mockSensor.Simulator.GenerateTiltValues();
		}

		public override void StartStreamingTiltValues()
		{
			mockSensor.ThrowSensorErrors();
			// If EnableTiltValues throws, the state stays at Starting and never reaches
			// StreamingGeneric.
			base.StreamingState = StreamingState.Starting;
			mockSensor.Simulator.EnableTiltValues();
			base.StreamingState = StreamingState.StreamingGeneric;
		}

		public override void StopStreamingTiltValues()
		{
			mockSensor.ThrowSensorErrors();
			// Mirrors the start sequence: Stopping, then Stopped once the simulator has disabled
			// tilt values.
			base.StreamingState = StreamingState.Stopping;
			mockSensor.Simulator.DisableTiltValues();
			base.StreamingState = StreamingState.Stopped;
		}

		public override void StartCalibration(int hoursLimit)
		{
			mockSensor.ThrowSensorErrors();
			mockSensor.Simulator.RunTiltCalibration(hoursLimit);
		}

		public override void CancelCalibration()
		{
			mockSensor.Simulator.CancelTiltCalibration();
		}

		public override void SetCalibrationAgeLimit(int calibrationAgeLimit)
		{
			mockSensor.Simulator.SetCalibrationHours(calibrationAgeLimit);
		}

		public override CalibrationAgeInformation GetCalibrationAgeInformation()
		{
			mockSensor.ThrowSensorErrors();
			// Pairs the simulator's current time with its stored calibration hours.
			return new CalibrationAgeInformation(mockSensor.Simulator.GetCurrentTime(), mockSensor.Simulator.GetCalibrationHours());
		}
	}
}
