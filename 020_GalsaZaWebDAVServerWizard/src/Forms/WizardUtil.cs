/*
 * Picks a TCP port for the generated server by checking the machine's active TCP listeners.
 * GetFreeTcpPort takes one snapshot of the listeners and passes it to IsPortBusy, so every
 * candidate port is checked against the same list.
 */
using System.Linq;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    using System;
    using System.Net.NetworkInformation;
    using GalsaZa.WebDav.Server.SampleGenerator;

    public class WizardUtil
    {
        public static int GetFreeTcpPort(ProcessingParams param)
        {
            var tcpListenersArray = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();

            // CalDAV or CardDAV projects get port 80 when no listener holds it; otherwise a random
            // port is tried.
            if ((param.CalDav || param.CardDav) && !IsPortBusy(80, tcpListenersArray))
                return 80;

            Random rnd = new Random();

            int port;

            do
            { 
                // The upper bound of Next is exclusive, so candidates run from 8080 to 65534, and
                // the loop repeats until one is absent from the snapshot.
                port = rnd.Next(8080, System.UInt16.MaxValue);

            } while (IsPortBusy(port, tcpListenersArray));

            return port;
        }

        public static bool IsPortBusy(int port, System.Net.IPEndPoint[] tcpListenersArray)
        {
            // A null array makes the method take its own listener snapshot.
            if (tcpListenersArray == null)
                tcpListenersArray = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();

            var isPortBusy = tcpListenersArray.Any(tcp => tcp.Port == port);

            return isPortBusy;
        }
    }
}
