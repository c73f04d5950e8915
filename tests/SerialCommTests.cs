/*
 * Exercises the static SerialComm layer on its own, without a Telescope: how port text is reduced
 * to a number and matched, and how replies from a scripted listener are handled. The assembly
 * attribute runs every test one at a time, because SerialComm keeps its port and connection in
 * static members that the Telescope tests change too.
 */
using System;
using System.Net.Sockets;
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
        public void OddAnswersFromTheMount()
        {
            // A NAK refuses the command; a reply after a leftover terminator loses both terminators.
            TcpListener listener = MountedTelescope.Answering(59, "ZY", "\u0015", "#12:34#");
            SerialComm.port("59");
            SerialComm.connect(true);
            try
            {
                var busy = Assert.Throws<Exception>(() => SerialComm.CommandByte("Z"));
                Assert.Equal("Telescope is too busy to accept a command", busy.Message);
                Assert.Equal("12:34", SerialComm.CommandString("Y"));
            }
            finally
            {
                SerialComm.connect(false);
                listener.Stop();
            }
        }
    }
}
