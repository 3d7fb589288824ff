using GalsaZa.WebDav.VSCode.SampleGenerator;
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace GalsaZa.WebDav.VSCode.SampleBuild.Helpers
{
    /// <summary>
    /// Helper class checks network connections and look for busy ports. 
    /// </summary>
    public class TCPPortHelper
    {
        /// <summary>
        /// Random number generator used to pick candidate ports.
        /// </summary>
        private static System.Random randomPort = new System.Random();

        /// <summary>
        /// Check for free TCP port 
        /// </summary>
        /// <param name="defaultPort">Default port</param>
        /// <returns>Free port</returns>
        public static int GetFreeTcpPort(ProcessingParams param, int defaultPort)
        {
            // The listener list is taken once and reused for every candidate, so a port opened
            // after this call is not seen.
            IPEndPoint[] tcpListenersArray = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
            // Only CalDav or CardDav samples try the given default port first. Every other sample
            // always gets a randomly picked port.
            if (param.CalDav || param.CardDav)
            {
                if (!IsPortBusy(defaultPort, tcpListenersArray))
                {
                    return defaultPort;
                }
            }

            int newPort;
            do
            {
                if (defaultPort == 443)
                {
                    // HTTPS candidates fall between 44310 and 44398, because Next's upper bound is
                    // exclusive. If all of them are in use, this loop never ends.
                    newPort = 44300 + randomPort.Next(10, 99);
                }
                else
                {
                    // HTTP candidates fall between 8080 and 65534.
                    newPort = randomPort.Next(8080, 65535);
                }
            }
            while (TCPPortHelper.IsPortBusy(newPort, tcpListenersArray));

            return newPort;
        }

        /// <summary>
        /// Check that the TCP port isn't busy 
        /// </summary>
        /// <param name="port">TCP port</param>
        /// <param name="tcpListenersArray">Array of IPEndPoint objects</param>
        /// <returns></returns>
        public static bool IsPortBusy(int port, IPEndPoint[] tcpListenersArray)
        {
            // A null list means the active listeners are read fresh. Only the port number is
            // compared, so a listener on any address counts as busy.
            if (tcpListenersArray == null)
                tcpListenersArray = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();

            return tcpListenersArray.Any(tcp => tcp.Port == port);
        }
    }
}
