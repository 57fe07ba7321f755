using System.IO.Ports;

namespace GarvoNix.Model.Device
{
    /// <summary>
    /// How a serial port is opened for a passive monitor.
    /// </summary>
    public class SerialPortParameters
    {
        /// <summary>
        /// 9600 baud, 8 data bits, no parity, one stop bit, no handshake.
        /// </summary>
        public static SerialPortParameters Default => new SerialPortParameters
        {
            BaudRate = 9600,
            DataBits = 8,
            Parity = Parity.None,
            StopBits = StopBits.One,
            RtsEnable = true,
            Handshake = Handshake.None
        };

        public int BaudRate { get; set; }

        public int DataBits { get; set; }

        public Parity Parity { get; set; }

        public StopBits StopBits { get; set; }

        public bool RtsEnable { get; set; }

        public Handshake Handshake { get; set; }
    }
}
