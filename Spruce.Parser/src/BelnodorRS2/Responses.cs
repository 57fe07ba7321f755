/*
 * Declares the payload classes the device sends back; each constructor fixes the PacketType they
 * are decoded as. Their fields go on the wire in FieldOrder, not in declaration order.
 */
using System.Collections.Generic;
using BinarySerialization;

namespace Spruce.Parser.BelnodorRS2
{
    public class ConnectResponse: Payload
    {
        public ConnectResponse() : base(PacketType.ConnectResponse)
        {
        }
        /// <summary>
        /// FieldOrder puts ConnectStatus first and QcCount second on the wire, even though QcCount
        /// is declared first.
        /// </summary>
        [FieldOrder(1)]
        public byte QcCount { get; set; }
        [FieldOrder(0)]
        public ConnectStatus ConnectStatus { get; set; }
        [FieldOrder(2)]
        public ushort Serial { get; set; }
        [FieldOrder(3)]
        public ushort Model { get; set; }
        [FieldOrder(4)]
        public TestId ActiveTestId { get; set; }
        /// <summary>
        /// AuthRequest.FromConnectResponse turns this timestamp into the authentication CRC.
        /// </summary>
        [FieldOrder(5)]
        public ulong Timestamp { get; set; }
        [FieldOrder(6)]
        public ushort DataRecordCount { get; set; }
    }

    public class StatusResponse: Payload
    {
        public StatusResponse() : base(PacketType.StatusResponse) { }

        [FieldOrder(0)]
        public ushort Serial { get; set; }
        [FieldOrder(1)]
        public SystemStatus Status { get; set; }
    }

    public class VersionResponse : Payload
    {
        public VersionResponse() : base(PacketType.VersionResponse)
        {
        }

        /// <summary>
        /// Each version takes 40 bits, or five bytes, held in a ulong whose upper 24 bits stay
        /// zero.
        /// </summary>
        [FieldOrder(0)]
        [FieldBitLength(40)]
        public ulong FirmwareVersion { get; set; }
        [FieldOrder(1)]
        [FieldBitLength(40)]
        public ulong BleVersion { get; set; }
    }

    public class TestStartedResponse: Payload
    {
        public TestStartedResponse() : base(PacketType.TestStartedResponse)
        {
        }

        public TestId TestId { get; set; }
    }

    public class TestListResponse: Payload
    {
        public TestListResponse() : base(PacketType.TestListResponse)
        {
        }

        /// <summary>
        /// No count field comes before the list, so its TestIds run to the end of the payload,
        /// which PayloadSize limits.
        /// </summary>
        public List<TestId> TestIds { get; set; }
    }

    public class TestResultResponse: Payload
    {
        public TestResultResponse() : base(PacketType.TestResultResponse)
        {
        }

        /// <summary>
        /// The 53-byte summary comes first; DataRecords then fill whatever payload is left, again
        /// without a count.
        /// </summary>
        [FieldOrder(0)]
        public SummaryRecord SummaryRecord { get; set; }
        [FieldOrder(1)]
        public List<DataRecord> DataRecords { get; set; }
    }

    public class CommandAckResponse: Payload
    {
        public CommandAckResponse() : base(PacketType.CommandAckResponse)
        {
        }
    }

    public class CommandNakResponse : Payload
    {
        public CommandNakResponse() : base(PacketType.CommandNakResponse)
        {
        }

        /// <summary>
        /// ResponseBuilder turns a reply of this type into an RS2NakException, passing ErrorCode as
        /// a ushort.
        /// </summary>
        public ErrorCode ErrorCode { get; set; }
    }
}
