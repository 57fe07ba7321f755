using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace GarvoNix.Tests.Devices
{
    /// <summary>
    /// The serial cable between the program and a monitor stand-in: socat's pty pair. The program
    /// opens <see cref="PortEnd"/> as its serial port; the stand-in uses <see cref="MonitorEnd"/>.
    /// Disposing it pulls the cable: socat ends and takes both names away.
    /// </summary>
    internal sealed class MonitorCable : IDisposable
    {
        private readonly Process _socat;

        /// <param name="portEnd">The port's name; by default a new name under the temp folder.</param>
        public MonitorCable(string portEnd = null)
        {
            var name = Guid.NewGuid().ToString("N").Substring(0, 8);
            PortEnd = portEnd ?? Path.Combine(Path.GetTempPath(), "garvonix-port-" + name);
            MonitorEnd = Path.Combine(Path.GetTempPath(), "garvonix-monitor-" + name);
            _socat = Start("socat", $"pty,raw,echo=0,link={PortEnd} pty,raw,echo=0,link={MonitorEnd}");
            Eventually(() => File.Exists(PortEnd) && File.Exists(MonitorEnd));
        }

        public string PortEnd { get; }

        public string MonitorEnd { get; }

        /// <summary>
        /// Prints a printout to the monitor's end, as a passive monitor does (stubs/PassiveMonitor).
        /// </summary>
        public Task Print(byte[] printout)
        {
            var file = Path.GetTempFileName();
            File.WriteAllBytes(file, printout);
            var print = Start("sh", $"{Repo("stubs/PassiveMonitor/print.sh")} {file} {MonitorEnd}");
            return Task.Run(() =>
            {
                print.WaitForExit();
                File.Delete(file);
            });
        }

        public void Dispose()
        {
            if (!_socat.HasExited)
            {
                // SIGTERM, on which socat removes its links
                Start("kill", _socat.Id.ToString()).WaitForExit();
                _socat.WaitForExit(5000);
            }
        }

        private static Process Start(string program, string arguments)
        {
            return Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false });
        }

        public static string Repo(string path)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs")))
            {
                dir = dir.Parent;
            }

            return Path.Combine(dir.FullName, path);
        }

        public static void Eventually(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(100);
            }

            Assert.True(condition());
        }
    }
}
