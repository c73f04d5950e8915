/*
 * Implements the body of an ASCOM telescope driver over the mount's serial command protocol. Read
 * properties send a query through SerialComm, retry empty replies where a loop is shown, and parse
 * the text with Util into degrees or hours. Setters format values into set commands, and the sign
 * is compulsory. A slew goes through the target properties: SlewToCoordinatesAsync normalises RA,
 * writes TargetRightAscension and TargetDeclination, then SlewToTargetAsync sends the move, and
 * the blocking forms poll Slewing. Virtual members are replaced in subclasses, and initialize must
 * run before anything that uses mUtilities or m_AxisRates.
 */
using System;
using ASCOM;
using ASCOM.Utilities;
using ASCOM.DeviceInterface;
using ASCOM.UniversalMeade;


namespace ASCOM.UniversalMeade
{
    /// <summary>
    /// Meade telescope chip
    /// </summary>

    public class MeadeTelescope
    {
        /// <summary>
        /// initialize sets this first. Each derived constructor then overwrites it through
        /// driverName(string) after base construction, so the most-derived name is the one
        /// reported.
        /// </summary>
        string mDriverName;
        /// <summary>
        /// The Util instance used for every angle and time string conversion and for millisecond
        /// waits. It is created in initialize.
        /// </summary>
        protected Util mUtilities;

        /// <summary>
        /// AtPark returns this flag, and AbortSlew throws while it is true. initialize clears it.
        /// </summary>
        protected bool mAtPark;
        protected bool mAtHome;
        /// <summary>
        /// One AxisRates per axis: slot 0 is primary, 1 secondary and 2 tertiary.
        /// AxisRates(TelescopeAxes) maps the enum onto these slots.
        /// </summary>
        private AxisRates[] m_AxisRates = new AxisRates[3];
        private TrackingRates m_MaxMountTrackingRates;
        /// <summary>
        /// This is protected so that a subclass's PulseGuide can raise and clear it. IsPulseGuiding
        /// reports it.
        /// </summary>
        protected bool mIsPulseGuiding;

        /// <summary>
        /// The TargetDeclination getter throws ValueNotSetException until its setter has sent a
        /// value and cleared this flag.
        /// </summary>
        private bool mTargetDeclinationNotSet = true;
        /// <summary>
        /// The same guard applies to the TargetRightAscension getter.
        /// </summary>
        private bool mTargetRightAscensionNotSet = true;

        /// <summary>
        /// Derived classes reach this constructor through base() and then rename the driver.
        /// </summary>
        public MeadeTelescope()
        {
            initialize("Generic Meade Telescope");
        }

        public MeadeTelescope(string name)
        {
            initialize(name);
        }

        /// <summary>
        /// Resets every field the constructors depend on. The AxisRates objects are created again
        /// on each call.
        /// </summary>
        protected void initialize(string name)
        {
            mDriverName = name;
            mUtilities = new Util();
            mAtPark = false;
            mAtHome = false;
            mTargetDeclinationNotSet = true;
            mTargetRightAscensionNotSet = true;
            m_AxisRates[0] = new AxisRates(TelescopeAxes.axisPrimary);
            m_AxisRates[1] = new AxisRates(TelescopeAxes.axisSecondary);
            m_AxisRates[2] = new AxisRates(TelescopeAxes.axisTertiary);
        }

        /// <summary>
        /// This protected overload stores the name. The public overload with no parameters returns
        /// it.
        /// </summary>
        protected void driverName(string n)
        {
            mDriverName = n;
            }

        public string driverName()
        { return (mDriverName); }

        public void AbortSlew()
        {
            // The parked check runs first, so no stop command is sent while parked.
            if (mAtPark)
            {
                throw new Exception("Requested an abort slew when at Park");
            }

            // Any exception from sending the stop command is caught and replaced by a plain
            // Exception with a fixed message.
            try
            {
                SerialComm.CommandBlind(":Q#");
            }

            catch
            {
                throw new Exception("Slew Abort Failed");
            }
        }

