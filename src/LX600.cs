using System.Runtime.CompilerServices;


using ASCOM;
using ASCOM.Utilities;
using ASCOM.DeviceInterface;

namespace ASCOM.UniversalMeade
{
    /// <summary>
    /// ASCOM Telescope Driver telescope model for Meade LX600.
    /// </summary>

    public class LX600 : MeadeAutostarIITelescope
    {
		// Constructor
        public LX600()
            : base()
        {
            // The name replaces the base value. Guiding behaviour is inherited unchanged.
            driverName("LX600");
        }
	}
}
