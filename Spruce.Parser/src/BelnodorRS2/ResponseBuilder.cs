/*
 * Turns a received packet stream into the payload of type T. The stream must be seekable. create
 * first peeks at the packet type; on a NAK it decodes the NAK and throws RS2NakException.
 * Otherwise it rewinds, reads everything and deserializes a Packet<T>. Both the raw bytes and the
 * decoded packet are logged.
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
    public class ResponseBuilder<T> where T : Payload, new()
    {
        private static readonly BinarySerializer _serializer = new BinarySerializer();
        private static readonly ILogger _logger = new Logger();

        public static  T create(Stream response)
        {
            // Runs before deserialization, so a NAK comes out as an RS2NakException naming the
            // expected type and is not read as a T.
            CheckNakResponseAndThrowExceptionIfNeed(response);

            // The NAK check leaves the position past offset 3, so the stream must be rewound to
            // read the whole packet.
            response.Seek(0, SeekOrigin.Begin);
            var data = ReadFully(response);

            _logger.Trace(Subsystem.DeviceCommunications, $"BYTE response: {String.Join(" ", data.Select(d => $"0x{d:X}"))}");
            var res = _serializer.Deserialize<Packet<T>>(data);
            _logger.Trace(Subsystem.DeviceCommunications, $"JSON response: {res.ToJsonNs()}");
            // Branches on the decoded PacketType, not on T; the as-cast and the ?. keep the trace
            // from throwing if the payload is of another type.
            if (res.Payload.PacketType == PacketType.StatusResponse)
            {
                StatusResponse r = res.Payload as StatusResponse;
                _logger.Trace(Subsystem.DeviceCommunications, "Status response: " + r?.Status.ToString());
            }

            return res.Payload;
        }

        private static void CheckNakResponseAndThrowExceptionIfNeed(Stream stream)
        {
            Type resultType = typeof(T);
            // Decoding the NAK calls create for CommandNakResponse, so skipping the check for that
            // type stops the recursion.
            if (resultType.Equals(typeof(CommandNakResponse)))
            {
                return;
            }
            // Offset 3 is past the 1-byte start marker and the 2-byte length, where the payload's
            // PacketType byte lies.
            stream.Seek(3, SeekOrigin.Begin);

            byte[] pakedType = new byte[1];
            int read = stream.Read(pakedType, 0, 1);
            byte IS_NAK = (byte)PacketType.CommandNakResponse;
            // A stream shorter than four bytes reads nothing here and passes the check.
            if (read == 1 && pakedType[0] == IS_NAK)
            {
                // The nested create rewinds the stream itself, so the NAK is decoded from its
                // first byte.
                CommandNakResponse nak = ResponseBuilder<CommandNakResponse>.create(stream);
                if (nak != null)
                {
                    throw new RS2NakException(resultType.Name, (ushort)(nak.ErrorCode));
                }
            }
        }

        private static byte[] ReadFully(Stream input)
        {
            // Copies the rest of the stream in 16 KiB chunks until Read returns 0; an empty stream
            // gives an empty array.
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

    }

}
