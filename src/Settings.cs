using ASCOM;
using ASCOM.DeviceInterface;
using ASCOM.Utilities;
using ASCOM.Utilities.Exceptions;

namespace ASCOM.UniversalMeade
{
    /// <summary>
    /// This class has no members.
    /// </summary>
    class Settings
    {
    }
}