        public virtual AlignmentModes AlignmentMode
        {

// Must return an alignmentMode but not available and inferrable from reply for :GW#
// Can't infer from :GW reply because the telescope could be aligned for GEM and fork equally in alt-az Meade mode

            get
            {
                // Reads the telescope Mount type. An A indicates Alt-Azimuth (#6) then the type of scope in Meade terms
                // Yes, the character returned has value 6!

                char D = Convert.ToChar(6);
                // This command is the single control character itself, with no leading colon or
                // trailing #.
                String MountType = Convert.ToString(D);

                string reply = SerialComm.CommandString(MountType);

                // This is the result for any reply whose first character is not 'A'. An empty
                // reply makes reply[0] throw IndexOutOfRangeException.
                AlignmentModes returnValue = AlignmentModes.algPolar;

                switch (reply[0])
                {
                    case 'A':  // Mount is Alt-Az
                        returnValue = AlignmentModes.algAltAz;
                        break;
                }
                return returnValue;
            }
        }

        /// <summary>  Azimuth/Altitude support .....a bit simplistic
        /// Always read current altitude from scope
        /// Fails when scope not tracking
        /// </summary>
        public double Altitude
        {
            get
            {
                string reply = SerialComm.CommandString(":GA#");

                // There is one initial query plus up to two retries. nTries-- tests 2 and then 1
                // before it reaches 0, so at most three :GA# requests are sent before the
                // exception.
                int nTries = 2;
                while ((reply.Length == 0) && (nTries-- > 0))
                {
                    reply = SerialComm.CommandString(":GA#");
                }
                if (reply.Length > 0)
                    return (mUtilities.DMSToDegrees(reply));
                else
                    throw new Exception("Altitude Read failed");
            }

            set
            {
                char dt = Convert.ToChar(223);	//pass degree sign

                // The value is written as degrees and whole minutes with no decimals. For example,
                // 45.5 becomes 45, the degree separator, then 30.
                string s = mUtilities.DegreesToDM(value, Convert.ToString(dt), "", 0);

// Preceede positive values with a +
// The sign is compulsory

                if (value >= 0)
                    s = ("+" + s);
                // The value goes out with :Sa and a trailing #. The boolean reply from CommandBool
                // is not used here.
                SerialComm.CommandBool(":Sa" + s + "#");
            }
        }

        public double ApertureArea
        {
            get
            {
                throw new PropertyNotImplementedException("ApertureArea", false);
            }
        }

        public double ApertureDiameter
        {
            get
            {
                throw new PropertyNotImplementedException("ApertureDiameter", false);
            }
        }

        /// <summary>
        /// Whether telescope is at home position.  Not yet supported.
        /// (Must have FindHome capability to do that.
        /// </summary>
        public bool AtHome
        {
            get
            {
                return (mAtHome);
            }
        }
        public bool AtPark
        {
            get
            {
                return (mAtPark);
            }
        }

        /// <summary>
        /// An enum value outside the three cases falls through and returns null.
        /// </summary>
        public IAxisRates AxisRates(TelescopeAxes Axis)
        {
            switch (Axis)
            {
                case TelescopeAxes.axisPrimary:
                    return m_AxisRates[0];
                case TelescopeAxes.axisSecondary:
                    return m_AxisRates[1];
                case TelescopeAxes.axisTertiary:
                    return m_AxisRates[2];
            }
            return null;
        }

        /// <summary>  Azimuth and Altitude support...it's a bit cheesy
        /// Always read current azimuth from scope
        /// Fails when scope not tracking
        /// </summary>
        public double Azimuth
        {
            get
            {
                try
                {
                    // The retry pattern matches Altitude: at most three :GZ# queries.
                    string reply = SerialComm.CommandString(":GZ#");

                    int nTries = 2;
                    while ((reply.Length == 0) && (nTries-- > 0))
                    {
                        reply = SerialComm.CommandString(":GZ#");
                    }
                    if (reply.Length > 0)
                        return (mUtilities.DMSToDegrees(reply));
                    else
                        throw new Exception("Azimuth Read failed");
                }
                catch
                {
                    // The catch takes in both the empty-reply exception and any failure from the
                    // serial call, and turns them into one message.
                    throw new Exception("Azimuth Read failed");
                }

            }

            set
            {
                // convert to string DD*MM where "*" is deg symbol
                char dt = Convert.ToChar(223);	//pass degree sign

                // The value uses the same degrees-and-minutes format as Altitude. A + is added
                // only for non-negative values.
                string s = mUtilities.DegreesToDM(value, Convert.ToString(dt), "", 0);

// Preceede positive values with a +
// The sign is compulsory

                if (value >= 0)
                    s = ("+" + s);
                SerialComm.CommandBool(":Sz" + s + "#");
            }
        }

        public virtual bool CanFindHome
        {
            get
            {
                return false;
                }
        }

