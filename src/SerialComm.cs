using ASCOM.Utilities;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO.Ports;

namespace ASCOM.UniversalMeade
{
    /// <summary>
    /// Static holder for the single serial link shared by every driver instance. mBusy is the only
    /// guard between commands, and it is a plain flag without locking.
    /// </summary>
    public class SerialComm
    {
        /// <summary>
        /// Trace Logger
        /// </summary>
        public static TraceLogger tl;

        /// <summary>
        /// The common Serial.
        /// </summary>
        private static Serial m_SharedSerial;

        /// <summary>
        /// Public Getter
        /// </summary>
        public static Serial SharedSerial
        {
            get
            {
                return m_SharedSerial;
            }
        }

        private static int s_z;

        /// <summary>
        /// Returns the current count and then increments it. The first read gives 0, the next gives
        /// 1.
        /// </summary>
        public static int z
        {
            get
            {
                return s_z++;
            }
        }

        private static string mName;

        public static bool mBusy;
        public static int mWaitForNotBusyTimeSeconds;

        public static Util mUtil;

        /// <summary>
        /// Port just entered as a string token to be converted to a com or usb number
        /// </summary>
        public static string mPort;

        /// <summary>
        /// special case for error report on connect when port entered or at run time
        /// </summary>
        public static bool mShowNextConnectException;

        /// <summary>
        /// Available COM ports on PC
        /// </summary>
        public static string[] ports;

        private SerialComm()
        {
        }

        /// <summary>
        /// Takes a wide string in any format of Comn or usbn and sets the static serial
        /// </summary>
        /// <param name="s"></param>
        public static void port( string s)
        {
            // "COM7" and "7" both store "7".
            mPort = convertedPort(s);
        }

        /// <summary>
        /// String entered at startup is converted
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool matches( string s )
        {
            return ( SerialComm.mPort == convertedPort(s));
        }

        /// <summary>
        /// A numeric string is kept as its number. Otherwise the first three characters are
        /// dropped, so "COM12" or "usb12" becomes "12". Text shorter than three characters that is
        /// not a number makes Substring throw. A remainder that is not numeric makes the second
        /// Convert throw.
        /// </summary>
        private static string convertedPort( string s )
        {
            int i = 0;
            try
            {
                i = Convert.ToInt32(s);
            }
            catch (Exception) { }
            // Zero also comes from a failed parse, so "0" goes on to the Substring branch.
            if (i == 0)
                i = Convert.ToInt32(s.Substring(3));

            return Convert.ToString(i);
        }

        static SerialComm()
        {
            mBusy = false;
            // Callers wait up to this many seconds for mBusy to clear before giving up on a
            // command.
            mWaitForNotBusyTimeSeconds = 10;                      //wait for not busy time out => error.
            mUtil = new Util();
            mPort = "";
            mShowNextConnectException = false;
            ports = System.IO.Ports.SerialPort.GetPortNames();

            tl = new TraceLogger("", "MeadeSerial");
            tl.Enabled = true;
            tl.LogMessage("Serial", "Starting initialisation");
            mName = tl.LogFileName;
            // The log file name assigned above is replaced here, so name() returns this
            // placeholder text.
            mName = "No name set";

            m_SharedSerial = new Serial();
            s_z = 0;
            m_SharedSerial.Connected = false;
        }

        #region Interface members.

        public static bool IsConnected()
        {
            return m_SharedSerial.Connected;
        }


