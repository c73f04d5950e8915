using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ASCOM.Utilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ASCOM.UniversalMeade.Tests
{
    public class SerialCommTests
    {
        [Fact]
        public void PortTextBecomesItsNumber()
        {
            SerialComm.port("COM7");
            Assert.Equal("7", SerialComm.mPort);
            SerialComm.port("7");
            Assert.Equal("7", SerialComm.mPort);
            Assert.True(SerialComm.matches("COM7"));
            Assert.False(SerialComm.matches("COM8"));
        }

        [Fact]
        public void NakAnswerIsReportedAsBusy()
        {
            var listener = new TcpListener(IPAddress.Loopback, Serial.TcpPortBase + 59);
            listener.Start();
            Task.Run(() =>
            {
                using (TcpClient mount = listener.AcceptTcpClient())
                {
                    NetworkStream line = mount.GetStream();
                    while (line.ReadByte() != 'Z') { }
                    line.WriteByte(0x15);
                    line.ReadByte();
                }
            });
            SerialComm.port("59");
            SerialComm.connect(true);
            try
            {
                var busy = Assert.Throws<Exception>(() => SerialComm.CommandByte("Z"));
                Assert.Equal("Telescope is too busy to accept a command", busy.Message);
            }
            finally
            {
                SerialComm.connect(false);
                listener.Stop();
            }
        }
    }
}