        /// <summary>
        /// Each of the three axes reports false. Only an out-of-range enum value reaches default
        /// and throws.
        /// </summary>
        public bool CanMoveAxis(TelescopeAxes Axis)
        {
            switch (Axis)
            {
                case TelescopeAxes.axisPrimary:
                    return false;
                case TelescopeAxes.axisSecondary:
                    return false;
                case TelescopeAxes.axisTertiary:
                    return false;
                default:
                    throw new InvalidValueException("CanMoveAxis", Axis.ToString(), "0 to 2");
            }
        }

        public virtual bool CanPark
        {
            get
            {
                return false;
                    }
        }

        /// <summary>
        /// A subclass that implements PulseGuide overrides this to return true.
        /// </summary>
        public virtual bool CanPulseGuide
        {
            get
            {
                return false;
            }
        }

        public bool CanSetDeclinationRate
        {
            get
            {
                return false;
            }
        }

        public bool CanSetGuideRates
        {
            get
            {
                return false;
            }
        }

        public virtual bool CanSetPark
        {
            get
            {
                return false;
            }
        }

        public bool CanSetPierSide
        {
            get
            {
                return false;
            }
        }

        public bool CanSetRightAscensionRate
        {
            get
            {
                return false;
            }
        }

        public bool CanSetTracking
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Slews are offered only to equatorial coordinates, both blocking and async. The Alt/Az
        /// slew methods throw.
        /// </summary>
        public bool CanSlew
        {
            get
            {
                return true;
            }
        }

        public bool CanSlewAltAz
        {
            get
            {
                return false;
            }
        }

        public bool CanSlewAltAzAsync
        {
            get
            {
                return false;
            }
        }

        public bool CanSlewAsync
        {
            get
            {
                return true;
            }
        }

        public bool CanSync
        {
            get
            {
                return false;
            }
        }

        public bool CanSyncAltAz
        {
            get
            {
                return false;
            }
        }

        public bool CanUnpark
        {
            get
            {
                return false;
                }
        }

        public double Declination
        {
            get
            {
                string reply = SerialComm.CommandString(":GD#");

                // After three empty replies the read fails with an error.
                int nTries = 2;  // Retry count
                while ((reply.Length == 0) && (nTries-- > 0))
                {
                    reply = SerialComm.CommandString(":GD#");
                }
                if (reply.Length == 0)
                    throw new Exception("Declination Read failed");
                // The reply is parsed as sexagesimal degrees. A reply for 45 degrees 30 minutes
                // gives 45.5.
                return (mUtilities.DMSToDegrees(reply));
            }
        }

        public double DeclinationRate
        {
            get
            {
                // Rate offsets are not supported, so the getter reports 0 and the setter throws.
                double DRate = 0;
                return DRate;
            }

            set
            {
                throw new PropertyNotImplementedException("DeclinationRate", true);
            }

        }

        public PierSide DestinationSideOfPier(double RightAscension, double Declination)
        {
            throw new MethodNotImplementedException("DestinationSideOfPier");
        }

        public bool DoesRefraction
        {
            get
            {
                throw new PropertyNotImplementedException("DoesRefraction", false);
            }

            set
            {
                throw new PropertyNotImplementedException("DoesRefraction", true);
            }

        }

        public EquatorialCoordinateType EquatorialSystem
        {
            get
            {
                EquatorialCoordinateType equatorialSystem = EquatorialCoordinateType.equLocalTopocentric;
                return equatorialSystem;
            }
        }

        public void FindHome()
        {
            throw new MethodNotImplementedException("FindHome");
        }

        public double FocalLength
        {
            get
            {
                throw new PropertyNotImplementedException("FocalLength", false);
            }
        }

        public double GuideRateDeclination
        {
            get
            {
                throw new PropertyNotImplementedException("GuideRateDeclination", false);
            }

            set
            {
                throw new PropertyNotImplementedException("GuideRateDeclination", true);
            }
        }

        public double GuideRateRightAscension
        {
            get
            {
                throw new PropertyNotImplementedException("GuideRateRightAscension", false);
            }

            set
            {
                throw new PropertyNotImplementedException("GuideRateRightAscension", true);
            }
        }

        public bool IsPulseGuiding
        {
            get
            {
                return (mIsPulseGuiding);
            }

        }

        public void MoveAxis(TelescopeAxes Axis, double Rate)
        {
            throw new MethodNotImplementedException("MoveAxis");
        }

