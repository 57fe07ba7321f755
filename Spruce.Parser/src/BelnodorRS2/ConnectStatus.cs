/*
 * Byte codes for the outcome of a connect request; zero has no name.
 */
namespace Spruce.Parser.BelnodorRS2
{
    public enum ConnectStatus : byte
    {
        Denied = 1,
        Pending = 2,
        Accepted = 3
    }
}