        /// <summary>
        /// used when connecting.  Handles broken usb by displaying a MessageBox
        /// </summary>
        /// <param name="b"></param>
        public static void connect( bool b)
        {
            // Returns early when the port is already in the requested state. Only a real change
            // reaches the try block.
            if (m_SharedSerial.Connected)
            {
                if (b)
                    return;
            }
            else
            {
                if (false == b)
                    return;
            }
            {
                try
                {
            if( b)
                    {
                        m_SharedSerial.Speed = SerialSpeed.ps9600;                    // Speed of communication. 9600 bauds

                        // mPort must hold a plain number here, such as "3" for COM3. Anything else
                        // throws, which is handled as a failed connect.
                        m_SharedSerial.Port = Convert.ToInt16(mPort);
                        // Default receive timeout is 500 ms. CommandByte raises it to 5 s for a
                        // single read only.
                        m_SharedSerial.ReceiveTimeoutMs = 500;
                        SerialComm.tl.LogMessage("SerialComm timeout", "1");
                    }

                    m_SharedSerial.Connected = b;
                }
                catch (Exception )
                {
                    // Each failure shows at most one message box. The flag is then cleared until
                    // the constructor sets it again.
                    if (mShowNextConnectException)
                    {
                        if (b)
                            MessageBox.Show("Attempt to connect to Meade Telescope on port " + mPort + " failed", "Meade Telescope", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        else
                            MessageBox.Show("Attempt to disconnect to Meade Telescope on port " + mPort + " failed", "MaxMount", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                    }
                    mShowNextConnectException = false;
                    return;
                }
            }
        }

        #endregion

        #region Public members for common access to the connection


        public static string name()
        {
            return mName;                   //must include port and pid and probably dpp version
        }

        #region This region is for the low level access through strings and bytes

        /// <summary>
        /// Sends a command that expects no reply. A "#" is sent first and the
        /// buffers are cleared after the command is sent.
        /// </summary>
        /// <param name="Command"></param>
        public static void CommandBlind(string Command)
        {
            try
            {
                if (!waitForNotBusy())
                    throw new Exception("Connect busy for a Command Blind");

                if (SharedSerial.Connected)
                {
                    // A leading "#" is sent before the command. Buffers are cleared afterwards
                    // because a blind command expects no reply.
                    SharedSerial.Transmit("#");
                    SharedSerial.Transmit(Command);
                    SharedSerial.ClearBuffers();
                }
                else
                {
                    mBusy = false;
                    throw new Exception("Not connected");
                }
            }
            catch (Exception  )
            {
                mBusy = false;
                // Any failure, including "Not connected", is rethrown with this one message. The
                // original reason is lost.
                throw new Exception("Blind Transmit failed");
            }
            mBusy = false;
        }

        /// <summary>
        /// Expects back a single character, true when it is a '1'.
        /// </summary>
        /// <param name="Command"></param>
        /// <returns></returns>
        public static bool CommandBool(string Command)
        {
            bool result = false;

            try
            {
                // 49 is the character '1'. Any other byte, including '0', gives false.
                if (49 == CommandByte(Command))
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failure reading a boolean reply  " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// for commands expecting a single character response
        /// On timeout an exception is thrown
        /// </summary>
        /// <param name="Command"></param>
        /// <returns></returns>
        public static byte CommandByte(string Command)
        {
            byte result = 0;
            if (SharedSerial.Connected)
            {
                try
                {
                    if (!waitForNotBusy())
                        throw new Exception("Connect busy for a Command Byte");
                    // throw away any stuff that has accumulated in the port buffers since last interaction.
                    SharedSerial.Transmit("#");
                    // Clearing happens after the leading "#" and before the command, so the byte
                    // read below can only come from this command.
                    SharedSerial.ClearBuffers();
                    SharedSerial.Transmit(Command);
                    int oldTimeout = SharedSerial.ReceiveTimeoutMs;
                    // ReceiveTimeout is in seconds, so this one read waits up to 5 s. The
                    // millisecond value is restored afterwards.
                    SharedSerial.ReceiveTimeout = 5;
                    result = SharedSerial.ReceiveByte();
                    SharedSerial.ReceiveTimeoutMs = oldTimeout;
                }
                catch (Exception ex)
                {
                    mBusy = false;
                    // A read failure or timeout marks the port as disconnected. Later commands
                    // then throw "Not connected" until it is reconnected.
                    SharedSerial.Connected = false;
                    throw new Exception("Failure reading a byte reply   " + Command + "  " + ex.Message);
                }

                // NAK (0x15) means the mount refused the command. It is reported as busy rather
                // than returned.
                if (result == 0x15)      // NAK
                {
                    mBusy = false;
                    throw new Exception("Telescope is too busy to accept a command");
                }
            }
            else
            {
                SharedSerial.Connected = false;
                mBusy = false;
                throw new Exception("Not connected");
            }
            mBusy = false;
            return result;
        }

        /// <summary>
        /// Send any LX200 command and expect a read back terminated by a "#"
        /// on timeout, it returns a "" rather than an exception
        /// </summary>
        /// <param name="Command"></param>
        /// <returns></returns>
        public static string CommandString(string Command)
        {
            string result = "";
            if (SharedSerial.Connected)
            {
                // loop starts at 1, so the body runs once and readString runs once in the
                // increment step. A silent mount gives "" instead of a retry.
                for (int loop = 1; result.Length == 0 && loop-- > 0; result = readString())
                {
            try
            {
                        if (!waitForNotBusy())
                            throw new Exception("Connect busy for a Command String");
                // throw away any stuff that has accumulated in the port buffers since last interaction.
                        SharedSerial.Transmit("#");
                        SharedSerial.ClearBuffers();
                // Send the message
                        SerialComm.tl.LogMessage("Sending string command ", Command);
                        SharedSerial.Transmit(Command);
            }
            catch (Exception )
            {
                        mBusy = false;
                        throw new Exception("Problem sending a command");
                    }
                }
            }
            else
            {
                mBusy = false;
                throw new Exception("Not connected");
            }
            mBusy = false;

            return result;
        }

        /// <summary>
        /// read back from a command String or a LongForm
        /// </summary>
        /// <returns></returns>
        public static string readString()      // up till #   wipes out the responsee on timeout
        {
            if (!waitForNotBusy())
                throw new Exception("Connect busy for read String");

            SerialComm.tl.LogMessage("ReadString", "Starting " + SharedSerial.ReceiveTimeout.ToString() + "  " + SharedSerial.ReceiveTimeoutMs.ToString());

            string result = "";
            int loop = 10;
            // At most 10 Receive calls are made, stopping at the first "#". Each failed Receive is
            // logged and skipped, so a dead line ends with "" rather than an exception.
            while (result.IndexOf('#') < 0 && loop-- > 0)
            {
                try
                {
                    result += SharedSerial.Receive();
                }
                catch (Exception)
                {
                    SerialComm.tl.LogMessage("ReadString", "Exception");
                    mBusy = false;
                }
                SerialComm.tl.LogMessage("ReadString", "Done 100");
            }

            if (result.Length == 0)
                mBusy = false;             // the full read timeout did not happen?
            SerialComm.tl.LogMessage("Receive", result);

            // 21 is NAK. The reply is returned as it is, but the busy flag is cleared.
            if (result.Length > 0 && 21==result[0])
              mBusy = false;

            // A lone "#" is an empty reply, often left over from the leading "#", so it is
            // returned as "".
            if (result.Length == 1 && result[0] == '#')
            {
                SerialComm.tl.LogMessage("Receive", "String of only #");
                result = "";        // a kludge to get a free read back to erase an error left in the buffer ABLE TO READ ACK
            }
            // "#12:34#" becomes "12:34" and "12:34#" becomes "12:34". Text after the first
            // remaining "#" is dropped.
            if ((result.IndexOf('#') >= 0))
            {
                if (result[0] == '#')
                    result = result.Substring(1);       // the remains of a failed command.
                result = result.Substring(0, result.IndexOf('#'));
            }
            mBusy = false;
            return result;
        }

        #endregion

        /// <summary>
        /// Wait a few seconds for the response to be in the buffer and we are not busy!
        /// 
        /// coded at the driver level.
        /// </summary>
        /// <returns>true for no longer busy</returns>
        private static bool waitForNotBusy()
        {
            if (!mBusy)
                return true;

            DateTime start = DateTime.Now;
            DateTime now = DateTime.Now;
            // Polls every 100 ms for up to mWaitForNotBusyTimeSeconds. Returns false if mBusy is
            // still set when time runs out.
            while (mBusy && now.Subtract(start).TotalSeconds < mWaitForNotBusyTimeSeconds)
            {
                mUtil.WaitForMilliseconds(100);
                now = DateTime.Now;
            }
            return !mBusy;
        }

        #endregion
    }
}
