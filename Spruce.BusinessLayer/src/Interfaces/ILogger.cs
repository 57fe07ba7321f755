using System;

namespace Spruce.BusinessLayer.Interfaces
{
    public enum LogLevel
    {
        Trace,
        Verbose,
        Info,
        Important,
        Warning,
        Error,
        Exception,
        Fatal
    }

    /// <summary>
    /// The part of the program a log line comes from.
    /// </summary>
    public enum Subsystem
    {
        Application,
        Ui,
        Controller,
        Logger,
        Network,
        Server,
        WebsiteCommunication,
        Test_synchronisation,
        PeripheralDevice,
        DeviceSerialPort,
        DeviceCommunications,
        Protocol,
        Other
    }

    public interface ILogger
    {
        void Log(LogLevel level, Subsystem subsystem, string message);

        /// <summary>
        /// Keeps the raw bytes a monitor sent.
        /// </summary>
        void LogDeviceOutput(DeviceId device, byte[] data);

        void Trace(Subsystem subsystem, string message);

        void LogException(Subsystem subsystem, Exception exception);
    }
}
