using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using ASCOM.DeviceInterface;
using Xunit;

namespace ASCOM.UniversalMeade.Tests
{
    public class TelescopeTests : MountedTelescope
    {
        /// <summary>
        /// One arcsecond in degrees; the guide tests below move at 15 arcseconds per second, so 600
        /// ms gives 9 * Second and 400 ms gives 6 * Second.
        /// </summary>
        private const double Second = 1.0 / 3600;
        /// <summary>
        /// Separates degrees from minutes in the coordinate strings below, so "+30" + Degree + "00"
        /// is thirty degrees and zero minutes.
        /// </summary>
        private static readonly string Degree = ((char)223).ToString();

        /// <summary>
        /// The product name the mount reports picks the handler; "LX2001" maps to LX200GPS, and
        /// "Autostar" gets the name with its surrounding marks.
        /// </summary>
        [Theory]
        [InlineData("LX850 Meade", "LX850")]
        [InlineData("LX600", "LX600")]
        [InlineData("LX2001", "LX200GPS")]
        [InlineData("Autostar", ">>>>>Autostar<<<<<")]
        public void IdentifiesTheMountByItsProductName(string product, string handler)
        {
            Connect(product);
            Assert.Equal(handler, telescope.driverName());
        }

        [Fact]
        public void SetupDialogOkStoresThePortAndIdentifiesTheMountThere()
        {
            Connect("LX600");
            telescope.Connected = false;
            // A second mount with another product answers on a new COM number, so the handler name
            // after OK shows which port the driver used.
            int other = StartMount("LX850 Meade");

            int shown = WhileShown(telescope.SetupDialog, form =>
            {
                form.Controls.Find("comboBoxComPort", true)[0].Text = "COM" + other;
                ((Button)form.Controls.Find("cmdOK", true)[0]).PerformClick();
            });

            // One also proves OK closed the dialog at the first tick, since a form still open at
            // the next 300 ms tick would be counted again.
            Assert.Equal(1, shown);
            Assert.Equal("COM" + other, Properties.Settings.Default.ComPort);
            Assert.Equal("LX850", telescope.driverName());
        }

        [Fact]
        public void SetupDialogCancelReloadsTheSettings()
        {
            Connect("LX600");
            telescope.Connected = false;
            string saved = Properties.Settings.Default.ComPort;
            // The saved value is what Cancel's reload returns to; COM99 is an unsaved change that
            // Cancel must discard.
            Properties.Settings.Default.Save();
            Properties.Settings.Default.ComPort = "COM99";

            WhileShown(telescope.SetupDialog, form => ((Button)form.Controls.Find("cmdCancel", true)[0]).PerformClick());

            Assert.Equal(saved, Properties.Settings.Default.ComPort);
            // The handler is still LX600, so the driver kept the original port after Cancel.
            Assert.Equal("LX600", telescope.driverName());
        }

        [Fact]
        public void ConnectedOpensAndClosesThePort()
        {
            Connect("LX600");
            Assert.True(telescope.Connected);
            telescope.Connected = false;
            Assert.False(telescope.Connected);
        }

        [Fact]
        public void FailedConnectShowsOneMessageBox()
        {
            Telescope driver = Connect("LX600");
            // Dispose stops the mount and releases the driver early, so driver now points at a
            // port where nothing answers.
            Dispose();

            Assert.Equal(1, WhileShown(() => driver.Connected = true, form => form.Close()));
            Assert.False(driver.Connected);
            // A second failure on the same driver shows no box, while the new driver below shows
            // one again.
            Assert.Equal(0, WhileShown(() => driver.Connected = true, form => form.Close()));

            // Nothing answers on the port at all: the driver is still created, and connecting fails.
            Properties.Settings.Default.ComPort = "COM57";
            // Assigned to the field so the class's Dispose disconnects and disposes it afterwards;
            // COM57 is below 60, so no mount listens there.
            telescope = new Telescope();
            Assert.Equal(1, WhileShown(() => telescope.Connected = true, form => form.Close()));
        }

