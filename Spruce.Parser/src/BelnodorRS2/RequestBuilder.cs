/*
 * Serializes a payload of type T into a complete framed packet, ready to send. Each entry point
 * wraps the payload in Packet<T>, whose attributes add the start byte, the length and the CRC. The
 * packet is then logged as JSON and as hex bytes before the bytes are returned.
 */
using System;
using System.IO;
using System.Linq;
using BinarySerialization;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Extensions;
using Spruce.BusinessLayer.Interfaces;

namespace Spruce.Parser.BelnodorRS2
{
    public class RequestBuilder<T> where T: Payload, new()
    {
        /// <summary>
        /// Static fields belong to each closed generic type, so each request type keeps its own
        /// serializer and logger.
        /// </summary>
        private static readonly BinarySerializer _serializer = new BinarySerializer();
        private static readonly ILogger _logger = new Logger();

        public static byte[] create()
        {
            return RequestBuilder<T>.CreateWithVersion(ProtocolVersion.V1);
        }
        public static byte[] CreateWithVersion(ProtocolVersion version)
        {
            var request = new Packet<T>
                {
                    Payload = Activator.CreateInstance<T>()
                };
            // Overrides the V1 default the payload got when it was constructed.
            request.Payload.ProtocolVersion = version;
            _logger.Trace(Subsystem.DeviceCommunications, $"JSON request: {request.ToJsonNs()}");
            var s = new MemoryStream();
            _serializer.Serialize(s, request);
            var data = s.ToArray();
            // Bytes print without padding, so 5 appears as 0x5 and 255 as 0xFF.
            _logger.Trace(Subsystem.DeviceCommunications, $"BYTE request: {String.Join(" ", data.Select(d => $"0x{d:X}"))}");
            return data;
        }

        /// <summary>
        /// Sends the creator's payload as given, so its ProtocolVersion stays whatever the creator
        /// left, which is V1 unless it was set.
        /// </summary>
        public static byte[] create(Func<T> creator)
        {
            var request = new Packet<T>
            {
                Payload = creator()
            };
            _logger.Trace(Subsystem.DeviceCommunications, $"JSON request: {request.ToJsonNs()}");
            var s = new MemoryStream();
            _serializer.Serialize(s, request);
            var data = s.ToArray();
            _logger.Trace(Subsystem.DeviceCommunications, $"BYTE request: {String.Join(" ", data.Select(d => $"0x{d:X}"))}");
            return data;
        }
    }
}
