using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Exceptions;
using Spruce.BusinessLayer.Model.Exceptions;

namespace GarvoNix.Core.Device
{
  /// <summary>
  /// Class is designed to read data from com port in async clean way 
  /// and provide data reading with timeout.
  /// BaseStream.ReadAsync has issues with timeout and can hang cancel token.
  /// </summary>
  public class ComPortAsyncReader
  {
    private readonly SerialPort _port;

    private int _maxBufferSize = 10000;
    private int _repeatDelay = 100;
    private int _packetOverhead = 5;
    //this is the offset of total packet byte count in downloaded data
    private int _packetLenghtOffset = 1;

    //timeout of start reading
    private readonly TimeSpan InitTimeout = TimeSpan.FromSeconds(10);
    //min pause (after some data will be read) after which the reading will be finished
    private readonly TimeSpan ReadTimeout = TimeSpan.FromSeconds(1);

    public ComPortAsyncReader(SerialPort port)
    {
      _port = port;

      _maxBufferSize = 10000;
    }

    /// <summary>
    /// Reads data asynchronously in task using _port.BaseStream. Method is designed to work with DataAccessProtocol serial rs-2 implementation.
    /// </summary>
    /// <param name="ct">cancelation token</param>
    /// <param name="outStream">stream where data be written</param>
    /// <param name="progressAction">progress update</param>
    /// <param name="readTimeout">pause after received data that ends the reading</param>
    /// <returns></returns>
    public async Task readData(CancellationToken ct, Stream outStream, Action<int> progressAction = null, TimeSpan? readTimeout = null)
    {
      var buffer = new byte[_maxBufferSize];
      TimeSpan readTimeoutSpan = readTimeout ?? ReadTimeout;
      try
      {
        using (ct.Register(() => _port.Close()))
        {
          var readBytes = 0;
          var totalReadBytes = 0;
          var sinceLastFlush = 0;
          var flushThreshold = 100;
          var totalExpectedBytes = 0;
          //the packet's first bytes, up to its byte count, gathered over the reads
          var header = new byte[_packetLenghtOffset + 2];
          bool allDataRead = false;

          while (readBytes >= 0 && !allDataRead)
          {
            var readComTask = _port.BaseStream.ReadAsync(buffer, 0, _maxBufferSize, ct);
            var timeoutTask = Task.Delay(totalReadBytes > 0 ? readTimeoutSpan : InitTimeout, ct).ContinueWith((task1, o) => -1, null, ct);

            var task = await Task.WhenAny(readComTask, timeoutTask);
            if (task.IsCanceled)
            {
              Debug.WriteLine($"ComPortAsyncReader: Task is cancelled! {_port.PortName}!");
              ct.ThrowIfCancellationRequested();
            }

            if (task == timeoutTask)
            {
              if (totalReadBytes == 0)
              {
                Debug.WriteLine($"ComPortAsyncReader: Timeout appeared during communication with device on {_port.PortName}!");

                throw new ComPortTimeoutException($"No data received from {_port.PortName} for {InitTimeout}!", _port.PortName, InitTimeout.Seconds);
              }
              else
              {
                Debug.WriteLine($"{nameof(ComPortAsyncReader)}: No data received from {_port.PortName} for {ReadTimeout}. End of transmission.");
              }
            }

            readBytes = await task;
            for (var i = 0; i < readBytes && totalReadBytes + i < header.Length; i++)
            {
              header[totalReadBytes + i] = buffer[i];
            }
            totalReadBytes += readBytes;

            if (totalExpectedBytes == 0 && totalReadBytes >= header.Length)
            {
              totalExpectedBytes = BitConverter.ToUInt16(header, _packetLenghtOffset);
              totalExpectedBytes += _packetOverhead;
            }

            sinceLastFlush += readBytes;
            Debug.WriteLine($"{nameof(ComPortAsyncReader)}: Read {readBytes}, total {totalReadBytes}");

            progressAction?.Invoke(totalReadBytes);

            //if we know how many bytes we need to get for this packet and we got this number - exit while loop
            if (totalExpectedBytes != 0 && totalReadBytes >= totalExpectedBytes)
            {
              await outStream.WriteAsync(buffer, 0, readBytes, ct);
              allDataRead = true;
            }
            else
            {
              if (totalReadBytes > 0)
              {
                await Task.Delay(TimeSpan.FromMilliseconds(_repeatDelay), ct);
              }

              if (readBytes > 0)
              {
                await outStream.WriteAsync(buffer, 0, readBytes, ct);

                if (sinceLastFlush > flushThreshold)
                {
                  outStream.Flush();
                  sinceLastFlush = 0;
                }
              }
            }

            //this check is just for safe scenarios to be sure that we don't keep polling the port 
            //when the task was already cancelled
            if (ct.IsCancellationRequested)
            {
              outStream.Flush();
              Debug.WriteLine($"ComPortAsyncReader: Task is cancelled! {_port.PortName}!");
              ct.ThrowIfCancellationRequested();
            }
          }

          outStream.Flush();
        }
      }
      catch (Exception e)
      {
        if (e is OperationCanceledException || e is BusinessLayerException)
        {
          throw;
        }
        else
        {
          Debug.WriteLine($"ComPortAsyncReader: Error during communication with device on {_port.PortName}!");
          Debug.WriteLine($"{nameof(ComPortAsyncReader)}: {e}");
          throw new DeviceCommunicationException($"Error during communication with device on {_port.PortName}! Unable to download data, please try later.", e);
        }

      }
    }
  }
}