        [Fact]
        public void IdentityMembers()
        {
            Connect("LX600");
            Assert.Equal("Universal ASCOM Telescope Driver for Meade Telescopes.", telescope.Description);
            Assert.EndsWith("Version: 1.0", telescope.DriverInfo);
            Assert.Equal("1.0", telescope.DriverVersion);
            Assert.Equal(3, telescope.InterfaceVersion);
            Assert.Equal("No name set", telescope.Name);
            Assert.Empty(telescope.SupportedActions);
            // With SupportedActions empty, every named action, including "Park", is refused.
            Assert.Throws<ActionNotImplementedException>(() => telescope.Action("Park", ""));
        }

        [Fact]
        public void RawCommandsReachTheMountOnlyWhenConnected()
        {
            Connect("LX600");
            telescope.CommandBlind(":Q#", false);
            // :St writes a latitude that :Gt reads back, the reply returned without its closing #.
            Assert.True(telescope.CommandBool(":St+30" + Degree + "00#", false));
            Assert.Equal("+30" + Degree + "00", telescope.CommandString(":Gt#", false));

            telescope.Connected = false;
            // Once disconnected, each raw form throws before anything is written to the mount.
            Assert.Throws<NotConnectedException>(() => telescope.CommandBlind(":Q#", false));
            Assert.Throws<NotConnectedException>(() => telescope.CommandBool(":Sa+10" + Degree + "00#", false));
            Assert.Throws<NotConnectedException>(() => telescope.CommandString(":GR#", false));
        }

        [Fact]
        public void PositionIsReadFromTheMount()
        {
            // The stand-in mount starts on the meridian at declination 0, at latitude 45.
            Connect("LX600");
            // On the meridian the hour angle is 0, so right ascension equals sidereal time;
            // altitude is 90 - 45 + 0 = 45, facing south at azimuth 180.
            Assert.Equal(telescope.SiderealTime, telescope.RightAscension, 0.01);
            Assert.Equal(0, telescope.Declination, 6);
            Assert.Equal(45, telescope.Altitude, 1);
            Assert.Equal(180, telescope.Azimuth, 0);
        }

        [Fact]
        public void PositionReadFailsWhenTheMountGivesNoReply()
        {
            Connect("LX600");
            telescope.Connected = false;
            // Empty triggers mean this listener never replies; SerialComm is pointed at COM 58
            // before reconnecting, and the short receive timeout makes each failing read return
            // quickly.
            TcpListener silent = Answering(58, "");
            SerialComm.port("58");
            telescope.Connected = true;
            SerialComm.SharedSerial.ReceiveTimeoutMs = 10;
            try
            {
                Assert.Throws<Exception>(() => telescope.RightAscension);
                Assert.Throws<Exception>(() => telescope.Declination);
                Assert.Throws<Exception>(() => telescope.Altitude);
                Assert.Throws<Exception>(() => telescope.Azimuth);
            }
            finally
            {
                silent.Stop();
            }
        }

        [Fact]
        public void SiteIsSetWithTheMountsLongitudeSign()
        {
            Connect("LX600");
            telescope.SiteLatitude = -33.5;
            telescope.SiteLongitude = -75.5;

            Assert.Equal(-33.5, telescope.SiteLatitude, 6);
            // The mount holds longitude with the opposite sign: -75.5 reads back from :Gg as +075
            // degrees 30 minutes, the 0.5 degree becoming 30, and SiteLongitude turns it back to
            // -75.5.
            Assert.Equal("+075" + Degree + "30", telescope.CommandString(":Gg#", false));
            Assert.Equal(-75.5, telescope.SiteLongitude, 6);
        }

        [Fact]
        public void SiteIsRangeCheckedBeforeAnythingIsSent()
        {
            Connect("LX600");
            Assert.Throws<InvalidValueException>(() => telescope.SiteLatitude = 90.5);
            Assert.Throws<InvalidValueException>(() => telescope.SiteLongitude = -180.5);
            // The starting values are untouched, showing that the out-of-range setters threw
            // before sending anything.
            Assert.Equal(45, telescope.SiteLatitude, 6);
            Assert.Equal(-75, telescope.SiteLongitude, 6);
        }

