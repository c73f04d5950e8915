// Stands in for the ASCOM Platform's ASCOM.Utilities.Serial. Mono's SerialPort cannot open a
// pseudo-terminal here, so the serial line is carried over loopback TCP: COM port n is reached at
// TCP port TcpPortBase + n on 127.0.0.1, where the stand-in mount in stubs/MeadeMount listens.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ASCOM.Utilities
{
    public enum SerialSpeed { ps9600 = 9600 }

    public class Serial
    {
        public const int TcpPortBase = 21000;

        /// <summary>Latin-1 keeps every character below 256 as one byte, the degree sign (223) too.</summary>
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        private TcpClient client;

        public SerialSpeed Speed { get; set; }

        public int Port { get; set; }

        public int ReceiveTimeoutMs { get; set; } = 5000;

        /// <summary>The same timeout as ReceiveTimeoutMs, in whole seconds.</summary>
        public int ReceiveTimeout
        {
            get { return ReceiveTimeoutMs / 1000; }
            set { ReceiveTimeoutMs = value * 1000; }
        }

        /// <summary>Setting true connects to the port's TCP address and throws when nothing listens there.</summary>
        public bool Connected
        {
            get { return client != null; }
            set
            {
                if (value && client == null)
                {
                    var connecting = new TcpClient();
                    connecting.Connect(IPAddress.Loopback, TcpPortBase + Port);
                    client = connecting;
                }
                else if (!value && client != null)
                {
                    client.Close();
                    client = null;
                }
            }
        }

        public void Transmit(string data)
        {
            byte[] bytes = Latin1.GetBytes(data);
            client.GetStream().Write(bytes, 0, bytes.Length);
        }

        /// <summary>Drops whatever has arrived and not been read.</summary>
        public void ClearBuffers()
        {
            while (client.Available > 0)
                client.Client.Receive(new byte[client.Available]);
        }

        /// <summary>All that has arrived as text, waiting up to the receive timeout for at least one byte.</summary>
        public string Receive()
        {
            WaitForData();
            byte[] bytes = new byte[client.Available];
            int count = client.Client.Receive(bytes);
            return Latin1.GetString(bytes, 0, count);
        }

        public byte ReceiveByte()
        {
            WaitForData();
            byte[] one = new byte[1];
            client.Client.Receive(one);
            return one[0];
        }

        private void WaitForData()
        {
            if (!client.Client.Poll(ReceiveTimeoutMs * 1000, SelectMode.SelectRead) || client.Available == 0)
                throw new TimeoutException("Nothing was received on COM" + Port + " within " + ReceiveTimeoutMs + " ms");
        }
    }
}