        public void Park()
        {
            throw new MethodNotImplementedException("Park");
            }

        /// <summary>
        /// A subclass overrides this together with CanPulseGuide. Calling the base version throws.
        /// </summary>
        public virtual void PulseGuide(GuideDirections Direction, int Duration)
        {
            throw new MethodNotImplementedException("PulseGuide");
        }

        public double RightAscension
        {
            get
            {
                // The reply is parsed as hours. After three empty replies the read fails with an
                // error.
                string reply = SerialComm.CommandString(":GR#");	// rah:mm:ss

                int nTries = 2;  // Retry count
                while (((reply.Length == 0)) && (nTries-- > 0))
                {
                    reply = SerialComm.CommandString(":GR#");
                }
                if (reply.Length == 0)
                    throw new Exception("Right Ascension Read failed");
                // A reply of 12:30:00 gives 12.5 hours.
                return (mUtilities.HMSToHours(reply));
            }
        }

        public double RightAscensionRate
        {
            get
            {
                double RARate = 0;
                return RARate;
            }

            set
            {
                throw new PropertyNotImplementedException("RightAscensionRate", true);
            }
        }

        public void SetPark()
        {
            throw new MethodNotImplementedException("SetPark");
        }

        /// <summary> Pier side is unknown for a generic telescope
        /// </summary>

        public virtual PierSide SideOfPier
        {
            get
            {
                // The GEM subclass overrides this and works out the side from hour angle and
                // declination.
                return PierSide.pierUnknown;
            }

            set
            {
                throw new PropertyNotImplementedException("SideOfPier", true);
            }

        }

        public double SiderealTime
        {
            get
            {
                string reply = SerialComm.CommandString(":GS#");	// hh:mm:ss

                // Unlike the RA and Dec reads, there is no retry loop before parsing.
                return (mUtilities.HMSToHours(reply));
            }
        }

        public double SiteElevation
        {
            get
            {
                throw new PropertyNotImplementedException("SiteElevation", false);
            }

            set
            {
                throw new PropertyNotImplementedException("SiteElevation", true);
            }
        }

        public double SiteLatitude
        {
            get
            {
                // DD*MM'SS
                string reply = SerialComm.CommandString(":Gt#");
                return (mUtilities.DMSToDegrees(reply));
                    }

            set
            {
                // Both bounds are inclusive, so ±90 is accepted.
                if (((value < -90.0) || (value > 90.0)))
                {
                    throw new InvalidValueException("Site Latitude out of range");
                }
                char dt = Convert.ToChar(223);	//pass degree sign
                // The format is degrees and whole minutes, as for Altitude. The sign is added
                // below for non-negative values.
                string s = mUtilities.DegreesToDM(value, Convert.ToString(dt), "", 0);
                if (value >= 0)
                {
                    s = ("+" + s);
                }
                SerialComm.CommandBool(":St" + s + "#");
            }
        }

        public double SiteLongitude
        {
            get
            {
                // An empty reply makes the switch on reply[0] throw IndexOutOfRangeException.
                string reply = SerialComm.CommandString(":Gg#");

                // First character will be + or - and we want the reverse
                // We use a substring function to do this  but first we need
                // to put a minus in front of a leading digit because
                // it means that the scope does not know what the sign is.

                switch (reply[0])
                {
                    case '+':
                        // The sign the mount reports is the opposite of the one returned. A reply
                        // starting "+075" is parsed as -75 degrees.
                        reply = '-' + reply.Substring(1);
                        break;

                    case '-':
                        reply = '+' + reply.Substring(1);
                        break;

                    // Bizarre but true!!
                    
                    case '0': case '1': case '2': case '3': case '4':
                    case '5': case '6': case '7': case '8': case '9':

                        // An unsigned reply is treated as positive and is therefore negated. For
                        // example, "075" becomes "-075", giving -75.
                        reply = '-' + reply;
                        break;

                    // Any other first character leaves the reply unchanged for DMSToDegrees.
                    default:
                        break;

                }
                return (mUtilities.DMSToDegrees(reply));
            }

            set
            {

                // The range is checked on the caller's value, before the sign is flipped.
                if ((value < -180.0) || (value > 180.0))
                {
                    throw new InvalidValueException("Site Longitude out of range");
                }
        
                char dt = Convert.ToChar(223);	//pass degree sign
                
                // The sign is flipped to match the getter. A longitude of -75 is sent as +75, and
                // +10 is sent as -10.
                value = -(value);
                
                string s = mUtilities.DegreesToDM(value, Convert.ToString(dt), "", 0);
                
                if(value >= 0)
                {
                    s = ("+" + s);
                }

                SerialComm.CommandBool(":Sg" + s + "#");
            }
        }