        [Fact]
        public void SlewToCoordinatesWaitsUntilTheMountArrives()
        {
            Connect("LX600");
            // One hour east of the meridian; % 24 keeps the result within 0 to 24.
            double ra = (telescope.SiderealTime + 1) % 24;
            telescope.SlewToCoordinates(ra, 30);

            // SlewToCoordinates returns only once the mount has stopped, so Slewing is already
            // false.
            Assert.False(telescope.Slewing);
            Assert.Equal(ra, telescope.RightAscension, 3);
            Assert.Equal(30, telescope.Declination, 6);
        }

        [Fact]
        public void SlewToCoordinatesAsyncNormalisesRightAscensionAndAbortSlewStops()
        {
            Connect("LX600");
            double ra = (telescope.SiderealTime + 1) % 24;
            // ra - 48 is two full days below ra; the stored target comes back as ra, so the driver
            // brought it into range before slewing.
            telescope.SlewToCoordinatesAsync(ra - 48, 30);

            // The async form returns while the mount is still moving.
            Assert.True(telescope.Slewing);
            Assert.Equal(ra, telescope.TargetRightAscension, 3);
            telescope.AbortSlew();
            Assert.False(telescope.Slewing);
        }

        [Fact]
        public void TargetsAreCheckedBeforeUse()
        {
            Connect("LX600");
            // No target has been set on this fresh driver, so reading either one throws rather
            // than returning a default.
            Assert.Throws<ValueNotSetException>(() => telescope.TargetRightAscension);
            Assert.Throws<ValueNotSetException>(() => telescope.TargetDeclination);
            Assert.Throws<InvalidValueException>(() => telescope.TargetRightAscension = 24.5);
            Assert.Throws<InvalidValueException>(() => telescope.TargetDeclination = -91);

            telescope.TargetDeclination = -10.5;
            Assert.Equal(-10.5, telescope.TargetDeclination, 6);
        }

        [Fact]
        public void SlewBelowTheHorizonIsRefusedWithTheMountsMessage()
        {
            Connect("LX600");
            // Twelve hours from sidereal time puts the target on the lower meridian, where at
            // latitude 45 declination -10 lies at 45 - 10 - 90 = -55 degrees.
            telescope.TargetRightAscension = (telescope.SiderealTime + 12) % 24;
            telescope.TargetDeclination = -10;

            // The mount's own refusal text becomes the exception message, and no slew starts.
            var refused = Assert.Throws<InvalidOperationException>(() => telescope.SlewToTarget());
            Assert.Equal("Object Below Horizon", refused.Message);
            Assert.False(telescope.Slewing);
        }

        [Fact]
        public void PulseGuideMovesAtTheGuideRateSetOnCreation()
        {
            Connect("LX2001");
            Assert.True(telescope.CanPulseGuide);
            double before = telescope.Declination;

            // 600 ms north at 15 arcseconds per second moves 9 arcseconds; PulseGuide returns only
            // after the pulse, so IsPulseGuiding is false.
            telescope.PulseGuide(GuideDirections.guideNorth, 600);

            Assert.False(telescope.IsPulseGuiding);
            Assert.Equal(before + 9 * Second, telescope.Declination, 4);
        }

        [Fact]
        public void GemReversesGuideDirectionsWestOfThePier()
        {
            Connect("LX850 Meade", 'G');
            // One hour east of the meridian the mount sits on the east side of the pier, and north
            // raises declination by 6 arcseconds.
            telescope.SlewToCoordinates((telescope.SiderealTime + 1) % 24, 30);
            Assert.Equal(PierSide.pierEast, telescope.SideOfPier);
            telescope.PulseGuide(GuideDirections.guideNorth, 400);
            Assert.Equal(30 + 6 * Second, telescope.Declination, 4);

            // Adding 23 hours is one hour west of the meridian; on the west side the same north
            // pulse lowers declination instead.
            telescope.SlewToCoordinates((telescope.SiderealTime + 23) % 24, 30);
            Assert.Equal(PierSide.pierWest, telescope.SideOfPier);
            telescope.PulseGuide(GuideDirections.guideNorth, 400);
            Assert.Equal(30 - 6 * Second, telescope.Declination, 4);
        }

