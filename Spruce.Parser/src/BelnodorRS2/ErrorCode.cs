/*
 * Ushort error codes; zero has no name, so it prints as a number.
 */
namespace Spruce.Parser.BelnodorRS2
{
    public enum ErrorCode : ushort
    {
        CrcMismatch = 1,
        IncorrectVersion = 2,
        DataLengthMismatch = 3,
        UnrecognizedCommand = 4,
    }
}
