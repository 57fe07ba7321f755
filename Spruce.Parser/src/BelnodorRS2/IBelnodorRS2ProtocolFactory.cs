/*
 * Builds request packets as byte arrays and parses device responses from streams for the binary
 * device link. GetAuthRequest needs a parsed ConnectResponse, so the connect exchange must happen
 * first. ParseTestResult fills and returns a TestDetails that the caller supplies.
 */
using System.IO;
using Spruce.BusinessLayer;

namespace Spruce.Parser.BelnodorRS2
{
    public interface IBelnodorRS2ProtocolFactory
    {
        byte[] GetConnectRequest();
        byte[] GetAuthRequest(ConnectResponse connectResponse);
        byte[] GetStatusRequest();
        byte[] GetVersionRequest();
        byte[] GetTestListRequest();
        byte[] GetStartTestRequest(byte delay, ushort duration);
        byte[] GetStopTestRequest();
        byte[] GetQcRequest();
        /// <summary>
        /// A test is addressed by its serial plus its timestamp, the same pair that TestId holds;
        /// DeleteTestResult uses that pair too.
        /// </summary>
        byte[] GetTestResultRequest(ushort testSerial, ulong testTimestamp);
        byte[] SetClockRequest(long timestampSec);
        byte[] DeleteTestResult(ushort testSerial, ulong testTimestamp);
        ConnectResponse ParseConnectResponse(Stream repsonse);
        StatusResponse ParseStatusResponse(Stream repsonse);
        TestStartedResponse ParseStartedResponse(Stream repsonse);
        CommandAckResponse ParseCommandAckResponse(Stream repsonse);
        TestListResponse ParseTestListResponse(Stream response);
        TestDetails ParseTestResult(MemoryStream data, TestDetails testDetails);
    }
}
