using System;

namespace Spruce.BusinessLayer
{
    /// <summary>
    /// A failure the program knows how to explain to the tester.
    /// </summary>
    public class BusinessLayerException : Exception
    {
        public BusinessLayerException()
        {
        }

        public BusinessLayerException(string message) : base(message)
        {
        }

        public BusinessLayerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The monitor refused a request of the binary protocol.
    /// </summary>
    public class RS2NakException : BusinessLayerException
    {
        public RS2NakException(string request, ushort errorCode)
            : base(string.Format(Properties.Resources.RS2NakExceptionTemplate, request + " " + errorCode))
        {
            Request = request;
            ErrorCode = errorCode;
        }

        public string Request { get; }

        public ushort ErrorCode { get; }
    }
}
