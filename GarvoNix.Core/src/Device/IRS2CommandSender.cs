using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GarvoNix.Core.Device
{
    /// <summary>
    /// Sends request to device, commonly by `Write` method
    /// </summary>
    public interface IRS2CommandSender
    {
        /// <summary>
        /// Send request to device, write response to stream
        /// </summary>
        /// <param name="request">Request to write</param>
        /// <param name="cts">Cancellation token</param>
        /// <returns>received data in stream</returns>
        Task<MemoryStream> SendRequest(byte[] request, CancellationToken cts);

        /// <summary>
        /// Send request to device, write response to stream
        /// </summary>
        /// <param name="request">Request to write</param>
        /// <param name="outStream">Stream that shall store incoming data</param>
        /// <param name="cts">Cancellation Token</param>
        /// <param name="progress">Callback to display progress</param>
        /// <param name="timeOut">Time out for sending request</param>
        /// <returns>received data in stream</returns>
        Task<MemoryStream> SendRequest(byte[] request, MemoryStream outStream, CancellationToken cts, Action<int> progress, TimeSpan? timeOut);
    }
}
