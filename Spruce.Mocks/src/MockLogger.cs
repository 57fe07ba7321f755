/*
 * Implements the logger by writing every entry to the Debug output, so entries are seen only by
 * attached debug listeners such as a debugger, and only in builds with the DEBUG symbol; nothing
 * is kept or written to a file.
 */
using System;
using System.Diagnostics;
using System.Text;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;

namespace Spruce.Mocks
{
    public partial class MockLogger:ILogger
    {
        /// <summary>Пишет информацию в полный журнал.View log</summary>
        /// <param name="level" />
        /// <param name="subsystem" />
        /// <param name="message" />
        public void Log(LogLevel level, Subsystem subsystem, string message)
        {
            // The local time comes first in the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss), then
            // level, subsystem and message, separated by spaces.
            Debug.WriteLine($"{DateTimeOffset.Now:s} {level} {subsystem} {message}");
        }

        /// <summary>
        /// Пишет телеметрию с устройства в журнал.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="data"></param>
        public void LogDeviceOutput(DeviceId device, byte[] data)
        {
            // The bytes are decoded as UTF-8 whatever the device type; a null array throws here.
            var s = Encoding.UTF8.GetString(data);
            Debug.WriteLine($"{device:s} ****************************************");
            Debug.WriteLine(s);
            Debug.WriteLine("****************************************");
        }

        public void Trace(Subsystem subsystem, string message)
        {
            // Only the message is written, without timestamp or subsystem.
            Debug.WriteLine(message);
        }

        public void LogException(Subsystem subsystem, Exception exception)
        {
            // Every exception is written at Error level with its Message alone, so stack trace and
            // inner exceptions are lost.
            var level = LogLevel.Error;
            Debug.WriteLine($"{DateTimeOffset.Now:s} {level} {subsystem} {exception.Message}");
        }
    }
}