        [Fact]
        public void PulseGuideRefusesNegativeDurationsAndGenericMounts()
        {
            Connect("LX600");
            Assert.Throws<InvalidValueException>(() => telescope.PulseGuide(GuideDirections.guideEast, -1));

            // Connect releases the previous driver first; the generic handler cannot pulse guide
            // at all.
            Connect("Autostar");
            Assert.False(telescope.CanPulseGuide);
            Assert.Throws<MethodNotImplementedException>(() => telescope.PulseGuide(GuideDirections.guideEast, 100));
        }

        [Fact]
        public void AlignmentModeAndSideOfPierFollowTheMountType()
        {
            Connect("Autostar", 'A');
            Assert.Equal(AlignmentModes.algAltAz, telescope.AlignmentMode);
            Assert.Equal(PierSide.pierUnknown, telescope.SideOfPier);

            Connect("Autostar", 'P');
            Assert.Equal(AlignmentModes.algPolar, telescope.AlignmentMode);

            Connect("LX850 Meade", 'G');
            Assert.Equal(AlignmentModes.algGermanPolar, telescope.AlignmentMode);
        }

        [Fact]
        public void CapabilitiesAndRates()
        {
            Connect("LX600");
            Assert.True(telescope.CanSlew && telescope.CanSlewAsync);
            Assert.False(telescope.CanPark || telescope.CanSync || telescope.CanSetTracking || telescope.CanSlewAltAz);
            Assert.Equal(0, telescope.AxisRates(TelescopeAxes.axisPrimary).Count);
            Assert.Equal(DriveRates.driveSidereal, telescope.TrackingRates.Cast<DriveRates>().Single());
            Assert.False(telescope.CanMoveAxis(TelescopeAxes.axisTertiary));
            // The tertiary axis is answered with false, but 3 is outside the three axis values and
            // is rejected.
            Assert.Throws<InvalidValueException>(() => telescope.CanMoveAxis((TelescopeAxes)3));
            Assert.Equal(EquatorialCoordinateType.equLocalTopocentric, telescope.EquatorialSystem);
            Assert.True(telescope.Tracking);
            // UTCDate must be within five seconds of the computer's clock.
            Assert.InRange(telescope.UTCDate, DateTime.UtcNow.AddSeconds(-5), DateTime.UtcNow.AddSeconds(5));
            Assert.False(telescope.AtHome || telescope.AtPark);
            Assert.Throws<PropertyNotImplementedException>(() => telescope.ApertureArea);
            Assert.Throws<PropertyNotImplementedException>(() => telescope.Tracking = false);
            Assert.Throws<MethodNotImplementedException>(() => telescope.Park());
        }

        [Fact]
        public void RegistrationWritesAndRemovesTheProfileEntry()
        {
            // The profile entry is expected as a file under the application data folder whose text
            // is the driver's description.
            string entry = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ASCOM", "Profile", "Telescope", "ASCOM.UniversalMeade.Telescope");

            Telescope.RegisterASCOM(typeof(Telescope));
            Assert.Equal("Universal ASCOM Telescope Driver for Meade Telescopes.", File.ReadAllText(entry));
            Telescope.UnregisterASCOM(typeof(Telescope));
            Assert.False(File.Exists(entry));
        }

        [Fact]
        public void TraceLogReceivesTheCommandsSent()
        {
            Connect("LX600");
            // The log's current length marks where this test's output begins, so only text written
            // by the command below is searched.
            long logged = new FileInfo(SerialComm.tl.LogFileName).Length;

            telescope.CommandString(":GZ#", false);

            string log = File.ReadAllText(SerialComm.tl.LogFileName).Substring((int)logged);
            Assert.Contains("Sending string command  :GZ#", log);
        }
    }
}
