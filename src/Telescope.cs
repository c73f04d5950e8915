/*
 * Serves as the COM-registered ASCOM telescope driver. It reads the port and trace settings, opens
 * the shared SerialComm port briefly and sends ":GVP#". From the start of that reply it picks a
 * mount-specific MeadeTelescope handler, then closes the port again. Nearly every ITelescopeV3
 * member then forwards to that handler, while connection state and the raw command members go
 * straight to SerialComm's static members, which every Telescope instance shares. The port must be
 * set in SerialComm before identification, because connect reads SerialComm.mPort.
 */
using ASCOM.Utilities;
using ASCOM.DeviceInterface;
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Collections;
using System.Windows.Forms;

namespace ASCOM.UniversalMeade
{
    //
    // Your driver's DeviceID is ASCOM.UniversalMeade.Telescope
    //
    // The Guid attribute sets the CLSID for ASCOM.UniversalMeade.Telescope
    // The ClassInterface/None attribute prevents an empty interface called
    // _UniversalMeade from being created and used as the [default] interface
    //

    [Guid("3794b506-1cb1-4b06-a5d5-d24456d3be5b")]
    [ClassInterface(ClassInterfaceType.None)]
    public class Telescope : ITelescopeV3
    {
        // The driver ID is a variable so the COM registration can be changed to
        // match an alternate driver ID if required. This must be in the form:
        // "DRIVER.NAME".
        //

        internal static string driverID = "ASCOM.UniversalMeade.Telescope";
        /// <summary>
        /// Used both as the Description property and as the description passed to the ASCOM Profile
        /// at registration.
        /// </summary>
        private static string driverDescription = "Universal ASCOM Telescope Driver for Meade Telescopes.";

        internal static string comPortProfileName = "ComPort"; // Constants used for Profile persistence
        internal static string comPortDefault = "COM1";

        /// <summary>
        /// Tracelogger
        /// </summary>
        internal static bool traceState;

        internal static string traceStateProfileName = "TraceLevel";
        internal static string traceStateDefault = "false";

        /// <summary>
        /// Assigned only in setupInstance, which the constructor calls, so every forwarded member
        /// below relies on it having run.
        /// </summary>
        private MeadeTelescope mTelescope;

        /// <summary>
        /// For the ASCOM Util Class.
        /// </summary>
        private Util utilities;

        /// <summary>
        /// The order of these steps matters. The port is converted first, then tracing is
        /// configured, then setupInstance identifies the mount. The connect error dialog is enabled
        /// only at the end.
        /// </summary>
        public Telescope()
        {
            // Clearing this flag keeps a failed connect during identification from showing a
            // MessageBox. SerialComm.connect only shows one when the flag is set.
            SerialComm.mShowNextConnectException = false;
            // SerialComm.port turns the saved name into a bare number string. For example, the
            // default "COM1" has its first three characters dropped to give "1", while "5" stays
            // "5". connect later passes it through Convert.ToInt16 as the port number.
            SerialComm.port(UniversalMeade.Properties.Settings.Default.ComPort);

            // The SerialComm static constructor enables the logger before this point. Messages
            // logged before this line are therefore written whatever TraceLevel holds.
            traceState = UniversalMeade.Properties.Settings.Default.TraceLevel;
            SerialComm.tl.Enabled = traceState;
            SerialComm.tl.LogMessage("Telescope", "Starting initialisation");
            setupInstance();

            utilities = new Util();
            SerialComm.tl.LogMessage("Telescope", "Completed initialisation");
            SerialComm.tl.LogMessage("Telescope name", mTelescope.driverName());
            // From here on, the first failed connect or disconnect through Connected shows a
            // MessageBox. SerialComm.connect clears the flag after any failure, so later failures
            // are silent.
            SerialComm.mShowNextConnectException = true;
        }

        //
        // PUBLIC COM INTERFACE ITelescopeV3 IMPLEMENTATION
        //

        #region Common properties and methods.

        public void SetupDialog()
        {
            // setupInstance opens and then closes the port. If the port changes while connected,
            // rerunning identification closes an open connection as well.
            if (IsConnected)
                MessageBox.Show("Already connected, just press OK");
            using (var F = new SetupDialogForm())
            {
                // The port is captured before the dialog so that a change can be detected once it
                // returns.
                string oldPort = SerialComm.mPort;
                var result = F.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // setupInstance reruns only after OK with a different port, which reidentifies
                    // the mount on it. OK with the same port keeps the current handler.
                    if ( SerialComm.mPort != oldPort )
                    {
                        setupInstance();
                    }
                }
                else
                {
                    // undo the change
                    UniversalMeade.Properties.Settings.Default.Reload();
                }
            }
        }

