// Stand-in for the Brimeto Precision SDK (not the real SDK): the core types a driver and its host share,
// written from what the driver and the host example call.
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces;

namespace Brimeto.Ssi
{
    /// <summary>What a driver tells the host about itself.</summary>
    public interface IDriverInformation
    {
        Guid UniqueId { get; }
        string DisplayName { get; }
        string Version { get; }
        string Copyright { get; }
        string LicenseName { get; }
    }

    /// <summary>Marks the class the host loads as the driver, naming the type of its driver information.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class SensorDriverAttribute : Attribute
    {
        public SensorDriverAttribute(Type driverInformationType)
        {
            DriverInformationType = driverInformationType;
        }

        public Type DriverInformationType { get; }
    }

    /// <summary>The host application's licence, handed to the driver.</summary>
    public interface IApplicationLicense
    {
    }

    /// <summary>A sensor as the host sees it.</summary>
    public interface ISensor
    {
        void Connect();

        void Disconnect();

        /// <summary>The interfaces the sensor gives.</summary>
        IEnumerable<ISsiInterface> ListInterfaces();

        /// <summary>The first interface of the sensor that is a T, or null.</summary>
        T GetInterface<T>() where T : class;
    }

    /// <summary>Marks an interface a sensor gives.</summary>
    public interface ISsiInterface
    {
    }

    /// <summary>An error reported by the receiver, with its error code.</summary>
    public class SsiException : Exception
    {
        public SsiException(string message, int errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }

    /// <summary>The receiver is in a mode that does not allow the call.</summary>
    public class NotSupportedModeException : Exception
    {
        public NotSupportedModeException(string message)
            : base(message)
        {
        }
    }
}

namespace Brimeto.Ssi.Connection
{
    public enum ConnectionState
    {
        Disconnected,
        Connected,
        ConnectedAndConfigured
    }

    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public ConnectionStateChangedEventArgs(ConnectionState connectionState)
        {
            ConnectionState = connectionState;
        }

        public ConnectionState ConnectionState { get; }
    }
}

namespace Brimeto.Ssi.Interfaces
{
    public enum StreamingState
    {
        Idle,
        Starting,
        Running,
        Disabled,
        StreamingGeneric,
        Stopping,
        Stopped
    }

    public enum Parity
    {
        None,
        Odd,
        Even
    }
}

namespace Brimeto.Ssi.DriverCommon
{
    /// <summary>Base of the interfaces that stream data, holding their streaming state.</summary>
    public abstract class SsiStreamingInterfaceBase : ISsiInterface
    {
        protected SsiStreamingInterfaceBase(StreamingState initialState)
        {
            CurrentStreamingState = initialState;
        }

        public StreamingState CurrentStreamingState { get; protected set; }
    }
}

namespace Brimeto.Ssi.DriverCommon.Core.Common.Extensions
{
    public static class SupportedExtensions
    {
        /// <summary>True when the value is among the supported ones.</summary>
        public static bool IsSupported<T>(this IEnumerable<T> supported, T value)
        {
            return supported.Contains(value);
        }
    }
}
