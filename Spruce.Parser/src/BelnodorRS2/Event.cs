/*
 * Bit flags that can be combined; None means no event bit is set.
 */
using System;

namespace Spruce.Parser.BelnodorRS2
{
    [Flags]
    public enum Event : ushort
    {
        None = 0,
        Battery = 1 << 0,
        TiltMotion = 1 << 1,
        AcDisconnected = 1 << 2,
    }
}
