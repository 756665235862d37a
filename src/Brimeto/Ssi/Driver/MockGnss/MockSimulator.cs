/*
 * Simulates a GNSS receiver that reports through events raised from the base class's instrument
 * timer tick. Caller methods only flip shared flags and store settings. Each tick then reads those
 * flags to publish jittered positions around a stored coordinate, reference station updates, tilt
 * values and, on every fifth tick, a satellite list filtered by elevation and constellation. Every
 * twentieth tick the satellite set may grow or shrink, and exclusion flags are reapplied. Setting
 * up a reference station blocks for about ten short waits and can be cancelled from another caller
 * through a reset event. Antenna, tilt calibration and tracking settings are simply stored and
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Brimeto.Ssi.Driver.MockBase;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Positioning;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Satellites;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Gnss;
using Brimeto.Ssi.Interfaces.Gnss.Antenna;
using Brimeto.Ssi.Interfaces.Gnss.ElectronicBubble;
using Brimeto.Ssi.Interfaces.Gnss.Positioning;
using Brimeto.Ssi.Interfaces.Gnss.Rtk;
using Brimeto.Ssi.Interfaces.Gnss.Satellites;

namespace Brimeto.Ssi.Driver.MockGnss
{
    public class MockSimulator : MockSimulatorBase
    {
        /// <summary>
        /// Minimal list-backed container that each satellite tick fills with the satellites passing
        /// the filters; the Satellites property hands out the list itself, not a copy.
        /// </summary>
        public class SatelliteContainer : ISatelliteContainer
        {
            public void Add(ISatellite satellite)
            {
                _satellites.Add(satellite);
            }

            public IEnumerable<ISatellite> Satellites
            {
                get { return _satellites; }
            }

            private List<ISatellite> _satellites = new List<ISatellite>();
        }

        /// <summary>
        /// Picks a random start point; latitude is drawn from [0, π) and any value above π/2
        /// becomes π/2 − value, so 2.0 becomes about −0.43; longitude drawn from [0, 2π) above π
        /// becomes π − value, so 4.0 becomes about −0.86; height is fixed at 91.0.
        /// </summary>
        public MockSimulator()
        {
            double randomLatitude = GetRandomDoubleBetween(Rnd, 0, Math.PI);
            double randomLongitude = GetRandomDoubleBetween(Rnd, 0, 2 * Math.PI);

            _coords = new Coordinates(randomLatitude > Math.PI / 2 ? Math.PI / 2 - randomLatitude : randomLatitude,
                                      randomLongitude > Math.PI ? Math.PI - randomLongitude : randomLongitude,
                                      91.0);

            // Starts unsignalled; ProcessReferenceStation resets it again before each wait, and
            // UpdateReferenceStationState sets it to cancel that wait.
            _waitForReferencePosition = new ManualResetEvent(false);

            InitSvs();

            // Minimum elevation is kept in degrees and converted to radians only when satellites
            // are filtered in the timer tick.
            _minElevation = 10.0;
            _trackGPS = true;
            _trackGlonass = true;
            _trackGalileo = true;
            _trackBeiDou = true;
            _trackQzss = true;
        }

        /// <summary>
        /// Runs on each timer tick; the order is positions, reference station, tilt, then
        /// satellites, and _callNo is incremented at the end whatever branches ran.
        /// </summary>
        protected override void OnInstrumentTimerTicks()
        {
            base.OnInstrumentTimerTicks();

            ObservationContainer container = new ObservationContainer();

            if (_gettingPositionsAndSVS)
            {
                // Once a reference station is running, positions are reported as an Inertial
                // solution with tight 0.05–0.1 precision; otherwise as an RTK fix with wider
                // 0.5–2.5 precision.
                if (_isReferencePositionRequested)
                {
                    DateTime newDateTime = DateTime.Now;

                    container.Add(new SolutionTypeObservation(SolutionType.Inertial));
                    container.Add(GetRandomizedDilutionOfPrecision());
                    container.Add(new PrecisionObservation(GetRandomDoubleBetween(Rnd, 0.05, 0.1), GetRandomDoubleBetween(Rnd, 0.05, 0.1)));
                    container.Add(new CoordinateObservation(GetRandomizedCoordinates()));
                    // Reports the size of the whole satellite list, not the filtered set sent in
                    // satellite updates.
                    container.Add(new SatellitesObservation(_svcontainer.Count));
                    container.Add(new GpsTimeObservation(newDateTime, 0));

                    if (NewPositioningObservations != null)
                    {
                        NewPositioningObservations(this, new PositioningObservationEventArgs(container));
                    }
                }
                else
                {
                    DateTime newDateTime = DateTime.Now;

                    container.Add(new SolutionTypeObservation(SolutionType.DifferentialRTKFix));
                    container.Add(GetRandomizedDilutionOfPrecision());
                    container.Add(new PrecisionObservation(GetRandomDoubleBetween(Rnd, 0.5, 2.5), GetRandomDoubleBetween(Rnd, 0.5, 2.5)));
                    container.Add(new CoordinateObservation(GetRandomizedCoordinates()));
                    container.Add(new SatellitesObservation(_svcontainer.Count));
                    container.Add(new GpsTimeObservation(newDateTime, 0));

                    if (NewPositioningObservations != null)
                    {
                        NewPositioningObservations(this, new PositioningObservationEventArgs(container));
                    }
                }
            }

            if (_isReferenceStationEnabled)
            {
                if (NewReferenceStationUpdate != null)
                {
                    // Each update uses fresh random coordinates in [0, 1) with the name stored by
                    // ProcessReferenceStation.
                    NewReferenceStationUpdate(this, new ReferenceStationUpdateEventArgs(new ReferenceStation(new Coordinates(Rnd.NextDouble(), Rnd.NextDouble(), Rnd.NextDouble()), _stationName, 0x5E4, Rnd.NextDouble(), null)));
                }
            }

            if (_isTiltSensorEnabled)
            {
                if (NewTiltValues != null)
                {
                    NewTiltValues(this, new TiltValuesChangedEventArgs(GenerateTiltValues()));
                }
            }

            if (_isAutoSvUpdate)
            {
                // Because _callNo starts at zero, the first tick already sends satellites; ticks
                // 0, 5, 10 and so on qualify.
                if (_callNo % 5 == 0)
                {
                    SatelliteContainer satelliteContainer = new SatelliteContainer();

                    if (_isAutoSvUpdate == true)
                    {
                        foreach (Satellite sat in _svcontainer)
                        {
                            // Elevation is in radians while _minElevation is in degrees; with the
                            // default 10° the cut-off is about 0.1745, so a satellite at 0.17 is
                            // dropped.
                            if (!(sat.Elevation >= ((_minElevation * Math.PI / 180))))
                                continue;
                            if (sat.SatelliteType == SatelliteType.GALILEO && _trackGalileo == true)
                            {
                                satelliteContainer.Add(sat);
                                continue;
                            }
                            // OMNISTAR and SBAS satellites have no tracking flag and always pass.
                            // GPS, GLONASS, BeiDou and QZSS depend on their flags here.
                            if ((sat.SatelliteType == SatelliteType.GLONASS && _trackGlonass == true) || (sat.SatelliteType == SatelliteType.GPS && _trackGPS == true) || (sat.SatelliteType == SatelliteType.BEIDOU && _trackBeiDou == true) || (sat.SatelliteType == SatelliteType.QZSS && _trackQzss == true) || sat.SatelliteType == SatelliteType.OMNISTAR || sat.SatelliteType == SatelliteType.SBAS)
                            {
                                satelliteContainer.Add(sat);
                            }
                        }

                        if (NewSatelliteValues != null)
                        {
                            NewSatelliteValues(this, new SatelliteUpdateEventArgs(satelliteContainer));
                        }
                    }
                }

                // Every twentieth tick is also a fifth tick, so on those ticks the list is
                // published before satellites are added, removed or moved.
                if (_callNo % 20 == 0)
                {
                    UpdateSVPositions();

                    // flag excluded svs and move all svs
                    foreach (Satellite sat in _svcontainer)
                    {
                        // A satellite is disabled when any excluded entry has the same number and
                        // type, so duplicate exclusions have the same effect as one.
                        if (_excludedSatellites.Count(s => ((s.Number == sat.Number) && (s.SatelliteType == sat.SatelliteType))) == 0)
                        {
                            sat.Enabled = true;
                        }
                        else
                        {
                            sat.Enabled = false;
                        }

                        // Each move adds less than 0.01 to the azimuth.
                        sat.Azimuth += Rnd.NextDouble()/100.0;
                    }
                }

                // Runs on every tick while auto update is on, wrapping any azimuth above 6.28 back
                // to 0.0.
                foreach (Satellite sat in _svcontainer)
                {
                    if (sat.Azimuth > 6.28)
                    {
                        sat.Azimuth = 0.0;
                    }
                }
            }

            _callNo++;
        }

        public int GetAntennaTypeLastSet()
        {
            return _antennaTypeId;
        }

        public int GetInternalAntennaType()
        {
            return 90; //Internal.
        }

        public string GetAntennaSnLastSet()
        {
            return _antennaSn;
        }

        public string GetInternalAntennaSn()
        {
            return "12345678";
        }

        /// <summary>
        /// Clears the configured antenna type, serial number and both heights; the tracking
        /// settings and satellite state are left as they are.
        /// </summary>
        public void Reset()
        {
            _antennaTypeId = 0;
            _antennaSn = String.Empty;
            _internalAntenna = new AntennaHeightConfiguration(0.0, default(MeasurementMethod));
            _antennaHeight = new AntennaHeightConfiguration(0.0, default(MeasurementMethod));
        }

        internal void SetInternalAntennaHeight(AntennaHeightConfiguration antennaHeight)
        {
            _internalAntenna = antennaHeight;
        }

        internal void SetAntennaHeight(AntennaHeightConfiguration antennaHeight)
        {
            _antennaHeight = antennaHeight;
        }

        /// <summary>
        /// The type id is always stored, but a null or empty serial number leaves the previous one
        /// in place.
        /// </summary>
        internal void SetAntennaInfo(int newAntennaID, string newAntennaSn)
        {
            _antennaTypeId = newAntennaID;

            if (String.IsNullOrEmpty(newAntennaSn))
            {
                return;
            }
            //A configured SN can only be 8 chars long.
            if (newAntennaSn.Length <= 8)
            {
                _antennaSn = newAntennaSn;
            }
            else
            {
                // For "ABCDEFGHIJ" (10 characters) this takes Substring(2, 8), giving "CDEFGHIJ".
                _antennaSn = newAntennaSn.Substring(newAntennaSn.Length - 8, 8); //get last 8 characters
            }
        }

        public event EventHandler<TiltValuesChangedEventArgs> NewTiltValues;

        public event EventHandler<ElectronicBubbleStateChangedEventArgs> NewElectronicBubbleState;

        /// <summary>
        /// The flag is set only after the delay, so ticks during the wait still send no tilt
        /// values.
        /// </summary>
        internal void EnableTiltValues()
        {
            MockSimulatorBase.WaitTimeOut(200);

            _isTiltSensorEnabled = true;
        }

        /// <summary>
        /// Raises only the IN_PROGRESS bubble state; hoursLimit is not read here.
        /// </summary>
        internal void RunTiltCalibration(int hoursLimit)
        {
            _cancelRequested = false;
            MockSimulatorBase.WaitTimeOut(200);

            // The cancel flag is cleared when a calibration starts and checked only after the
            // delay, so a cancel requested during the wait is honoured and a later calibration
            // runs again.
            if (_cancelRequested)
            {
                throw new OperationCanceledException("Tilt calibration has been canceled.");
            }

            if (NewElectronicBubbleState != null)
            {
                NewElectronicBubbleState(this, new ElectronicBubbleStateChangedEventArgs(MotionSensorState.IN_PROGRESS));
            }
        }

        /// <summary>
        /// The flag is cleared before the delay, so tilt events stop at once.
        /// </summary>
        internal void DisableTiltValues()
        {
            _isTiltSensorEnabled = false;

            MockSimulatorBase.WaitTimeOut(200);
        }

        /// <summary>
        /// Has an effect only while RunTiltCalibration is waiting; a cancel made at any other time
        /// is cleared by the next calibration start.
        /// </summary>
        internal void CancelTiltCalibration()
        {
            RequestCancelTilt();
        }

        internal void SetCalibrationHours(int hours)
        {
            _tiltCalibrationTime = hours;
        }

        internal int GetCalibrationHours()
        {
            return _tiltCalibrationTime;
        }

        internal DateTime GetCurrentTime()
        {
            return DateTime.Now;
        }

        private void RequestCancelTilt()
        {
            _cancelRequested = true;
        }

        internal TiltValues GenerateTiltValues()
        {
            return new TiltValues()
            {
                X = Rnd.NextDouble(),
                Y = Rnd.NextDouble()
            };
        }

        /// <summary>
        /// Accepts either an "initpos:" code or one fixed code string; anything else throws
        /// SsiException 1508.
        /// </summary>
        internal void ApplyOptionCode(string code)
        {
            if (code == null)
            {
                throw new ArgumentNullException("code");
            }

            // The pattern is not anchored, so it can match inside a longer string, and only the
            // first match is used; numbers take an optional sign and decimal point but no
            // exponent.
            MatchCollection match = Regex.Matches(code, @"initpos:([-+]?[0-9]*\.?[0-9]+),([-+]?[0-9]*\.?[0-9]+),([-+]?[0-9]*\.?[0-9]+);");

            if (match.Count > 0)
            {
                // The first value is longitude and the second latitude; "initpos:8.5,47.3,400;"
                // gives longitude 8.5, latitude 47.3 and height 400.
                double longitude = Double.Parse(match[0].Groups[1].Value, CultureInfo.InvariantCulture);
                double latitude = Double.Parse(match[0].Groups[2].Value, CultureInfo.InvariantCulture);
                double height = Double.Parse(match[0].Groups[3].Value, CultureInfo.InvariantCulture);

                // Values are stored as parsed, with no range check or unit conversion, and become
                // the centre for later randomized positions.
                _coords = new Coordinates(latitude, longitude, height);

                return;
            }

            switch (code)
            {
                // This code is accepted and changes nothing.
                case "{696C365F-3536-4538-A802-65AA0AF180CA}":
                    return;
            }

            throw new SsiException("Option code unknown.", 1508);
        }

        public event EventHandler<PositioningObservationEventArgs> NewPositioningObservations;

        /// <summary>
        /// Positions begin only after the delay; StopPositioning clears the flag before its delay
        /// so output stops at once.
        /// </summary>
        public void StartPositioning()
        {
            MockSimulatorBase.WaitTimeOut(500);

            _gettingPositionsAndSVS = true;
        }

        public void StopPositioning()
        {
            _gettingPositionsAndSVS = false;

            MockSimulatorBase.WaitTimeOut(500);
        }

        #region Positioning ValuesAdd

        /// <summary>
        /// Flips the sign on every call so successive positions fall on alternate sides of _coords;
        /// the first call uses +1 because _prevDiff starts at −1.
        /// </summary>
        protected Coordinates GetRandomizedCoordinates()
        {
            if (_prevDiff == -1)
            {
                _prevDiff = 1;
            }
            else
            {
                _prevDiff = -1;
            }
            // All three offsets share the sign of this call; latitude and longitude move by less
            // than 0.00034 and height by less than 1.0, while _coords itself never changes.
            return new Coordinates(_coords.Latitude + _prevDiff * this.GetRandomDoubleBetween(this.Rnd, 0.0, 0.00034), _coords.Longitude + _prevDiff * this.GetRandomDoubleBetween(this.Rnd, 0.0, 0.00034), _coords.Height + _prevDiff * this.GetRandomDoubleBetween(this.Rnd, 0.0, 1.0));
        }

        /// <summary>
        /// Maps NextDouble's [0, 1) onto [min, max); with min 0.5, max 2.5 and a draw of 0.25 the
        /// result is 1.0.
        /// </summary>
        private double GetRandomDoubleBetween(Random random, double min, double max)
        {
            return min + random.NextDouble() * (max - min);
        }

        /// <summary>
        /// Each of the three dilution values lies in [0.05, 0.5).
        /// </summary>
        protected DilutionOfPrecisionObservation GetRandomizedDilutionOfPrecision()
        {
            return new DilutionOfPrecisionObservation(GetRandomDoubleBetween(Rnd, 0.05, 0.5), GetRandomDoubleBetween(Rnd, 0.05, 0.5), GetRandomDoubleBetween(Rnd, 0.05, 0.5));
        }

        #endregion

        #region Reference

        /// <summary>
        /// Polls the event ten times with 100 ms waits, about one second in total; if
        /// UpdateReferenceStationState signals it, this throws and the station flags stay
        /// unchanged.
        /// </summary>
        internal void ProcessReferenceStation(string refname)
        {
            int i = 10;
            _waitForReferencePosition.Reset();
            while (i != 0)
            {
                i--;
                bool isSet = _waitForReferencePosition.WaitOne(100);

                if (isSet == true)
                {
                    throw new OperationCanceledException("Cancelled by user.");
                }
            }

            // Enabling both flags starts reference updates and switches positioning to the
            // Inertial branch on the next tick.
            _stationName = refname;
            _isReferenceStationEnabled = true;
            _isReferencePositionRequested = true;
        }


        /// <summary>
        /// Flags are cleared before the delay, so reference updates stop at once and positions
        /// return to the RTK fix branch.
        /// </summary>
        internal void StopReferenceStation()
        {
            _isReferenceStationEnabled = false;
            _isReferencePositionRequested = false;

            MockSimulatorBase.WaitTimeOut(200);
        }

        /// <summary>
        /// Acts only while no station is enabled, which is the case during
        /// ProcessReferenceStation's wait; after a station is running this does nothing.
        /// </summary>
        internal void UpdateReferenceStationState()
        {
            if (!_isReferenceStationEnabled)
            {
                // A manual-reset event stays signalled until the next ProcessReferenceStation
                // resets it.
                _waitForReferencePosition.Set();
                _isReferenceStationEnabled = false;
                _isReferencePositionRequested = false;
            }
        }

        #endregion

        #region SVs

        /// <summary>
        /// Satellite updates continue through the delay and stop afterwards; ResumeSatellites
        /// enables them before its delay.
        /// </summary>
        internal void SuspendSatellites()
        {
            MockSimulatorBase.WaitTimeOut(200);

            _isAutoSvUpdate = false;
        }

        internal void ResumeSatellites()
        {
            _isAutoSvUpdate = true;

            MockSimulatorBase.WaitTimeOut(200);
        }

        internal void GetTrackingSettings(out double minElevation, out double maxPdop, out bool trackGPS, out bool trackGlonass,
            out bool trackGalileo, out bool trackBeiDou, out bool trackQZSS)
        {
            minElevation = this._minElevation;
            // Maximum PDOP is fixed at 5.0 and is not stored or settable.
            maxPdop = 5.0;
            trackGPS = this._trackGPS;
            trackGlonass = this._trackGlonass;
            trackGalileo = this._trackGalileo;
            trackBeiDou = this._trackBeiDou;
            trackQZSS = this._trackQzss;
        }

        /// <summary>
        /// Values are stored without checks; the new filter applies on the next satellite tick.
        /// </summary>
        internal void SetSatelliteTrackingSetup(double minElevation, bool trackGPS, bool trackGlonass, bool trackGalileo,
            bool trackBeiDou, bool trackQZSS)
        {
            this._minElevation = minElevation;
            this._trackGPS = trackGPS;
            this._trackGlonass = trackGlonass;
            this._trackGalileo = trackGalileo;
            this._trackBeiDou = trackBeiDou;
            this._trackQzss = trackQZSS;
        }

        public event EventHandler<SatelliteUpdateEventArgs> SatellitesUpdate;

        /// <summary>
        /// Raises SatellitesUpdate, a separate event from NewSatelliteValues, which is the one the
        /// timer tick raises.
        /// </summary>
        protected void OnSatellitesUpdate(ISatelliteContainer container)
        {
            if (SatellitesUpdate != null)
            {
                SatellitesUpdate(this, new SatelliteUpdateEventArgs(container));
            }
        }

        /// <summary>
        /// Passing enabled as false adds the satellite even if it is already listed; true removes
        /// every entry with the same type and number. Either change affects satellites only on the
        /// next twentieth tick.
        /// </summary>
        internal void SetSatelliteExcluded(ISatellite satellite, bool enabled)
        {
            if (enabled == false)
            {
                _excludedSatellites.Add(satellite);
            }
            else
            {
                _excludedSatellites.RemoveAll(s => (s.SatelliteType == satellite.SatelliteType) && (s.Number == satellite.Number));
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Builds ten satellites; the numbers may repeat.
        /// </summary>
        private void InitSvs()
        {
            _svcontainer = new List<Satellite>();

            for (int i = 0; i < 10 ; i++)
            {
                char satelliteType = 'G';

                // Rnd.Next(0, 4) yields 0 to 3 cast to SatelliteType; any type not matched in the
                // switch keeps 'G' as its letter.
                SatelliteType satType = (SatelliteType)Rnd.Next(0, 4);

                switch (satType)
                {
                    case SatelliteType.GPS:
                        satelliteType = 'G';
                        break;

                    case SatelliteType.SBAS:
                        satelliteType = 'S';
                        break;

                    case SatelliteType.GLONASS:
                        satelliteType = 'R';
                        break;

                    case SatelliteType.OMNISTAR:
                        satelliteType = 'O';
                        break;

                    case SatelliteType.GALILEO:
                        satelliteType = 'E';
                        break;
                }

                // Elevation falls in 0.00–3.13 and azimuth in 0.00–6.17, both in steps of 0.01;
                // the number falls in 1–99.
                _svcontainer.Add(new Satellite()
                {
                    Elevation = Rnd.Next(0, 314) / 100.0,
                    Azimuth = Rnd.Next(0, 618) / 100.0,
                    Number = Rnd.Next(1, 100),
                    Enabled = true,
                    SatelliteType = satType,
                    SatelliteTypeChar = satelliteType
                });
            }
        }

        /// <summary>
        /// One draw decides the change: below 0.2 a random satellite is added, above 0.8 one is
        /// removed, and in between the list is unchanged; azimuths are moved by the timer tick, not
        /// here.
        /// </summary>
        private void UpdateSVPositions()
        {
            double change = Rnd.NextDouble();

            if (change < 0.2)
            {
                char satelliteType = 'G';

                SatelliteType satType = (SatelliteType)Rnd.Next(0, 4);

                switch (satType)
                {
                    case SatelliteType.GPS:
                        satelliteType = 'G';
                        break;

                    case SatelliteType.SBAS:
                        satelliteType = 'S';
                        break;

                    case SatelliteType.GLONASS:
                        satelliteType = 'R';
                        break;

                    case SatelliteType.OMNISTAR:
                        satelliteType = 'O';
                        break;

                    case SatelliteType.GALILEO:
                        satelliteType = 'E';
                        break;
                }

                _svcontainer.Add(new Satellite()
                {
                    Elevation = Rnd.Next(0, 314) / 100.0,
                    Azimuth = Rnd.Next(0, 618) / 100.0,
                    Number = Rnd.Next(1, 100),
                    Enabled = true,
                    SatelliteType = satType,
                    SatelliteTypeChar = satelliteType
                });
            }

            if (change > 0.8 && _svcontainer.Count > 1)
            {
                // Removes the second entry, so the first satellite is never removed here and the
                // list never drops below one.
                _svcontainer.RemoveRange(1, 1);
            }
        }

        public AntennaHeightConfiguration GetInternalAntennaHeight()
        {
            return _internalAntenna;
        }

        public AntennaHeightConfiguration GetAntennaHeight()
        {
            return _antennaHeight;
        }

        #endregion

        #region ivars

        private Coordinates _coords;
        private bool _cancelRequested;
        private bool _gettingPositionsAndSVS;
        private bool _isTiltSensorEnabled;
        private bool _isAutoSvUpdate;
        private bool _isReferenceStationEnabled;
        private bool _isReferencePositionRequested;
        /// <summary>
        /// In degrees; see the conversion in the timer tick.
        /// </summary>
        private double _minElevation;
        private bool _trackGPS;
        private bool _trackGlonass;
        private bool _trackGalileo;
        private bool _trackBeiDou;
        private bool _trackQzss;
        private List<Satellite> _svcontainer;
        /// <summary>
        /// Matched by type and number, not by reference, both when satellites are flagged and when
        /// entries are removed.
        /// </summary>
        private readonly List<ISatellite> _excludedSatellites = new List<ISatellite>();

        private const int TILTBUSY = 10;
        /// <summary>
        /// Static, so every instance shares one tick count and the five and twenty tick cadence
        /// counts ticks from all instances.
        /// </summary>
        private static int _callNo;
        private int _antennaTypeId;
        private string _antennaSn;
        private int _tiltCalibrationTime;
        private string _stationName;
        private AntennaHeightConfiguration _internalAntenna;
        private AntennaHeightConfiguration _antennaHeight;
        /// <summary>
        /// Holds the sign used for the last randomized position; starting at −1 makes the first
        /// offset positive.
        /// </summary>
        private int _prevDiff = -1;

        private ManualResetEvent _waitForReferencePosition;

        public event EventHandler<ReferenceStationUpdateEventArgs> NewReferenceStationUpdate;

        /// <summary>
        /// Raised from the timer tick with the filtered satellite container.
        /// </summary>
        public event EventHandler<SatelliteUpdateEventArgs> NewSatelliteValues;

        #endregion
    }
}