        /// <summary>
        /// An empty list tells clients that no named actions exist. This matches Action, which
        /// throws for every name.
        /// </summary>
        public ArrayList SupportedActions
        {
            get
            {
                SerialComm.tl.LogMessage("SupportedActions Get", "Returning empty arraylist");
                return new ArrayList();
            }
        }

        /// <summary>
        /// Throws for every action name, including names that are empty or null.
        /// </summary>
        public string Action(string actionName, string actionParameters)
        {
            throw new ASCOM.ActionNotImplementedException("Action " + actionName + " is not implemented by this driver");
        }

        /// <summary>
        /// The raw flag is ignored here and in the two members below. SerialComm always sends a "#"
        /// ahead of the command text.
        /// </summary>
        public void CommandBlind(string command, bool raw)
        {
            CheckConnected("CommandBlind");
            SerialComm.CommandBlind(command);
        }

        /// <summary>
        /// Returns true only when the single reply byte is '1' (49). A NAK reply (0x15), a timeout
        /// or a busy port raises an exception instead.
        /// </summary>
        public bool CommandBool(string command, bool raw)
        {
            CheckConnected("CommandBool");
            return SerialComm.CommandBool(command);
        }

        /// <summary>
        /// Returns the reply up to its terminating "#", with any leading "#" removed. It returns an
        /// empty string when nothing arrives, rather than throwing.
        /// </summary>
        public string CommandString(string command, bool raw)
        {
            CheckConnected("CommandString");
            return SerialComm.CommandString(command);
        }

        /// <summary>
        /// Only the Util object is released. The serial port is shared static state in SerialComm
        /// and is left as it is.
        /// </summary>
        public void Dispose()
        {
            // Clean up the util object
            utilities.Dispose();
            utilities = null;
        }

        /// <summary>
        /// Reads and writes go to the shared SerialComm port, so every Telescope instance sees the
        /// same connection state.
        /// </summary>
        public bool Connected
        {
            get
            {
                return SerialComm.IsConnected();
            }
            set
            {
                // Setting the value the port already has does nothing. This also prevents
                // reopening an open port.
                if (value == SerialComm.IsConnected())
                    return;

                // SerialComm.connect catches its own exceptions, so a failed attempt still reaches
                // the log line. Callers learn the outcome only by reading Connected afterwards.
                if (value)
                {
                    SerialComm.connect(true);
                    SerialComm.tl.LogMessage("Connected Set", "Connecting to port " + SerialComm.mPort);
                }
                else
                {
                    SerialComm.connect(false);
                    SerialComm.tl.LogMessage("Connected Set", "Disconnecting from port " + SerialComm.mPort);
                }
            }
        }

        public string Description
        {
            get
            {
                SerialComm.tl.LogMessage("Description Get", driverDescription);
                return driverDescription;
            }
        }

        public string DriverInfo
        {
            get
            {
                Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                string driverInfo = "So far, LX850, with classic LX200 as the default if not recognized. Version: " + String.Format(CultureInfo.InvariantCulture, "{0}.{1}", version.Major, version.Minor);
                SerialComm.tl.LogMessage("DriverInfo Get", driverInfo);
                return driverInfo;
            }
        }

        public string DriverVersion
        {
            get
            {
                Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                string driverVersion = String.Format(CultureInfo.InvariantCulture, "{0}.{1}", version.Major, version.Minor);
                SerialComm.tl.LogMessage("DriverVersion Get", driverVersion);
                return driverVersion;
            }
        }

        public short InterfaceVersion
        {
            get
            {
                // set by the driver wizard
                SerialComm.tl.LogMessage("InterfaceVersion Get", "3");
                // Converts the literal "3" to the short 3, the ITelescopeV3 interface version.
                return Convert.ToInt16("3");
            }
        }

        public string Name
        {
            get
            {
                // Returns the text held in SerialComm's name field, which its static constructor
                // sets to a fixed string.
                string name = SerialComm.name();
                SerialComm.tl.LogMessage("Name Get", name);
                return name;
            }
        }

        #endregion

        #region ITelescope Implementation

