using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Spruce.BusinessLayer.Model.Settings;
using Xunit;

namespace GarvoNix.Tests.Support
{
    /// <summary>
    /// Starts the web service stand-in (stubs/WebService) on a free local port for the tests of
    /// the "WebService" collection, and stops it after them.
    /// </summary>
    public sealed class WebServiceFixture : IDisposable
    {
        public const string Email = "tester@example.com";
        public const string Password = "radon123";

        private readonly Process _process;
        private readonly List<string> _output = new List<string>();

        public WebServiceFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            BaseUrl = $"http://127.0.0.1:{port}/";

            var dll = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "../../../../stubs/WebService/bin/Debug/net10.0/WebService.dll"));
            _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {BaseUrl}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // Output lines arrive on another thread, so the list is only touched under its lock.
            _process.OutputDataReceived += (s, e) =>
            {
                lock (_output) _output.Add(e.Data);
            };
            _process.BeginOutputReadLine();
            // Standard error is read and discarded so its buffer cannot fill and stall the
            // process.
            _process.BeginErrorReadLine();

            for (var i = 0; i < 100; i++)
            {
                try
                {
                    using (var client = new WebClient())
                    {
                        client.DownloadString(BaseUrl + "health");
                        return;
                    }
                }
                catch (WebException)
                {
                    Thread.Sleep(200);
                }
            }

            // Reached only when every try failed; the message names the assembly path that was
            // started.
            throw new InvalidOperationException("The web service stand-in did not start: " + dll);
        }

        public string BaseUrl { get; }

        /// <summary>
        /// Waits up to ten seconds for the stand-in to log a line that matches (for example a
        /// report it was asked to e-mail); its output arrives asynchronously.
        /// </summary>
        public bool Logged(Func<string, bool> match)
        {
            // 100 checks 100 ms apart make up the ten-second wait.
            for (var i = 0; i < 100; i++)
            {
                lock (_output)
                {
                    // A null line is what the output event delivers when the stream closes, so it
                    // is skipped before calling match.
                    if (_output.Any(line => line != null && match(line))) return true;
                }

                Thread.Sleep(100);
            }

            return false;
        }

        public WebApiConfiguration Configuration => new WebApiConfiguration
        {
            BaseUrl = BaseUrl,
            ApiVersion = "api/v1",
            Acount = "/Account",
            TesterManagement = "/Tester",
            TestDetailsManagement = "/TestDetails"
        };

        public void Dispose()
        {
            // The process may already have exited, for example after a crash, and is only killed
            // if it is still running.
            if (!_process.HasExited)
            {
                _process.Kill();
            }
        }
    }

    /// <summary>
    /// Test classes marked with this collection name receive the shared fixture through their
    /// constructor.
    /// </summary>
    [CollectionDefinition("WebService")]
    public class WebServiceCollection : ICollectionFixture<WebServiceFixture>
    {
    }
}
