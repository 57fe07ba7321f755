/*
 * Builds the byte packets sent to the RS2 device and turns its replies into typed responses and
 * readings. Each request method passes a payload type to RequestBuilder, which wraps the payload
 * in a Packet and serializes it; some also pass a lambda that fills in the payload fields. Each
 * parse method passes a stream to ResponseBuilder, which first turns a NAK reply into an
 * RS2NakException. The timestamp from the connect reply feeds GetAuthRequest. Test results go
 * through AutoMapper into DeviceReadings.
 */
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using System;
using System.IO;

using AutoMapper;



namespace Spruce.Parser.BelnodorRS2
{
    public class BelnodorRS2ProtocolFactory: IDeviceProtocolParser, IBelnodorRS2ProtocolFactory
    {

        /// <summary>
        /// Decodes a whole test result packet and maps it straight to DeviceReadings, without the
        /// summary times that ParseTestResult keeps. The stream is a read-only view over the
        /// caller's array and is disposed once decoding returns.
        /// </summary>
        public DeviceReadings Parse(byte[] data)
        {
            MemoryStream input = new MemoryStream(data, false);
            TestResultResponse resultResponse = ResponseBuilder<TestResultResponse>.create(input);
            input.Dispose();

            return Mapper.Map<DeviceReadings>(resultResponse);
        }

        public byte[] GetConnectRequest()
        {
            // Unlike the other no-argument requests, this one names its protocol version
            // explicitly; the value is V1, the same version create() uses.
            return RequestBuilder<ConnectRequest>.CreateWithVersion(ProtocolVersion.V1);
        }

        public byte[] GetAuthRequest(ConnectResponse connectResponse)
        {
            // The payload carries a CRC computed from the timestamp in the connect reply, so this
            // call needs a ConnectResponse already parsed by ParseConnectResponse.
            return RequestBuilder<AuthRequest>.create(() => AuthRequest.FromConnectResponse(connectResponse));
        }

        public byte[] GetStatusRequest()
        {
            return RequestBuilder<StatusRequest>.create();
        }

        public byte[] GetVersionRequest()
        {
            return RequestBuilder<VersionRequest>.create();
        }

        public byte[] ResetQcRequest()
        {
            return RequestBuilder<ResetQcRequest>.create();
        }

        public byte[] GetTestListRequest()
        {
            return RequestBuilder<GetTestListRequest>.create();
        }

        /// <summary>
        /// Delay is one byte and Duration two, so three bytes of fields follow the PacketType and
        /// ProtocolVersion.
        /// </summary>
        public byte[] GetStartTestRequest(byte delay, ushort duration)
        {
            return RequestBuilder<StartTestRequest>.create(() => new StartTestRequest
            {
                Delay = delay,
                Duration = duration
            });
        }

        public byte[] GetStopTestRequest()
        {
            return RequestBuilder<StopTestRequest>.create();
        }

        public byte[] GetQcRequest()
        {
            return RequestBuilder<ResetQcRequest>.create();

        }

        /// <summary>
        /// A test is addressed by its serial and its timestamp together, packed into one TestId.
        /// </summary>
        public byte[] GetTestResultRequest(ushort testSerial, ulong testTimestamp)
        {
            return RequestBuilder<GetTestResultRequest>.create(() => {
                return new GetTestResultRequest { TestId = new TestId {TestSerial = testSerial, TestTimestamp = testTimestamp } };
            });
        }

        public byte[] SetClockRequest(long timestampSec)
        {
            return RequestBuilder<SetClockRequest>.create(() => {
                return new SetClockRequest { Timestamp = (ulong)timestampSec };
            });
        }

        public byte[] DeleteTestResult(ushort testSerial, ulong testTimestamp)
        {
            return RequestBuilder<DeleteTestRequest>.create(() => {
                return new DeleteTestRequest {TestId = new TestId {TestSerial = testSerial, TestTimestamp = testTimestamp } };
            });
        }

        public ConnectResponse ParseConnectResponse(Stream repsonse)
        {
            return ResponseBuilder<ConnectResponse>.create(repsonse);
        }

        public StatusResponse ParseStatusResponse(Stream repsonse)
        {
            return ResponseBuilder<StatusResponse>.create(repsonse);
        }

        public TestStartedResponse ParseStartedResponse(Stream repsonse)
        {
            return ResponseBuilder<TestStartedResponse>.create(repsonse);
        }

        public CommandAckResponse ParseCommandAckResponse(Stream repsonse)
        {
            return ResponseBuilder<CommandAckResponse>.create(repsonse);
        }

        public TestListResponse ParseTestListResponse(Stream response)
        {
            return ResponseBuilder<TestListResponse>.create(response);
        }

        /// <summary>
        /// Fills the caller's TestDetails in place and returns that same object. Start and End are
        /// Unix seconds; a TestEnd of 0 leaves End null, and a value outside the range
        /// DateTimeOffset accepts makes FromUnixTimeSeconds throw.
        /// </summary>
        public TestDetails ParseTestResult(MemoryStream data, TestDetails testDetails)
        {

            TestResultResponse resultResponse = ResponseBuilder<TestResultResponse>.create(data);
            testDetails.Start = DateTimeOffset.FromUnixTimeSeconds((long)resultResponse.SummaryRecord.TestStart);
            testDetails.End = resultResponse.SummaryRecord.TestEnd > 0 ? DateTimeOffset.FromUnixTimeSeconds((long)resultResponse.SummaryRecord.TestEnd) : (DateTimeOffset?)null;
            testDetails.Delay = resultResponse.SummaryRecord.Delay;
            testDetails.Results = Mapper.Map<DeviceReadings>(resultResponse);
            // Must run after the mapping, since it reads HoursRecorded from the mapped Results.
            testDetails.TestDuration = testDetails.Results.HoursRecorded;
            // ToArray copies the whole buffer whatever the position; the rewind leaves the
            // caller's stream at its start.
            data.Seek(0, SeekOrigin.Begin);
            testDetails.RawResults = data.ToArray();
            return testDetails;
        }
    }
}
