/*
 * Copies whatever a serial device sends into a caller's stream until the line goes quiet. The port
 * arrives configured but closed. DownloadRawData opens it, races each read against a delay, writes
 * every chunk out, and closes the port in its finally block, so the port stays open only while a
 * download runs.
 */
namespace GarvoNix.Core.Device
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Ports;
    using System.Threading;
    using System.Threading.Tasks;

    using Spruce.BusinessLayer;
    using Spruce.BusinessLayer.Exceptions;
    using Spruce.BusinessLayer.Interfaces;
    using Spruce.BusinessLayer.Model.Exceptions;

    public class ComPassiveDevice : IPassiveDeviceController, IDisposable
    {
        /// <summary>
        /// Owned by this instance: Dispose releases it, while DownloadRawData only opens and closes
        /// it.
        /// </summary>
        private readonly SerialPort _port;

        public ComPassiveDevice(SerialPort port)
        {
            this._port = port;
        }

        public void Dispose()
        {
            if (this._port.IsOpen)
            {
                this._port.Close();
                this._port.Dispose();
            }
        }

        /// <summary>
        /// Ends normally once data has arrived and then a whole readTimeout passes with no read
        /// finishing. If nothing arrives within initTimeout before the first byte, it throws
        /// ComPortTimeoutException instead.
        /// </summary>
        public async Task DownloadRawData(
            CancellationToken ct,
            Stream outStream,
            TimeSpan initTimeout,
            TimeSpan readTimeout,
            Action<int> progressAction = null)
        {
            int bufSize = 10000;
            const string source = "DownloadRawData";

            var buffer = new byte[bufSize];

            try
            {
                this._port.Open();

                // Cancellation also closes the port, in addition to cancelling the token-aware
                // tasks below.
                using (ct.Register(() => this._port.Close()))
                {
                    int readBytes = 0;
                    int totalReadBytes = 0;
                    int sinceLastFlush = 0;
                    int flushThreshold = 100;

                    while (readBytes >= 0)
                    {
                        // Under Mono a read that gets nothing for ReadTimeout throws TimeoutException, where .NET's
                        // serial stream completes it with 0 bytes: take it as the empty read the loop expects.
                        var readComTask = this._port.BaseStream.ReadAsync(buffer, 0, bufSize, ct)
                            .ContinueWith(t => t.Exception?.InnerException is TimeoutException ? 0 : t.GetAwaiter().GetResult(), TaskScheduler.Default);
                        // The deadline is initTimeout until any byte has been counted, then
                        // readTimeout. With 30 s and 5 s, the device has 30 s to start sending,
                        // after which a 5 s gap ends the transfer. A cancelled ct cancels this
                        // task instead of letting it yield -1.
                        var timeoutTask = Task
                            .Delay(totalReadBytes > 0 ? readTimeout : initTimeout, ct)
                            .ContinueWith((task1, o) => -1, null, ct);

                        var task = await Task.WhenAny(readComTask, timeoutTask);

                        if (task.IsCanceled)
                        {
                            Debug.WriteLine(source + ": Task is cancelled! " + this._port.PortName + "!");
                            ct.ThrowIfCancellationRequested();
                        }

                        if (task == timeoutTask)
                        {
                            if (totalReadBytes == 0)
                            {
                                Debug.WriteLine(source + ": Timeout appeared during communication with device on " + this._port.PortName + "!");

                                throw new ComPortTimeoutException($"No data received from {this._port.PortName} for {initTimeout}!", this._port.PortName, (int)initTimeout.TotalSeconds);
                            }
                            else
                            {
                                Debug.WriteLine($"{source}: No data received from {this._port.PortName} for {readTimeout}. End of transmission.");
                            }
                        }

                        // Yields the byte count, or -1 for a timeout, which breaks the loop, or
                        // rethrows a read failure into the catch below.
                        readBytes = await task;

                        if (readBytes < 0)
                        {
                            break;
                        }

                        totalReadBytes += readBytes;
                        sinceLastFlush += readBytes;
                        Debug.WriteLine($"{source}: Read {readBytes}, total {totalReadBytes}");

                        progressAction?.Invoke(totalReadBytes);

                        if (totalReadBytes > 0)
                        {
                            // Once data has started, every pass waits one second before the next
                            // read is issued, so each readTimeout window opens only after that
                            // pause.
                            await Task.Delay(TimeSpan.FromMilliseconds(1000), ct);
                        }

                        if (readBytes > 0)
                        {
                            await outStream.WriteAsync(buffer, 0, readBytes, ct);

                            // Flushes once more than 100 bytes have gathered: reads of 60 and then
                            // 50 bytes flush after the second write and reset the count.
                            if (sinceLastFlush > flushThreshold)
                            {
                                outStream.Flush();
                                sinceLastFlush = 0;
                            }
                        }

                        // Data already written is flushed before the cancellation exception
                        // leaves, so the stream keeps the partial download.
                        if (ct.IsCancellationRequested)
                        {
                            outStream.Flush();
                            Debug.WriteLine(source + ": Task is cancelled! " + this._port.PortName + "!");
                            ct.ThrowIfCancellationRequested();
                        }
                    }

                    outStream.Flush();
                }
            }
            catch (Exception e)
            {
                // Cancellation and business-layer exceptions pass through unchanged; any other
                // failure is written to debug output and wrapped with the port name in the
                // message.
                if (e is OperationCanceledException || e is BusinessLayerException)
                {
                    throw;
                }

                Debug.WriteLine(source + ": Error during communication with device on " + this._port.PortName + "!");
                Debug.WriteLine($"{source}: {e}");
                throw new DeviceCommunicationException("Error during communication with device on " + this._port.PortName + "! Unable to download data, please try later.", e);
            }
            finally
            {
                if (this._port.IsOpen)
                {
                    this._port.Close();
                }
            }
        }
    }
}
