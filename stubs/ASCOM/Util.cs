// Stands in for the ASCOM Platform's ASCOM.Utilities.Util: the sexagesimal conversions and the
// wait that the driver in src/ calls.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;

namespace ASCOM.Utilities
{
    public class Util : IDisposable
    {
        /// <summary>Reads "+45" + (char)223 + "30'15", "075" + (char)223 + "30" and the like as degrees.</summary>
        public double DMSToDegrees(string dms)
        {
            return FromSexagesimal(dms);
        }

        /// <summary>Reads "05:30:00" and the like as hours.</summary>
        public double HMSToHours(string hms)
        {
            return FromSexagesimal(hms);
        }

        public string DegreesToDM(double degrees, string degreesDelimiter, string minutesDelimiter, int minutesDecimals)
        {
            return ToSexagesimal(degrees, new[] { degreesDelimiter, minutesDelimiter }, minutesDecimals);
        }

        public string DegreesToDMS(double degrees, string degreesDelimiter, string minutesDelimiter, string secondsDelimiter, int secondsDecimals)
        {
            return ToSexagesimal(degrees, new[] { degreesDelimiter, minutesDelimiter, secondsDelimiter }, secondsDecimals);
        }

        public string HoursToHMS(double hours, string hoursDelimiter, string minutesDelimiter, string secondsDelimiter, int secondsDecimals)
        {
            return ToSexagesimal(hours, new[] { hoursDelimiter, minutesDelimiter, secondsDelimiter }, secondsDecimals);
        }

        public void WaitForMilliseconds(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        public void Dispose()
        {
            // Util holds no resources of its own.
        }

        /// <summary>An optional sign, then fields split by anything but digits and a decimal point,
        /// each a sixtieth of the one before.</summary>
        private static double FromSexagesimal(string text)
        {
            double value = 0, unit = 1;
            foreach (Match field in Regex.Matches(text, @"\d+(\.\d+)?"))
            {
                value += double.Parse(field.Value, CultureInfo.InvariantCulture) / unit;
                unit *= 60;
            }
            return text.TrimStart().StartsWith("-") ? -value : value;
        }

        /// <summary>One field for each delimiter, the first in whole units and each next in sixtieths;
        /// the last is rounded to the decimals given and what rounds up is carried over.</summary>
        private static string ToSexagesimal(double value, string[] delimiters, int decimals)
        {
            long scale = (long)Math.Pow(10, decimals);
            long perField = 60 * scale;
            long ticks = (long)Math.Round(Math.Abs(value) * Math.Pow(60, delimiters.Length - 1) * scale, MidpointRounding.AwayFromZero);

            string format = decimals > 0 ? "00." + new string('0', decimals) : "00";
            string text = ((ticks % perField) / (double)scale).ToString(format, CultureInfo.InvariantCulture) + delimiters[delimiters.Length - 1];
            ticks /= perField;
            for (int i = delimiters.Length - 2; i > 0; i--)
            {
                text = (ticks % 60).ToString("00", CultureInfo.InvariantCulture) + delimiters[i] + text;
                ticks /= 60;
            }
            text = ticks.ToString("00", CultureInfo.InvariantCulture) + delimiters[0] + text;
            return (value < 0 ? "-" : "") + text;
        }
    }
}
