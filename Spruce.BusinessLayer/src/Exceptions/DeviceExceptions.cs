using Spruce.BusinessLayer.Model.Exceptions;
using Spruce.BusinessLayer.Properties;

namespace Spruce.BusinessLayer.Exceptions
{
    /// <summary>
    /// The monitor printed that it has no data.
    /// </summary>
    public class NoDataException : BusinessLayerException
    {
        public NoDataException() : base(Resources.NoDataException)
        {
        }
    }

    /// <summary>
    /// A serial port failed; the message names the port.
    /// </summary>
    public class ComPortException : DeviceCommunicationException
    {
        public ComPortException(string message, string portName) : base(message)
        {
            PortName = portName;
        }

        public string PortName { get; }
    }

    public class ComPortTimeoutException : ComPortException
    {
        public ComPortTimeoutException(string details, string portName, int timeoutSeconds)
            : base(string.Format(Resources.ComPortTimeoutTemplate, portName), portName)
        {
            TimeoutSeconds = timeoutSeconds;
        }

        public int TimeoutSeconds { get; }
    }

    public class ComPortAccessDeniedException : ComPortException
    {
        public ComPortAccessDeniedException(string details, string portName)
            : base(string.Format(Resources.ComPortAccessDiniedTemplate, portName), portName)
        {
        }
    }

    public class ComNoRs2ConnectionResponseException : ComPortException
    {
        public ComNoRs2ConnectionResponseException(string response, string portName)
            : base(string.Format(Resources.ComNoRs2ConnectResponseTemplate, response), portName)
        {
        }
    }

    /// <summary>
    /// The monitor holds as many tests as it can keep.
    /// </summary>
    public class RS2OverlimitTestsException : BusinessLayerException
    {
        public RS2OverlimitTestsException(int testCount)
            : base(string.Format(Resources.RS2OverlimitTestCount, string.Empty, testCount))
        {
            TestCount = testCount;
        }

        public int TestCount { get; }
    }
}