        public short SlewSettleTime
        {
            get
            {
                throw new PropertyNotImplementedException("SlewSettleTime", false);
            }

            set
            {
                throw new PropertyNotImplementedException("SlewSettleTime", true);
            }
        }

        public void SlewToAltAz(double Azimuth, double Altitude)
        {
            throw new MethodNotImplementedException("SlewToAltAz");
        }

        public void SlewToAltAzAsync(double Azimuth, double Altitude)
        {
            throw new MethodNotImplementedException("SlewToAltAzAsync");
        }

        public void SlewToCoordinates(double RightAscension, double Declination)
        {
            SlewToCoordinatesAsync(RightAscension, Declination);

            SerialComm.tl.LogMessage("MeadeTelescope Slew","Slew started");

            try
            {
                // Polls Slewing every 100 ms until it reports false. Any exception while polling
                // is replaced by InvalidOperationException.
                while (Slewing)
                {
// Wait for 100 mSec

                    mUtilities.WaitForMilliseconds(100);
                }
                SerialComm.tl.LogMessage("MeadeTelescope", "Slew Completed");

            }
            catch
            {
                throw new InvalidOperationException("Slew failed");

            }
        }

        public void SlewToCoordinatesAsync(double RightAscension, double Declination)
        {

// RightAscension is a double, but is the # of hours

//--------------------------------------Normalisation Code------------------------------

            // Convert negative RA values eg -1.5 to 24 - 1.5 = 22.5
            
            int nDays = (int)(RightAscension / 24.0);
            // The cast truncates toward zero. So 50.0 gives nDays 2 and RA 2.0, while -26.0 gives
            // nDays -1 and RA -2.0.
            RightAscension = RightAscension - (nDays * 24.0);
            
            if (RightAscension >= 24.0)
            {
                RightAscension = RightAscension - 24.0;
            }

            // After truncation a negative RA lies above -24, so adding 24 once is enough. For
            // example, -2.0 becomes 22.0.
            if (RightAscension < 0.0)
            {
                RightAscension = RightAscension + 24.0;
            }

            // RA must be set before Dec, and both before the move. An out-of-range declination
            // throws in its setter, before any move command is sent.
            TargetRightAscension = RightAscension;

            TargetDeclination = Declination;

            SlewToTargetAsync();
//-----------------------------------------End of Normalisation Code------------------------------

        }

        public void SlewToTarget()
        {
            SlewToTargetAsync();
            
            try
            {
                // Polls at the same 100 ms interval as SlewToCoordinates, with the same exception
                // replacement.
                while (Slewing)
                {
                    mUtilities.WaitForMilliseconds(100);
                }
            }
            catch
            {
                throw new InvalidOperationException("Slew failed");

            }
        }

        public void SlewToTargetAsync()
        {
                // The move command answers with one byte, and '0' means accepted.
                byte b = SerialComm.CommandByte(":MS#");
                
                char x = Convert.ToChar(b);
                
                if (x != '0')
                {
                    // For any other byte, the text that readString returns next becomes the
                    // exception message.
                    throw new InvalidOperationException(SerialComm.readString());
                }
        }

        public bool Slewing
        {
            get 
            {
                // This needs to be independent of Tracking

                string reply = SerialComm.CommandString(":D#");
                // Any non-empty reply to :D# counts as slewing, and an empty reply counts as
                // stopped. Tracking is not consulted.
                if (reply.Length > 0)
                    return true;
                return false;
            }
        }

        public void SyncToAltAz(double Azimuth, double Altitude)
        {
            throw new MethodNotImplementedException("SyncToAltAz");
        }

        public void SyncToCoordinates(double RightAscension, double Declination)
        {
            throw new MethodNotImplementedException("SyncToCoordinates");
        }

        public void SyncToTarget()
        {
            throw new MethodNotImplementedException("SyncToTarget");
        }

