// Stands in for the ASCOM Platform's ASCOM.Utilities.TraceLogger: while enabled, each message is
// appended with its time to a log file whose path LogFileName gives.
using System;
using System.Globalization;
using System.IO;

namespace ASCOM.Utilities
{
    public class TraceLogger
    {
        private readonly string logFileName;

        /// <summary>The log goes to ASCOM/Logs yyyy-MM-dd in the user's documents folder, named after
        /// the log type and the time it was created. The driver passes "" as the name.</summary>
        public TraceLogger(string logFileName, string logFileType)
        {
            DateTime now = DateTime.Now;
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ASCOM", "Logs " + now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            this.logFileName = Path.Combine(folder, "ASCOM." + logFileType + "." + now.ToString("HHmmss.fff", CultureInfo.InvariantCulture) + ".txt");
        }

        public bool Enabled { get; set; }

        public string LogFileName
        {
            get { return logFileName; }
        }

        public void LogMessage(string identifier, string message)
        {
            if (!Enabled)
                return;
            lock (this)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(logFileName));
                File.AppendAllText(logFileName, DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + identifier + " " + message + Environment.NewLine);
            }
        }
    }
}
