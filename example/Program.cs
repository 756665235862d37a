// The host's part: load the driver marked [SensorDriver], connect a sensor and read three positions.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Brimeto.Ssi;
using Brimeto.Ssi.Driver.MockBase;
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss.Positioning;
using Brimeto.Ssi.Interfaces.Gnss.Positioning;

Assembly driverAssembly = Assembly.Load("Brimeto.Ssi.Driver.MockGnss");
// Single throws unless exactly one type in the assembly carries the attribute, so the host stops
// here if there is none or more than one.
Type driverType = driverAssembly.GetTypes().Single(t => t.GetCustomAttribute<SensorDriverAttribute>() != null);
// The attribute names a separate information type, which is built through its parameterless
// constructor and read before any driver exists.
var information = (IDriverInformation)Activator.CreateInstance(driverType.GetCustomAttribute<SensorDriverAttribute>().DriverInformationType);
Console.WriteLine($"Driver: {information.DisplayName} {information.Version} ({information.UniqueId})");
Console.WriteLine($"{information.Copyright}, licence name {information.LicenseName}");

// The host hands in no application licence.
var driver = (MockDriverBase)Activator.CreateInstance(driverType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { null }, null);
ISensor sensor = driver.CreateSensor();
sensor.Connect();
Console.WriteLine("Interfaces:");
foreach (ISsiInterface ssiInterface in sensor.ListInterfaces())
{
    Console.WriteLine($"  {ssiInterface.GetType().Name}");
}

var positioning = sensor.GetInterface<SsiPositioningBase>();
int received = 0;
using var threePositions = new CountdownEvent(3);
positioning.NewPositioningObservations += (sender, e) =>
{
    // Interlocked counting limits the handler to the first three batches even if events arrive on
    // several threads; without the early return, a fourth Signal would find the countdown at zero
    // and throw.
    if (Interlocked.Increment(ref received) > 3)
    {
        return;
    }
    ObservationContainer observations = e.GetObservations();
    var coordinates = observations.GetObservation<ICoordinateObservation>(ObservationType.Coordinate).Coordinates;
    var solution = observations.GetObservation<SolutionTypeObservation>(ObservationType.SolutionType).SolutionType;
    Console.WriteLine($"Position: latitude {coordinates.Latitude:F6}, longitude {coordinates.Longitude:F6}, height {coordinates.Height:F2} ({solution})");
    threePositions.Signal();
};
// The handler is attached before positioning starts, so the first batch is not missed.
positioning.StartPositioning(new PositioningSettings());
// Wait returns false if three positions have not arrived within ten seconds, and that becomes exit
// code 1.
bool done = threePositions.Wait(TimeSpan.FromSeconds(10));
sensor.Disconnect();
return done ? 0 : 1;
