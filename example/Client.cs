// Plays the host's part, as an ASCOM client program does: registers the driver, or creates it
// and calls it through ITelescopeV3.
//   Client.exe register | unregister | setup | [RA Dec]
using System;
using System.Globalization;
using ASCOM.DeviceInterface;
using ASCOM.UniversalMeade;

static class Client
{
    [STAThread]
    static void Main(string[] args)
    {
        // Only a single argument is read as a verb. Two arguments (right ascension and
        // declination) or none leave it empty, and an unknown single word matches no verb, so each
        // of these goes on to connect and print; only the two-argument case slews.
        string verb = args.Length == 1 ? args[0] : "";
        if (verb == "register" || verb == "unregister")
        {
            if (verb == "register")
                Telescope.RegisterASCOM(typeof(Telescope));
            else
                Telescope.UnregisterASCOM(typeof(Telescope));
            // The verb plus "ed" gives "registered" or "unregistered".
            Console.WriteLine(verb + "ed ASCOM.UniversalMeade.Telescope");
            return;
        }

        var driver = new Telescope();
        // The driver is called through the interface, as a host would call it. driverName is not
        // an ITelescopeV3 member, so it is called on the concrete object below.
        ITelescopeV3 telescope = driver;
        if (verb == "setup")
        {
            // Setup runs without connecting and disposes the driver straight after the dialog.
            telescope.SetupDialog();
            telescope.Dispose();
            return;
        }

        telescope.Connected = true;
        Console.WriteLine("driverName     " + driver.driverName());
        Console.WriteLine("Name           " + telescope.Name);
        Console.WriteLine("Description    " + telescope.Description);
        Console.WriteLine("DriverInfo     " + telescope.DriverInfo);
        Console.WriteLine("AlignmentMode  " + telescope.AlignmentMode);
        Console.WriteLine("RightAscension " + telescope.RightAscension);
        Console.WriteLine("Declination    " + telescope.Declination);
        Console.WriteLine("Altitude       " + telescope.Altitude);
        Console.WriteLine("Azimuth        " + telescope.Azimuth);
        Console.WriteLine("SiderealTime   " + telescope.SiderealTime);
        Console.WriteLine("SiteLatitude   " + telescope.SiteLatitude);
        Console.WriteLine("SiteLongitude  " + telescope.SiteLongitude);
        Console.WriteLine("SideOfPier     " + telescope.SideOfPier);
        Console.WriteLine("CanPulseGuide  " + telescope.CanPulseGuide);
        if (args.Length == 2)
        {
            try
            {
                // The first argument is right ascension and the second declination. Both are
                // parsed with the invariant culture, so a decimal point reads the same on every
                // locale.
                telescope.SlewToCoordinates(double.Parse(args[0], CultureInfo.InvariantCulture), double.Parse(args[1], CultureInfo.InvariantCulture));
                Console.WriteLine("after the slew RightAscension " + telescope.RightAscension + ", Declination " + telescope.Declination);
            }
            catch (InvalidOperationException e)
            {
                // A refused slew is only reported; the program still goes on to guiding and
                // disconnecting.
                Console.WriteLine("slew refused: " + e.Message);
            }
        }
        if (telescope.CanPulseGuide)
        {
            // The duration is in milliseconds, so this guides north for half a second before the
            // declination is printed again.
            telescope.PulseGuide(GuideDirections.guideNorth, 500);
            Console.WriteLine("after guiding north 500 ms Declination " + telescope.Declination);
        }
        // The driver is disconnected before it is disposed.
        telescope.Connected = false;
        telescope.Dispose();
    }
}
