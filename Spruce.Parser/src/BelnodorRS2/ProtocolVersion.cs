/*
 * Protocol version byte; only the values 1 and 2 are named.
 */
namespace Spruce.Parser.BelnodorRS2
{
    public enum ProtocolVersion : byte
    {
        V1 = 0x01,
        V2 = 0x02,
    }
}
