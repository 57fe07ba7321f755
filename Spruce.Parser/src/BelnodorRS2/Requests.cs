/*
 * Declares one payload class for each request the device accepts. Each parameterless constructor
 * passes its own PacketType to Payload. RequestBuilder relies on this when it creates payloads
 * through new() or Activator. Classes without extra properties serialize to just the PacketType
 * and ProtocolVersion; the others add their own fields.
 */
using BinarySerialization;
using Spruce.Parser.BelnodorRS2.Crc;

namespace Spruce.Parser.BelnodorRS2
{
    public class ConnectRequest: Payload
    {
        public ConnectRequest() : base(PacketType.ConnectRequest)
        {
        }
    }

    public class AuthRequest : Payload
    {
        public AuthRequest() : base(PacketType.AuthRequest)
        {
        }

        public ushort Crc16 { get; set; }

        /// <summary>
        /// Derives the authentication value from the timestamp the device sent in its
        /// ConnectResponse, using TimestampCrcCalculator.
        /// </summary>
        public static AuthRequest FromConnectResponse(ConnectResponse connectResponse)
        {
            return new AuthRequest
            {
                Crc16 = TimestampCrcCalculator.Crc(connectResponse.Timestamp)
            };
        }
    }

    public class DisconnectRequest: Payload
    {
        public DisconnectRequest() : base(PacketType.DisconnectRequest)
        {
        }
    }

    public class StatusRequest: Payload
    {
        public StatusRequest() : base(PacketType.StatusRequest)
        {
        }
    }

    public class VersionRequest : Payload
    {
        public VersionRequest() : base(PacketType.VersionRequest)
        {
        }
    }

    public class ResetQcRequest: Payload
    {
        public ResetQcRequest() : base(PacketType.ResetQcRequest)
        {
        }
    }

    public class StartTestRequest: Payload
    {
        public StartTestRequest() : base(PacketType.StartTestRequest)
        {
        }

        [FieldOrder(0)] public byte Delay { get; set; }
        [FieldOrder(1)] public ushort Duration { get; set; }
    }

    /// <summary>
    /// Names the test to delete by serial and timestamp together, the same way GetTestResultRequest
    /// does.
    /// </summary>
    public class DeleteTestRequest: Payload
    {
        public DeleteTestRequest() : base(PacketType.DeleteTestRequest)
        {
        }

        public TestId TestId { get; set; }
    }

    public class StopTestRequest: Payload
    {
        public StopTestRequest() : base(PacketType.StopTestRequest)
        {
        }
    }

    public class GetTestListRequest: Payload
    {
        public GetTestListRequest() : base(PacketType.GetTestListRequest)
        {
        }
    }

    public class GetTestResultRequest: Payload
    {
        public GetTestResultRequest() : base(PacketType.GetTestResultRequest)
        {
        }

        public TestId TestId{ get; set; }
    }

    public class TestDataAckRequest: Payload
    {
        public TestDataAckRequest() : base(PacketType.TestDataAckRequest)
        {
        }
    }

    /// <summary>
    /// Timestamp holds the seconds value that the factory's SetClockRequest casts from long to
    /// ulong.
    /// </summary>
    public class SetClockRequest : Payload
    {
        public SetClockRequest() : base(PacketType.SetClockRequest)
        {
        }

        public ulong Timestamp { get; set; }
    }
}
