/*
 * Replays a captured device recording held as an embedded resource in place of a real passive
 * download. The capture is picked when the object is built. The download waits, reports progress,
 * then writes the whole capture at once. Nothing needs disposing.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Spruce.BusinessLayer.Interfaces;
using Spruce.DataLayer;
using Spruce.Mocks.Resources;

namespace Spruce.Mocks
{
    public class MockPassiveDevice : IPassiveDeviceController, IDisposable
    {
        private byte[] _response;
        /// <summary>
        /// Static, so it is shared by all instances: successive RS800 constructions alternate
        /// captures, starting with the RS300 one.
        /// </summary>
        private static volatile bool useRS800 = false;

        public MockPassiveDevice()
        {
            
            // Same capture as the default branch of the other constructor.
            _response =  Resource.crCapture20180515_RS300;
        }

        public MockPassiveDevice(DeviceType deviceType)
        {
            switch (deviceType)
            {
                case DeviceType.RS800:
                    _response = useRS800 ? Resource.crCapture20180515_RS800 : Resource.crCapture20180515_RS300;
                    useRS800 = !useRS800;
                    break;
                case DeviceType.SN1027:
                    _response = Resource.crCapture_SN1027;
                    break;
                default:
                    _response = Resource.crCapture20180515_RS300;
                    break;
            }
        }

        /// <summary>
        /// Скачивает данные с прибора в поток и завершает сессию
        /// </summary>
        public async Task DownloadRawData(CancellationToken ct, Stream outStream,
                                          TimeSpan initTimeout, TimeSpan readTimeout,
            Action<int> progressCallback = null)
        {

            // If ct is cancelled during any delay, the call throws and nothing is written to
            // outStream.
            await Task.Delay(TimeSpan.FromSeconds(3), ct);
            // One tick per full 1000 bytes, and the callback receives the loop index, not a
            // percentage: 2500 bytes gives calls with 0 and 1; under 1000 bytes gives none.
            for (int i = 0; i < _response.Length / 1000; i++)
            {
                progressCallback?.Invoke(i);
                await Task.Delay(TimeSpan.FromMilliseconds(1),ct);
            }
            await outStream.WriteAsync(_response, 0, _response.Length, ct);
        }

        public void Dispose()
        {
        }
    }
}