        public double TargetDeclination
        {
            get
            {
                if (mTargetDeclinationNotSet)
                    throw new ValueNotSetException("Target Declination was not set before a Target Declination read");
                // The value is read back from the mount, not cached.
                string reply = SerialComm.CommandString(":Gd#");

                if (reply.Length > 0)
                    return (mUtilities.DMSToDegrees(reply));
                // An empty reply yields 0.0 rather than an error.
                return 0.0;
            }

            set
            {
                try
                {
                    if (value < -90.0 || value > 90.0)
                    {
                        throw new InvalidValueException("Target Declination out of range");
                    }

                    char dt = Convert.ToChar(223);  // Pass the degree sign
                    // Written as degrees, minutes and seconds. For example, -12.5 gives -12, the
                    // degree separator, 30, a colon, then 00.
                    string s = mUtilities.DegreesToDMS(value, Convert.ToString(dt), ":", "", 0);

                    // Precede positive values with a +
                    // The sign is compulsory
                    if (value >= 0)
                        s = ("+" + s);

                    SerialComm.CommandBool(":Sd" + s + "#");
                    // The flag is cleared only after the send, so an out-of-range value or a
                    // failed send leaves reads blocked.
                    mTargetDeclinationNotSet = false;
                }
                catch (Exception ex)
                {
                    // throw ex rethrows the same exception object, but it resets the stack trace
                    // to this line.
                    throw ex;
                }
            }
        }

        public double TargetRightAscension
        {
            get
            {
                if (mTargetRightAscensionNotSet)
                    throw new ValueNotSetException("Target Right Ascension was not set before a Target Right Ascension read");
                string reply = SerialComm.CommandString(":Gr#");	// hh:mm:ss

                if (reply.Length > 0)
                    return (mUtilities.HMSToHours(reply));
                return 0.0;
            }

            set
            {
                try
                {

                    // The range includes 24.0. SlewToCoordinatesAsync always passes values in [0,
                    // 24).
                    if (value < 0.0 || value > 24.0)
                    {
                        throw new InvalidValueException("Target Right Ascension out of range");
                    }

                    // Unlike TargetDeclination, this flag is cleared before formatting and
                    // sending, so a failed send still lets the getter query the mount.
                    mTargetRightAscensionNotSet = false;

                    // Written as hours, minutes and seconds with colons. For example, 12.5 becomes
                    // 12:30:00.
                    string s = mUtilities.HoursToHMS(value, ":", ":", "", 0);

                    SerialComm.CommandBool(":Sr" + s + "#");

                }

                catch (Exception ex)
                {
                    throw ex;

                }
            }
        }

            public bool Tracking
            {

                get
                {
                    // Tracking is reported as on without asking the mount.
                    bool tracking = true;
                return tracking;
            }

                set
                {
                throw new PropertyNotImplementedException("Tracking", true);
            }
        }

            public DriveRates TrackingRate
            {
                get
                {
                throw new PropertyNotImplementedException("TrackingRate", false);
            }

                set
                {
                throw new PropertyNotImplementedException("TrackingRate", true);

            }
        }

        public ITrackingRates TrackingRates
        {
            get
            {
                    // The empty loop only walks the enumerator, which leaves its cursor past the
                    // end.
                    ITrackingRates trackingRates = new TrackingRates();

                    foreach (DriveRates driveRate in trackingRates)
                    {
                    }

                    // Each read returns a new object holding only the sidereal rate. A caller's
                    // GetEnumerator call resets its cursor to -1.
                    return trackingRates;
            }
        }

        public DateTime UTCDate
        {
            get
            {
                // The date comes from the computer's clock, not from the mount.
                DateTime utcDate = DateTime.UtcNow;
                return utcDate;
            }

            set
            {
                throw new PropertyNotImplementedException("UTCDate", true);
            }
        }

        public void Unpark()
        {
            throw new MethodNotImplementedException("Unpark");
        }

        /// <summary>
        /// Converts a guide direction into the single letter string required by the 
        /// Meade guide commands.
        /// </summary>
        /// <param name="Direction"></param>
        /// <returns>The charcater representing the guidance direction</returns>
        protected virtual char convertDirectionToLetter(GuideDirections Direction)
        {
            // This default 'n' is also what any direction outside the four cases returns. The GEM
            // subclass overrides this method to swap the letters on the west side of the pier.
            char directionChar = 'n';


            switch (Direction)
            {
                case GuideDirections.guideNorth:
                    directionChar = 'n';
                break;
                case GuideDirections.guideSouth:
                    directionChar = 's';
                break;
                case GuideDirections.guideEast:
                    directionChar = 'e';
                break;
                case GuideDirections.guideWest:
                    directionChar = 'w';
                break;
            }

            return directionChar;
        }

    }
}
