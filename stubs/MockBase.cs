// Stand-in for the Brimeto Precision SDK's mock framework (not the real SDK): the driver, sensor and
// simulator bases a mock driver is built on, written from what the driver and the host example call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brimeto.Ssi.Connection;

namespace Brimeto.Ssi.Driver.MockBase
{
    /// <summary>A driver that creates simulated sensors.</summary>
    public abstract class MockDriverBase
    {
        protected MockDriverBase(IApplicationLicense license)
        {
            License = license;
        }

        /// <summary>The licence the host handed in.</summary>
        protected IApplicationLicense License { get; }

        public IDriverInformation DriverInformation => CreateDriverInformation();

        public ISensor CreateSensor()
        {
            return CreateSensorInternal();
        }

        protected abstract IDriverInformation CreateDriverInformation();

        protected abstract ISensor CreateSensorInternal();
    }

    /// <summary>A simulated sensor: connecting it runs its simulator's ticks.</summary>
    public abstract class MockSensorBase : ISensor
    {
        private readonly MockSimulatorBase simulator;
        private List<ISsiInterface> interfaces;
        private SsiException pendingError;

        protected MockSensorBase(MockDriverBase driver, MockSimulatorBase simulator)
        {
            this.simulator = simulator;
        }

        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        public void Connect()
        {
            // The interfaces exist before the first state change, so they see every connect.
            Interfaces();
            OnConnectionStateChanged(ConnectionState.Connected);
            OnConnected();
            OnConnectionStateChanged(ConnectionState.ConnectedAndConfigured);
            simulator.StartTicks();
        }

        public void Disconnect()
        {
            simulator.StopTicks();
            OnConnectionStateChanged(ConnectionState.Disconnected);
        }

        public IEnumerable<ISsiInterface> ListInterfaces()
        {
            return Interfaces().AsReadOnly();
        }

        public T GetInterface<T>() where T : class
        {
            return Interfaces().OfType<T>().FirstOrDefault();
        }

        /// <summary>Makes a simulated receiver error pending; the next ThrowSensorErrors throws it.</summary>
        public void SetPendingSensorError(SsiException error)
        {
            pendingError = error;
        }

        /// <summary>Throws the pending simulated receiver error, if there is one, and clears it.</summary>
        public void ThrowSensorErrors()
        {
            SsiException error = Interlocked.Exchange(ref pendingError, null);
            if (error != null)
            {
                throw error;
            }
        }

        protected virtual void OnConnected()
        {
        }

        protected abstract IEnumerable<ISsiInterface> CreateInterfaces();

        private List<ISsiInterface> Interfaces()
        {
            return interfaces ??= CreateInterfaces().ToList();
        }

        private void OnConnectionStateChanged(ConnectionState state)
        {
            ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(state));
        }
    }

    /// <summary>Simulates a receiver: OnInstrumentTimerTicks runs every 100 ms while the sensor is connected.</summary>
    public abstract class MockSimulatorBase
    {
        private const int TickPeriodMilliseconds = 100;
        private readonly object tickLock = new object();
        private Timer timer;

        protected Random Rnd { get; } = Random.Shared;

        /// <summary>Blocks the calling thread for the given time, as a receiver takes time to answer.</summary>
        public static void WaitTimeOut(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        protected virtual void OnInstrumentTimerTicks()
        {
        }

        internal void StartTicks()
        {
            lock (tickLock)
            {
                timer ??= new Timer(Tick, null, TickPeriodMilliseconds, TickPeriodMilliseconds);
            }
        }

        internal void StopTicks()
        {
            // Takes the tick lock, so no tick is under way once this returns.
            lock (tickLock)
            {
                timer?.Dispose();
                timer = null;
            }
        }

        private void Tick(object state)
        {
            // One tick at a time: a tick that comes while the last one still runs is skipped.
            if (!Monitor.TryEnter(tickLock))
            {
                return;
            }
            try
            {
                if (timer != null)
                {
                    OnInstrumentTimerTicks();
                }
            }
            finally
            {
                Monitor.Exit(tickLock);
            }
        }
    }
}

namespace Brimeto.Ssi.Driver.MockBase.Features
{
    /// <summary>The sensor properties interface of a simulated sensor; the mock reports none.</summary>
    public class SsiSensorProperties : ISsiInterface
    {
        public SsiSensorProperties(MockSensorBase sensor)
        {
        }
    }

    /// <summary>The power interface of a simulated sensor; the mock reports none.</summary>
    public class SsiPower : ISsiInterface
    {
        public SsiPower(MockSensorBase sensor)
        {
        }
    }
}
