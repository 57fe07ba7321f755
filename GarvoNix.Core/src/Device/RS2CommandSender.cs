/*
 * Sends one request over a serial port and collects the device's reply into a memory stream.
 * SendRequest opens the port if needed, raises RTS, writes the request bytes, waits a configured
 * pause, then hands the same port to ComPortAsyncReader.readData, which reads until the packet is
 * complete or the line goes quiet. The finally block closes the port whatever the outcome, so each
 * call is a complete open, write, read and close cycle. Failures are logged and mapped: access
 * denial becomes ComPortAccessDeniedException, anything not caught by an earlier clause becomes
 * DeviceCommunicationException, and the remaining caught types are rethrown.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using Spruce.BusinessLayer.Exceptions;
using Spruce.BusinessLayer.Interfaces;
using Spruce.BusinessLayer.Model.Exceptions;

namespace GarvoNix.Core.Device
{
  public class RS2CommandSender : IRS2CommandSender
  {
    private readonly SerialPort _port;
    private readonly ILogger _logger;
    /// <summary>
    /// Built over the same SerialPort instance, so the reader reads from the port this class opens
    /// and closes.
    /// </summary>
    private readonly ComPortAsyncReader _comPortReader;
    /// <summary>
    /// Pause in milliseconds between writing the request and starting to read the answer.
    /// </summary>
    private readonly int _delayBeforAnswerMs;

    public RS2CommandSender(SerialPort port, ILogger logger, int delayBeforAnswerMs)
    {
      _port = port;
      _logger = logger;
      _delayBeforAnswerMs = delayBeforAnswerMs;

      _comPortReader = new ComPortAsyncReader(_port);
    }

    public async Task<MemoryStream> SendRequest(byte[] request, CancellationToken cts)
    {
      // Convenience overload: a fresh stream, no progress callback, and the reader's own default
      // quiet-line timeout.
      return await SendRequest(request, null, cts, null, null);
    }

    public async Task<MemoryStream> SendRequest(byte[] request, MemoryStream outStream, CancellationToken cts, Action<int> progress, TimeSpan? timeOut)
    {
      // With a caller-supplied stream the reply is written at its current position, and the Length
      // logged below includes anything already in it.
      if (outStream == null)
      {
        outStream = new MemoryStream();
      }

      try
      {
        if (!_port.IsOpen)
        {
          _port.Open();
        }

        _logger.Trace(Subsystem.Protocol, "Com port is opened.");

        // Data Access Protocol support for Arduino-based boards like Titan/Switch/Tunnel Sprucers.
        _port.RtsEnable = true;

        _logger.Trace(Subsystem.Protocol, $"Sent write request into com port.");
        // The write gets no token, so cancellation is first observed by the delay below and then
        // by the reader.
        await _port.BaseStream.WriteAsync(request, 0, request.Length);

        // Cancelling here raises a TaskCanceledException, which the OperationCanceledException
        // clause logs and rethrows.
        await Task.Delay(TimeSpan.FromMilliseconds(_delayBeforAnswerMs), cts);
        _logger.Trace(Subsystem.Protocol, $"Listen to response...");

        await _comPortReader.readData(cts, outStream, progress, timeOut);

        _logger.Trace(Subsystem.Protocol, $"Receive response. Read {outStream.Length} bytes.");

        return outStream;
      }
      catch (UnauthorizedAccessException exception)
      {
        _logger.LogException(Subsystem.Protocol, exception);
        throw new ComPortAccessDeniedException(exception.Message, _port.PortName);
      }
      catch (ComPortException)
      {
        //just rethrow custom exception
        throw;
      }
      catch (InvalidOperationException exception)
      {
        _logger.LogException(Subsystem.Protocol, exception);
        //just rethrow exception, can be thrown in test
        throw exception;
      }
      catch (OperationCanceledException exception)
      {
        _logger.LogException(Subsystem.Protocol, exception);
        throw exception;
      }
      catch (Exception e)
      {
        _logger.LogException(Subsystem.Protocol, e);
        throw new DeviceCommunicationException($"Error during communication with device on {_port.PortName}! Unable to download data, please try later.", e);
      }
      finally
      {
        // Runs on success and on every failure path, so the port never stays open between
        // requests.
        if (_port.IsOpen)
        {
          _port.Close();
        }
      }
    }
  }
}