        /// <summary>
        /// This member and each ITelescope member after it forward to mTelescope. None of them
        /// checks the connection at this level, so the mount-specific handler picked in
        /// setupInstance decides the behaviour.
        /// </summary>
        public void AbortSlew()
        {
            mTelescope.AbortSlew();
        }

        public AlignmentModes AlignmentMode
        {
            get
            {
                return mTelescope.AlignmentMode;
            }
        }

        public double Altitude
        {
            get
            {
                return mTelescope.Altitude;
            }
        }

        public double ApertureArea
        {
            get
            {
                return mTelescope.ApertureArea;
            }
        }

        public double ApertureDiameter
        {
            get
            {
                return mTelescope.ApertureDiameter;
            }
        }

        public bool AtHome
        {
            get
            {
                return mTelescope.AtHome;
            }
        }

        public bool AtPark
        {
            get
            {
                return mTelescope.AtPark;
            }
        }

        /// <summary>
        /// The axis rate collection comes from the mount handler. It may be built from Rate
        /// objects, each holding one minimum and maximum pair.
        /// </summary>
        public IAxisRates AxisRates(TelescopeAxes Axis)
        {
            return mTelescope.AxisRates(Axis);
        }

        public double Azimuth
        {
            get
            {
                return mTelescope.Azimuth;
            }
        }

        public bool CanFindHome
        {
            get
            {
                return mTelescope.CanFindHome;
            }
        }

        public bool CanMoveAxis(TelescopeAxes Axis)
        {
            return mTelescope.CanMoveAxis(Axis);
        }

        public bool CanPark
        {
            get
            {
                return mTelescope.CanPark;
            }
        }

        public bool CanPulseGuide
        {
            get
            {
                return mTelescope.CanPulseGuide;
            }
        }

        public bool CanSetDeclinationRate
        {
            get
            {
                return mTelescope.CanSetDeclinationRate;
            }
        }

        public bool CanSetGuideRates
        {
            get
            {
                return mTelescope.CanSetGuideRates;
            }
        }

        public bool CanSetPark
        {
            get
            {
                return mTelescope.CanSetPark;
            }
        }

        public bool CanSetPierSide
        {
            get
            {
                return mTelescope.CanSetPierSide;
            }
        }

        public bool CanSetRightAscensionRate
        {
            get
            {
                return mTelescope.CanSetRightAscensionRate;
            }
        }

        public bool CanSetTracking
        {
            get
            {
                return mTelescope.CanSetTracking;
            }
        }

        public bool CanSlew
        {
            get
            {
                return mTelescope.CanSlew;
            }
        }

        public bool CanSlewAltAz
        {
            get
            {
                return mTelescope.CanSlewAltAz;
            }
        }

        public bool CanSlewAltAzAsync
        {
            get
            {
                return mTelescope.CanSlewAltAzAsync;
            }
        }

        public bool CanSlewAsync
        {
            get
            {
                return mTelescope.CanSlewAsync;
            }
        }

        public bool CanSync
        {
            get
            {
                return mTelescope.CanSync;
            }
        }

        public bool CanSyncAltAz
        {
            get
            {
                return mTelescope.CanSyncAltAz;
            }
        }

        public bool CanUnpark
        {
            get
            {
                return mTelescope.CanUnpark;
            }
        }

        public double Declination
        {
            get
            {
                return mTelescope.Declination;
            }
        }

        public double DeclinationRate
        {
            get
            {
                return mTelescope.DeclinationRate;
            }
            set
            {
                mTelescope.DeclinationRate = value;
            }
        }

        public PierSide DestinationSideOfPier(double RightAscension, double Declination)
        {
            return mTelescope.DestinationSideOfPier(RightAscension, Declination);
        }

        public bool DoesRefraction
        {
            get
            {
                return mTelescope.DoesRefraction;
            }
            set
            {
                mTelescope.DoesRefraction = value;
            }
        }

        public EquatorialCoordinateType EquatorialSystem
        {
            get
            {
                return mTelescope.EquatorialSystem;
            }
        }

        public void FindHome()
        {
            mTelescope.FindHome();
        }

        public double FocalLength
        {
            get
            {
                return mTelescope.FocalLength;
            }
        }

        public double GuideRateDeclination
        {
            get
            {
                return mTelescope.GuideRateDeclination;
            }
            set
            {
                mTelescope.GuideRateDeclination = value;
            }
        }

