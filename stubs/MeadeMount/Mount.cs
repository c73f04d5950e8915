// Stands in for a Meade mount: it keeps a mount's state (where it points, the target, the site,
// the guide rate, a slew under way) and answers the LX200 commands of the driver from that state.
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace MeadeMount
{
    public class Mount
    {
        /// <summary>COM n is TCP port TcpPortBase + n, as in the Serial replacement in stubs/ASCOM.</summary>
        public const int TcpPortBase = 21000;

        private const char Degree = (char)223;
        private const string Hms = "{1:00}:{2:00}:{3:00}#";
        private static readonly string Dms = "{0}{1:00}" + Degree + "{2:00}'{3:00}#";
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        private readonly string product;
        private readonly char alignment;
        private TcpListener listener;

        // Hours and degrees; the longitude in the mount's sign, west positive; the guide rate in
        // arc-seconds per second.
        private double rightAscension, declination, targetRightAscension, targetDeclination;
        private double latitude = 45, longitude = 75, guideRate = 7.5;
        private DateTime slewEnd;
        private bool slewing;

        /// <summary>The command read so far. It outlives a connection, as a mount's input does when
        /// the port is closed and opened again.</summary>
        private string pending = "";

        public Mount(string product, char alignment)
        {
            this.product = product;
            this.alignment = alignment;
            rightAscension = SiderealTime();
        }

        /// <summary>Listens for COM comPort and serves one connection after another in the background.</summary>
        public void Start(int comPort)
        {
            listener = new TcpListener(IPAddress.Loopback, TcpPortBase + comPort);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                using (client)
                {
                    try
                    {
                        NetworkStream stream = client.GetStream();
                        int b;
                        while ((b = stream.ReadByte()) >= 0)
                        {
                            byte[] reply = Latin1.GetBytes(Take((char)b));
                            stream.Write(reply, 0, reply.Length);
                        }
                    }
                    catch (System.IO.IOException)
                    {
                        // The driver dropped the line; wait for the next connection.
                    }
                }
            }
        }

        /// <summary>A command runs from ':' to '#'. The byte 6 outside a command asks for the
        /// alignment letter; a bare '#' and anything else outside a command get no answer.</summary>
        private string Take(char c)
        {
            if (pending == "")
            {
                if (c == (char)6)
                {
                    Console.WriteLine("<ACK>");
                    return alignment.ToString();
                }
                if (c == ':')
                    pending = ":";
                return "";
            }
            if (c != '#')
            {
                pending += c;
                return "";
            }
            string command = pending.Substring(1);
            pending = "";
            Console.WriteLine(":" + command + "#");
            return Execute(command);
        }

        private string Execute(string command)
        {
            if (slewing && DateTime.UtcNow >= slewEnd)
            {
                slewing = false;
                rightAscension = targetRightAscension;
                declination = targetDeclination;
            }
            string argument = command.Length > 2 ? command.Substring(2) : "";
            switch (command.Substring(0, Math.Min(2, command.Length)))
            {
                case "GV": return product + "#";
                case "GR": return Format(rightAscension, Hms, true);
                case "GD":
                case "Gm": return Format(declination, Dms, true);
                case "Gr": return Format(targetRightAscension, Hms, true);
                case "Gd": return Format(targetDeclination, Dms, true);
                case "Gt": return Format(latitude, "{0}{1:00}" + Degree + "{2:00}#", false);
                case "Gg": return Format(longitude, "{0}{1:000}" + Degree + "{2:00}#", false);
                case "GS": return Format(SiderealTime(), Hms, true);
                case "GA": return Format(Altitude(rightAscension, declination), Dms, true);
                case "GZ": return Format(Azimuth(), "{1:000}" + Degree + "{2:00}'{3:00}#", true);
                case "Sr": return Set(Parse(argument), ref targetRightAscension);
                case "Sd": return Set(Parse(argument), ref targetDeclination);
                case "St": return Set(Parse(argument), ref latitude);
                case "Sg": return Set(Parse(argument), ref longitude);
                case "Sa":
                case "Sz": return "1";
                case "D": return slewing ? "|#" : "#";
                case "Q": slewing = false; return "";
                case "MS":
                    if (Altitude(targetRightAscension, targetDeclination) < 0)
                        return "1Object Below Horizon#";
                    slewing = true;
                    slewEnd = DateTime.UtcNow.AddSeconds(1);
                    return "0";
                case "Rg":
                    guideRate = double.Parse(argument, CultureInfo.InvariantCulture);
                    return "";
                case "Mg":
                    Guide(command[2], guideRate * int.Parse(command.Substring(3), CultureInfo.InvariantCulture) / 1000.0 / 3600.0);
                    return "";
            }
            return "";
        }

        private static string Set(double? value, ref double field)
        {
            if (value == null)
                return "0";
            field = value.Value;
            return "1";
        }

        /// <summary>Moves by the given degrees: north and south in declination, east and west in
        /// right ascension.</summary>
        private void Guide(char direction, double degrees)
        {
            switch (direction)
            {
                case 'n': declination += degrees; break;
                case 's': declination -= degrees; break;
                case 'e': rightAscension += degrees / 15; break;
                case 'w': rightAscension -= degrees / 15; break;
            }
        }

        /// <summary>"HH:MM:SS", "+DD" + degree sign + "MM:SS", "+DDD" + degree sign + "MM" and the
        /// like; null when the text is not of that form.</summary>
        private static double? Parse(string text)
        {
            Match m = Regex.Match(text, @"^\s*([+-]?)(\d+)\D(\d+)(?:\D(\d+))?\s*$");
            if (!m.Success)
                return null;
            double value = int.Parse(m.Groups[2].Value) + int.Parse(m.Groups[3].Value) / 60.0
                + (m.Groups[4].Success ? int.Parse(m.Groups[4].Value) / 3600.0 : 0);
            return m.Groups[1].Value == "-" ? -value : value;
        }

        /// <summary>Format gets the sign, the whole units, the minutes and the seconds, rounded to
        /// the seconds or to the minutes.</summary>
        private static string Format(double value, string format, bool withSeconds)
        {
            long units = (long)Math.Round(Math.Abs(value) * (withSeconds ? 3600 : 60));
            long whole = withSeconds ? units / 3600 : units / 60;
            long minutes = withSeconds ? units / 60 % 60 : units % 60;
            return string.Format(CultureInfo.InvariantCulture, format, value < 0 ? '-' : '+', whole, minutes, units % 60);
        }

        /// <summary>Local sidereal time in hours, from the clock and the longitude.</summary>
        private double SiderealTime()
        {
            double days = (DateTime.UtcNow - new DateTime(2000, 1, 1, 12, 0, 0, DateTimeKind.Utc)).TotalDays;
            return Modulo(18.697374558 + 24.06570982441908 * days - longitude / 15, 24);
        }

        private double Altitude(double ra, double dec)
        {
            double ha = Radians((SiderealTime() - ra) * 15), d = Radians(dec), lat = Radians(latitude);
            return Degrees(Math.Asin(Math.Sin(d) * Math.Sin(lat) + Math.Cos(d) * Math.Cos(lat) * Math.Cos(ha)));
        }

        /// <summary>Degrees from north through east.</summary>
        private double Azimuth()
        {
            double ha = Radians((SiderealTime() - rightAscension) * 15), d = Radians(declination), lat = Radians(latitude);
            return Modulo(Degrees(Math.Atan2(-Math.Sin(ha) * Math.Cos(d), Math.Cos(lat) * Math.Sin(d) - Math.Sin(lat) * Math.Cos(d) * Math.Cos(ha))), 360);
        }

        private static double Radians(double degrees) { return degrees * Math.PI / 180; }

        private static double Degrees(double radians) { return radians * 180 / Math.PI; }

        private static double Modulo(double value, double range) { return ((value % range) + range) % range; }
    }
}
