using System;
using Spruce.BusinessLayer.Properties;
using Spruce.DataLayer;

namespace Spruce.BusinessLayer.Model.Exceptions
{
    /// <summary>
    /// An operation is not allowed in the current state.
    /// </summary>
    public class BusinessAssertionException : BusinessLayerException
    {
        public BusinessAssertionException(string message) : base(message)
        {
        }
    }

    public class DeviceCommunicationException : BusinessLayerException
    {
        public DeviceCommunicationException(string message) : base(message)
        {
        }

        public DeviceCommunicationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The web service answered with an error status.
    /// </summary>
    public class WebSiteApiException : BusinessLayerException
    {
        public WebSiteApiException(int statusCode, string error)
            : base(Resources.HttpErrorExceptionMessage + ": " + statusCode + " " + error)
        {
            StatusCode = statusCode;
            Error = error;
        }

        public int StatusCode { get; }

        public string Error { get; }
    }

    /// <summary>
    /// The web service refused the tester's e-mail and password.
    /// </summary>
    public class AutorizationException : BusinessLayerException
    {
        public AutorizationException(string reason) : base(Resources.NotAuthorizedExceptionMessage)
        {
            Reason = reason;
        }

        public string Reason { get; }
    }

    /// <summary>
    /// The monitor that printed is not of the test's type.
    /// </summary>
    public class WrongDeviceTypeException : BusinessLayerException
    {
        public WrongDeviceTypeException(DeviceType expected, DeviceType actual)
            : base(string.Format(Resources.WrongDeviceType, actual))
        {
            Expected = expected;
            Actual = actual;
        }

        public DeviceType Expected { get; }

        public DeviceType Actual { get; }
    }
}
