/*
 * Appends timestamped lines to a log file named by the local date under LogFolder, and writes each
 * block of monitor bytes to its own .bin file there. Trace and Verbose lines are dropped unless
 * Detailed is set. Both Trace and LogException go through Log, so trace lines obey the same
 * filter, while exception lines are always written. One static lock serializes file writes across
 * all instances, and the folder is created before each write, so a deleted folder is recreated.
 */
using System;
using System.IO;
using Spruce.BusinessLayer.Interfaces;

namespace Spruce.BusinessLayer
{
    /// <summary>
    /// Writes the program's log to a daily file in the user's local application data, and keeps
    /// what monitors send in files beside it.
    /// </summary>
    public class Logger : ILogger
    {
        private static readonly object Sync = new object();

        public static string LogFolder { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GarvoNix", "Logs");

        /// <summary>
        /// Whether Trace and Verbose lines are written: the tester's "Detailed log" (IUserSettings.LogLevelDebug).
        /// </summary>
        public static bool Detailed { get; set; }

        public void Log(LogLevel level, Subsystem subsystem, string message)
        {
            if ((level == LogLevel.Trace || level == LogLevel.Verbose) && !Detailed)
            {
                return;
            }

            // Line format: local time to the millisecond with its UTC offset, then the level, the
            // subsystem and the message.
            Write($"{DateTimeOffset.Now:yyyy-MM-dd HH:mm:ss.fff zzz} {level} {subsystem} {message}");
        }

        public void Trace(Subsystem subsystem, string message)
        {
            Log(LogLevel.Trace, subsystem, message);
        }

        public void LogException(Subsystem subsystem, Exception exception)
        {
            Log(LogLevel.Exception, subsystem, exception.ToString());
        }

        public void LogDeviceOutput(DeviceId device, byte[] data)
        {
            // Null-conditional access keeps a null device from throwing; its type and serial parts
            // are then empty. The millisecond stamp keeps files written within the same second
            // apart.
            var fileName = $"device-{device?.Type}-{device?.Serial}-{DateTimeOffset.Now:yyyyMMdd-HHmmss-fff}.bin";
            lock (Sync)
            {
                Directory.CreateDirectory(LogFolder);
                // Characters that are not allowed in file names are replaced by splitting the name
                // on them and joining the pieces with underscores.
                File.WriteAllBytes(Path.Combine(LogFolder, string.Join("_", fileName.Split(Path.GetInvalidFileNameChars()))), data);
            }

            Log(LogLevel.Info, Subsystem.DeviceCommunications, $"{data.Length} bytes from {device} kept in {fileName}");
        }

        private static void Write(string line)
        {
            lock (Sync)
            {
                Directory.CreateDirectory(LogFolder);
                // The file name takes the local date at the time of writing, so lines written
                // after midnight go to a new file.
                File.AppendAllText(Path.Combine(LogFolder, $"log-{DateTime.Now:yyyyMMdd}.txt"), line + Environment.NewLine);
            }
        }
    }
}
