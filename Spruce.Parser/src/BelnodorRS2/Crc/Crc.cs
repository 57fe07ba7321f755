/*
 * Generic CRC of up to 32 bits, computed bit by bit (no table). A derived class gives the register
 * width and converts between its value type and uint; input bytes and the final remainder can be
 * reflected, and the remainder is XORed with FinalXor at the end.
 */
using System;

namespace Spruce.Parser.BelnodorRS2.Crc
{
    internal abstract class Crc<T> where T : struct
    {
        private readonly T _polynomial;
        private readonly T _initialValue;
        private uint _register;
        private bool _started;

        protected Crc(T polynomial, T initialValue)
        {
            _polynomial = polynomial;
            _initialValue = initialValue;
        }

        /// <summary>Register width in bits (1 to 32).</summary>
        protected abstract int Width { get; }

        protected abstract uint ToUInt32(T value);

        protected abstract T FromUInt32(uint value);

        /// <summary>Value XORed with the remainder by ComputeFinal.</summary>
        public T FinalXor { get; set; }

        /// <summary>When set, each input byte is processed least significant bit first.</summary>
        public bool IsDataReflected { get; set; }

        /// <summary>When set, the remainder is bit-reversed before the final XOR.</summary>
        public bool IsRemainderReflected { get; set; }

        /// <summary>Feeds count bytes of data, starting at offset, into the CRC.</summary>
        public void Compute(byte[] data, int offset, int count)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            if (offset < 0 || count < 0 || offset > data.Length - count)
                throw new ArgumentOutOfRangeException(nameof(count));

            if (!_started)
            {
                _register = ToUInt32(_initialValue) & Mask;
                _started = true;
            }

            uint polynomial = ToUInt32(_polynomial) & Mask;
            int topShift = Width - 1;

            for (int i = offset; i < offset + count; i++)
            {
                uint b = data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    uint dataBit = IsDataReflected ? (b >> bit) & 1u : (b >> (7 - bit)) & 1u;
                    uint topBit = (_register >> topShift) & 1u;
                    _register = (_register << 1) & Mask;
                    if ((topBit ^ dataBit) != 0)
                        _register ^= polynomial;
                }
            }
        }

        /// <summary>Returns the CRC of all data fed since the last call, and starts over.</summary>
        public T ComputeFinal()
        {
            uint remainder = _started ? _register : ToUInt32(_initialValue) & Mask;
            if (IsRemainderReflected)
                remainder = Reflect(remainder, Width);
            remainder = (remainder ^ ToUInt32(FinalXor)) & Mask;
            _started = false;
            return FromUInt32(remainder);
        }

        private uint Mask => Width >= 32 ? uint.MaxValue : (1u << Width) - 1;

        private static uint Reflect(uint value, int width)
        {
            uint result = 0;
            for (int i = 0; i < width; i++)
            {
                if ((value & (1u << i)) != 0)
                    result |= 1u << (width - 1 - i);
            }
            return result;
        }
    }
}
