using System;
using ASCOM;
using ASCOM.Utilities;
using ASCOM.DeviceInterface;
using System.Globalization;

namespace ASCOM.UniversalMeade
{
    /// <summary>
    /// Class for Autostar and Autostar II guiding
    /// The normal guiding commands are too slow for autostar
    /// </summary>
    public class MeadeAutostarIITelescope : MeadeTelescope
    {
        public MeadeAutostarIITelescope()
            : base()
        {
            driverName("Meade Autostar II Telescope");

            // The ':Rg' guide-rate command is sent during construction, so the serial link is used
            // here. It has no trailing '#'.
            SerialComm.CommandBlind(":Rg15.0");
        }

        public override bool CanPulseGuide
        {
            get
            {
                return true;
            }
        }

        public override void PulseGuide(GuideDirections Direction, int Duration)
        {
            // A pulse can only be sent over an open connection; a negative duration is rejected
            // next.
            if (!SerialComm.IsConnected())
            {
                throw new ASCOM.NotConnectedException("Telescope is not connected");
            }

            if (Duration < 0)
            {
                throw new InvalidValueException("Pulse Guide Duration was less than 0");
            }

            // The flag is set and cleared within this synchronous call, also when a command fails,
            // so other callers see true only while this method waits.
            mIsPulseGuiding = true;
            try
            {
                char directionLetter = convertDirectionToLetter(Direction);

                // ':Mg' takes a four-digit duration, so only pulses under 10000 ms use it; e.g. 500 ms
                // becomes ":Mgn0500".
                if(Duration < 10000)
                {
                    string cmdStr = String.Format(CultureInfo.InvariantCulture,":Mg{0}{1}", directionLetter,Duration.ToString("0000"));
                    Console.WriteLine("Command is " + cmdStr);
                    SerialComm.CommandBlind(cmdStr);
                    mUtilities.WaitForMilliseconds(Duration);
                }
                else
                {
                    // Longer pulses use a timed plain move instead.
                    SerialComm.CommandBlind(":RG");    // Guiding rate res does not matter
                    SerialComm.CommandBlind(String.Format(CultureInfo.InvariantCulture, ":M{0}", directionLetter));
                    mUtilities.WaitForMilliseconds(Duration);
                    // The stop command is sent twice, 250 ms apart, with the second as a repeat of the
                    // first.
                    SerialComm.CommandBlind(String.Format(CultureInfo.InvariantCulture, ":Q{0}", directionLetter));
                    mUtilities.WaitForMilliseconds(250);
                    SerialComm.CommandBlind(String.Format(CultureInfo.InvariantCulture, ":Q{0}", directionLetter));
                }
            }
            finally
            {
                mIsPulseGuiding = false;
            }
        }
    }
}
