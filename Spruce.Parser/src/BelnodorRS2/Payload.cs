/*
 * Base of every payload: each subclass fixes its PacketType in its constructor, and
 * ProtocolVersion defaults to V1.
 */
using BinarySerialization;

namespace Spruce.Parser.BelnodorRS2
{
    public abstract class Payload
    {
        protected Payload(PacketType packetType)
        {
            PacketType = packetType;
        }
        [FieldOrder(0)]
        public PacketType PacketType { get; set; }
        [FieldOrder(1)]
        public ProtocolVersion ProtocolVersion { get; set; } = ProtocolVersion.V1;
    }
}
