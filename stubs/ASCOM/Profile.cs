// Stands in for the ASCOM Platform's ASCOM.Utilities.Profile: drivers are registered in a
// per-user store, one file for each driver holding its description, in a folder for each device
// type under ASCOM/Profile in the user's application data.
using System;
using System.IO;

namespace ASCOM.Utilities
{
    public class Profile : IDisposable
    {
        public string DeviceType { get; set; }

        public void Register(string driverId, string descriptiveName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(EntryPath(driverId)));
            File.WriteAllText(EntryPath(driverId), descriptiveName);
        }

        public void Unregister(string driverId)
        {
            File.Delete(EntryPath(driverId));
        }

        public void Dispose()
        {
            // Each call opens and closes the store itself: nothing stays open.
        }

        private string EntryPath(string driverId)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ASCOM", "Profile", DeviceType, driverId);
        }
    }
}