        public double GuideRateRightAscension
        {
            get
            {
                return mTelescope.GuideRateRightAscension;
            }
            set
            {
                mTelescope.GuideRateRightAscension = value;
            }
        }

        public bool IsPulseGuiding
        {
            get
            {
                return mTelescope.IsPulseGuiding;
            }
        }

        public void MoveAxis(TelescopeAxes Axis, double Rate)
        {
            mTelescope.MoveAxis(Axis, Rate);
        }

        public void Park()
        {
            mTelescope.Park();
        }

        public void PulseGuide(GuideDirections Direction, int Duration)
        {
            mTelescope.PulseGuide(Direction, Duration);
        }

        public double RightAscension
        {
            get
            {
                return mTelescope.RightAscension;
            }
        }

        public double RightAscensionRate
        {
            get
            {
                return mTelescope.RightAscensionRate;
            }
            set
            {
                mTelescope.RightAscensionRate = value;
            }
        }

        public void SetPark()
        {
            mTelescope.SetPark();
        }

        public PierSide SideOfPier
        {
            get
            {
                return mTelescope.SideOfPier;
            }
            set
            {
                mTelescope.SideOfPier = value;
            }
        }

        public double SiderealTime
        {
            get
            {
                return mTelescope.SiderealTime;
            }
        }

        public double SiteElevation
        {
            get
            {
                return mTelescope.SiteElevation;
            }
            set
            {
                mTelescope.SiteElevation = value;
            }
        }

        public double SiteLatitude
        {
            get
            {
                return mTelescope.SiteLatitude;
            }
            set
            {
                mTelescope.SiteLatitude = value;
            }
        }

        public double SiteLongitude
        {
            get
            {
                return mTelescope.SiteLongitude;
            }
            set
            {
                mTelescope.SiteLongitude = value;
            }
        }

        public short SlewSettleTime
        {
            get
            {
                return mTelescope.SlewSettleTime;
            }
            set
            {
                mTelescope.SlewSettleTime = value;
            }
        }

        public void SlewToAltAz(double Azimuth, double Altitude)
        {
            mTelescope.SlewToAltAz(Azimuth, Altitude);
        }

        public void SlewToAltAzAsync(double Azimuth, double Altitude)
        {
            mTelescope.SlewToAltAzAsync(Azimuth, Altitude);
        }

        public void SlewToCoordinates(double RightAscension, double Declination)
        {
            mTelescope.SlewToCoordinates(RightAscension, Declination);
        }

        public void SlewToCoordinatesAsync(double RightAscension, double Declination)
        {
            mTelescope.SlewToCoordinatesAsync(RightAscension, Declination);
        }

        public void SlewToTarget()
        {
            mTelescope.SlewToTarget();
        }

        public void SlewToTargetAsync()
        {
            mTelescope.SlewToTargetAsync();
        }

        public bool Slewing
        {
            get
            {
                return mTelescope.Slewing;
            }
        }

        public void SyncToAltAz(double Azimuth, double Altitude)
        {
            mTelescope.SyncToAltAz(Azimuth, Altitude);
        }

        public void SyncToCoordinates(double RightAscension, double Declination)
        {
            mTelescope.SyncToCoordinates(RightAscension, Declination);
        }

        public void SyncToTarget()
        {
            mTelescope.SyncToTarget();
        }

        public double TargetDeclination
        {
            get
            {
                return mTelescope.TargetDeclination;
            }
            set
            {
                mTelescope.TargetDeclination = value;
            }
        }

        public double TargetRightAscension
        {
            get
            {
                return mTelescope.TargetRightAscension;
            }
            set
            {
                mTelescope.TargetRightAscension = value;
            }
        }

        public bool Tracking
        {
            get
            {
                return mTelescope.Tracking;
            }
            set
            {
                mTelescope.Tracking = value;
            }
        }

        public DriveRates TrackingRate
        {
            get
            {
                return mTelescope.TrackingRate;
            }
            set
            {
                mTelescope.TrackingRate = value;
            }
        }

        public ITrackingRates TrackingRates
        {
            get
            {
                return mTelescope.TrackingRates;
            }
        }

        public DateTime UTCDate
        {
            get
            {
                return mTelescope.UTCDate;
            }
            set
            {
                mTelescope.UTCDate = value;
            }
        }

        public void Unpark()
        {
            mTelescope.Unpark();
        }

        #region Mount identification

