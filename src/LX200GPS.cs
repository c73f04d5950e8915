using System.Runtime.CompilerServices;

using ASCOM;
using ASCOM.Utilities;
using ASCOM.DeviceInterface;

namespace ASCOM.UniversalMeade
{
    /// <summary>
    /// ASCOM Telescope Driver telescope model for Meade LX200 GPS.
    /// </summary>

    public class LX200GPS : MeadeAutostarIITelescope
    {
		// Constructor
        public LX200GPS()
            : base()
        {
            // The base constructor has already sent the guide-rate command before this name is
            // set.
            driverName("LX200GPS");
        }
	}
}
