using System;
using System.Net;
using System.Net.Sockets;
using com.fenvito.blackbox.Core;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay
{
    /// <summary>
    /// The current date as the NTP server named by Server tells it, else the device clock. The
    /// server is asked once (per server name); Date is then the device clock plus the offset found.
    /// </summary>
    public class NtpDate : MonoSingleton<NtpDate>
    {
        private const int NtpPort = 123;
        private static readonly DateTime NtpEpoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Host name of the NTP server, e.g. "pool.ntp.org", with ":port" when not 123. Empty (the
        /// default) asks no network.
        /// </summary>
        public string Server = "";
        public int TimeoutMilliseconds = 1000;

        private TimeSpan _offset;
        private string _offsetServer;

        public DateTime Date
        {
            get
            {
                if (_offsetServer != Server)
                {
                    _offset = QueryOffset(Server);
                    _offsetServer = Server;
                }

                return DateTime.Now + _offset;
            }
        }

        /// <summary>
        /// Sends one SNTP client request and reads the server's transmit time. A failure or a
        /// timeout logs a warning and leaves the device clock as it is.
        /// </summary>
        private TimeSpan QueryOffset(string server)
        {
            if (string.IsNullOrEmpty(server)) return TimeSpan.Zero;
            try
            {
                var request = new byte[48];
                request[0] = 0x1B; // no leap warning, version 3, client mode
                using (var client = new UdpClient())
                {
                    client.Client.SendTimeout = TimeoutMilliseconds;
                    client.Client.ReceiveTimeout = TimeoutMilliseconds;
                    var colon = server.LastIndexOf(':');
                    int port;
                    if (colon > 0 && int.TryParse(server.Substring(colon + 1), out port))
                        client.Connect(server.Substring(0, colon), port);
                    else
                        client.Connect(server, NtpPort);
                    client.Send(request, request.Length);
                    var remote = new IPEndPoint(IPAddress.Any, 0);
                    var response = client.Receive(ref remote);

                    // Bytes 40..47: transmit time, big-endian seconds and 2^-32 fractions since 1900.
                    ulong seconds = (ulong)response[40] << 24 | (ulong)response[41] << 16 | (ulong)response[42] << 8 | response[43];
                    ulong fraction = (ulong)response[44] << 24 | (ulong)response[45] << 16 | (ulong)response[46] << 8 | response[47];
                    var serverTime = NtpEpoch.AddMilliseconds(seconds * 1000 + (fraction * 1000 >> 32));
                    return serverTime - DateTime.UtcNow;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("NTP date from " + server + " failed, using the device clock: " + e.Message);
                return TimeSpan.Zero;
            }
        }
    }
}