        /// <summary>
        /// Opens the port, asks for the product name with ":GVP#" and chooses a handler from the
        /// start of the reply. It then closes the port, so the client must still set Connected to
        /// true before sending commands.
        /// </summary>
        internal void setupInstance()
        {
            // connect(true) returns at once if the port is already open. Otherwise it uses
            // SerialComm.mPort at 9600 baud and swallows any failure.
            SerialComm.connect(true);
            // Because connect swallows failures, the port state is the only sign of whether
            // opening worked.
            if (SerialComm.SharedSerial.Connected)
            {
                // If nothing arrives before the read loop gives up, the reply is an empty string.
                // That matches no prefix and falls through to the generic handler.
                string mountTypeReport = SerialComm.CommandString(":GVP#");
                bool unsupportedMount = true;

                // 9may16  If you work on another mount type or add correctiond to common here!!!
                if (mountTypeReport.IndexOf("LX8") == 0)
                {
                    mTelescope = new LX850();
                    unsupportedMount = false;
                }
                // IndexOf(...) == 0 tests for a prefix. "LX8", "LX600" and "LX2001" cannot all
                // start the same reply, so at most one branch assigns mTelescope.
                if (mountTypeReport.IndexOf("LX600") == 0)
                {
                    mTelescope = new LX600();
                    unsupportedMount = false;
                }
                // A reply starting "LX2001" selects the LX200GPS handler.
                if (mountTypeReport.IndexOf("LX2001") == 0)
                {
                    mTelescope = new LX200GPS();
                    unsupportedMount = false;
                }
                // This branch runs only when no prefix test matched, including for an empty reply.
                if (unsupportedMount)
                {
                    SerialComm.tl.LogMessage("Telescope Not Recognized", mountTypeReport + "<<<<<<<<<<");
                    // The reply is wrapped in markers before it goes to the generic handler, so an
                    // empty reply still gives the non-empty ">>>>><<<<<".
                    mTelescope = new MeadeTelescope(">>>>>" + mountTypeReport + "<<<<<"); // If telescope not recognized...
                }
            }
            else
            {
                // The port could not be opened: the generic handler stands in, as for an empty
                // reply, until the mount is identified on another port from the setup dialog.
                mTelescope = new MeadeTelescope(">>>>><<<<<");
            }
            // This runs on both paths. A connection that was already open before identification is
            // closed here as well.
            SerialComm.connect(false);
        }

        #endregion

        /// <summary>
        /// The identified handler supplies this name. The constructor logs it once identification
        /// is done.
        /// </summary>
        public string driverName()
        {
            return mTelescope.driverName();
        }

        #region ASCOM Registration

        // Register or unregister driver for ASCOM. This is harmless if already
        // registered or unregistered. 
        //
        /// <summary>
        /// Register or unregister the driver with the ASCOM Platform.
        /// This is harmless if the driver is already registered/unregistered.
        /// </summary>
        /// <param name="bRegister">If <c>true</c>, registers the driver, otherwise unregisters it.</param>
        private static void RegUnregASCOM(bool bRegister)
        {
            // The Profile is disposed when the using block ends, after registering or
            // unregistering under the "Telescope" device type.
            using (var P = new ASCOM.Utilities.Profile())
            {
                P.DeviceType = "Telescope";
                if (bRegister)
                {
                    P.Register(driverID, driverDescription);
                }
                else
                {
                    P.Unregister(driverID);
                }
            }
        }

        /// <summary>
        /// COM registration tools call this during registration, which adds the driver ID and
        /// description to the ASCOM Profile.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterASCOM(Type t)
        {
            RegUnregASCOM(true);
        }

        /// <summary>
        /// Called during COM unregistration. It removes the driver ID from the ASCOM Profile.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterASCOM(Type t)
        {
            RegUnregASCOM(false);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Returns true if there is a valid connection to the driver hardware
        /// </summary>
        private bool IsConnected
        {
            get
            {
                // Reads the same shared port state as SerialComm.IsConnected, which the public
                // Connected property uses.
                return SerialComm.SharedSerial.Connected;
            }
        }

        /// <summary>
        /// Use this function to throw an exception if we aren't connected to the hardware
        /// </summary>
        /// <param name="message"></param>
        private void CheckConnected(string message)
        {
            // Guards only the three raw command members above. The forwarded ITelescope members
            // never call it.
            if (!IsConnected)
            {
                throw new ASCOM.NotConnectedException(message);
            }
        }

        #endregion
        #endregion
    }
}
