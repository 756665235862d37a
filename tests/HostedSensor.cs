using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Brimeto.Ssi;
using Brimeto.Ssi.Driver.MockBase;
using Xunit;

// Every connected sensor ticks on its own timer; one test at a time keeps the timings those tests wait on.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brimeto.Ssi.Driver.MockGnss.Tests
{
    /// <summary>Joins the driver as the host does: found by its attribute, created with no licence, a sensor connected.</summary>
    internal sealed class HostedSensor : IDisposable
    {
        public static readonly Type DriverType = Assembly.Load("Brimeto.Ssi.Driver.MockGnss").GetTypes()
            .Single(t => t.GetCustomAttribute<SensorDriverAttribute>() != null);

        public HostedSensor()
        {
            Sensor = (MockSensorBase)CreateDriver().CreateSensor();
            Sensor.Connect();
        }

        public MockSensorBase Sensor { get; }

        public static MockDriverBase CreateDriver()
        {
            return (MockDriverBase)Activator.CreateInstance(DriverType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { null }, null);
        }

        public T Get<T>() where T : class
        {
            return Sensor.GetInterface<T>();
        }

        public void FailNextCall()
        {
            Sensor.SetPendingSensorError(new SsiException("Simulated receiver error.", 42));
        }

        public void Dispose()
        {
            Sensor.Disconnect();
        }
    }

    /// <summary>Collects what an event delivers, to be taken with a timeout.</summary>
    internal sealed class Received<T>
    {
        private readonly BlockingCollection<T> items = new BlockingCollection<T>();

        public void Add(object sender, T item)
        {
            items.Add(item);
        }

        public T Next(int timeoutMilliseconds = 3000)
        {
            Assert.True(items.TryTake(out T item, timeoutMilliseconds), $"no {typeof(T).Name} within {timeoutMilliseconds} ms");
            return item;
        }

        public bool NoneWithin(int milliseconds)
        {
            return !items.TryTake(out _, milliseconds);
        }

        public void Clear()
        {
            while (items.TryTake(out _))
            {
            }
        }
    }
}
