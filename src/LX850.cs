using ASCOM;
using ASCOM.Utilities;
using ASCOM.DeviceInterface;

namespace ASCOM.UniversalMeade
{
    /// <summary>
    /// ASCOM telescope driver for Meade LX850.
    /// </summary>

    public class LX850 : MeadeGEMTelescope
    {
		// Constructor
        public LX850() : base()
        {
            // This inherits the pier-side-aware guide directions from MeadeGEMTelescope.
            driverName("LX850");
        }
	}
}
