/*
 * One-byte packet type codes for the binary device link. Where a reply exists, its code is the
 * request code plus one, so ConnectRequest 0x10 is answered by 0x11. The codes 0xF0 and 0xF1
 * acknowledge a command or reject it.
 */
namespace Spruce.Parser.BelnodorRS2
{
    public enum PacketType : byte
    {
        ConnectRequest = 0x10,
        ConnectResponse = 0x11,
        AuthRequest = 0x12,
        DisconnectRequest = 0x13,

        StatusRequest = 0x20,
        StatusResponse = 0x21,

        VersionRequest = 0x2A,
        VersionResponse = 0x2B,
        ResetQcRequest = 0x30,

        StartTestRequest = 0x40,
        TestStartedResponse = 0x41,
        DeleteTestRequest = 0x50,
        StopTestRequest = 0x60,
        GetTestListRequest = 0x70,
        TestListResponse = 0x71,
        GetTestResultRequest = 0x80,
        TestResultResponse = 0x81,
        TestDataAckRequest = 0x85,

        SetClockRequest = 0x90,
        CommandAckResponse = 0xF0,
        CommandNakResponse = 0xF1,
    }
}
