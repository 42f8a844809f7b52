/*
 * Reports connectivity from local adapter state alone, sending nothing over the network. It
 * returns true as soon as any non-loopback interface that is up has an IPv4 unicast address.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Registry_Management.Utils
{
    public class NetworkConnectivityChecker
    {
        public bool IsConnectedToInternet()
        {
            try
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (ni.OperationalStatus == OperationalStatus.Up && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    {
                        foreach (UnicastIPAddressInformation ip in ni.GetIPProperties().UnicastAddresses)
                        {
                            // Only IPv4 counts, so a machine with only IPv6 addresses reports
                            // false.
                            if (ip.Address.AddressFamily == AddressFamily.InterNetwork)  // Check for IPv4
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch
            {
                // Any failure while reading the adapters is treated as offline.
                return false;
            }
        }
    }
}
