// Stands in for a Meade mount: MeadeMount.exe N PRODUCT [LETTER] serves the LX200 protocol on the
// loopback TCP port that the Serial replacement in stubs/ASCOM uses for COM N.
using System;
using System.Threading;

namespace MeadeMount
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: MeadeMount.exe N PRODUCT [LETTER]   (COM N; LETTER A alt-az, P polar, G German polar)");
                return 2;
            }
            int com = int.Parse(args[0]);
            new Mount(args[1], args.Length > 2 ? args[2][0] : 'A').Start(com);
            Console.WriteLine("Meade mount " + args[1] + " listening for COM" + com + " on 127.0.0.1:" + (Mount.TcpPortBase + com));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
