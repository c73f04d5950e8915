/*
 * Declares an internal Settings class that has no members.
 */
using ASCOM;
using ASCOM.DeviceInterface;
using ASCOM.Utilities;

namespace ASCOM.UniversalMeade
{
    class Settings
    {
    }
}
