/*
 * Reports whether a usable physical network connection exists. It first asks the OS whether any
 * network is available. It then checks that at least one interface survives four rules: up and not
 * loopback or tunnel, at least 10 Mbit/s, no virtual name, and not the Microsoft loopback adapter.
 */
using telverio.helper.Extensions;
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace telverio.helper.UI.Persitent
{
    public static class NetworkUtils
    {
        private static readonly string[] VirtualInterfaces = { "virtual", "vmware", "tap-win32" };

        public static bool IsNetworkAvailable()
        {
            var networkAvailable = NetworkInterface.GetIsNetworkAvailable();
            if (!networkAvailable)
            {
                return false;
            }
            // The four predicates are applied in turn, and the result is true when any interface
            // is left.
            var activeNetCards = NetworkInterface.GetAllNetworkInterfaces()
                .Reject(IsNotValidOrDown)
                .Reject(IsNotFastEnough)
                .Reject(IsVirtual)
                .Reject(IsLoopbackAdapter);

            return activeNetCards.Any();
        }

        /// <summary>
        /// Speed is in bits per second, so the cut-off is 10 Mbit/s.
        /// </summary>
        private static bool IsNotFastEnough(NetworkInterface ni) => ni.Speed < 10000000L;

        private static bool IsLoopbackAdapter(NetworkInterface ni)
            => ni.Description.Equals("Microsoft Loopback Adapter", StringComparison.OrdinalIgnoreCase);

        private static bool IsNotValidOrDown(NetworkInterface ni) =>
            ni.OperationalStatus != OperationalStatus.Up ||
            ni.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
            ni.NetworkInterfaceType == NetworkInterfaceType.Tunnel;

        /// <summary>
        /// Case-insensitive substring match on either the description or the name. "VMware Network
        /// Adapter" matches "vmware".
        /// </summary>
        private static bool IsVirtual(NetworkInterface ni) => VirtualInterfaces.Any(name =>
            ni.Description.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0 ||
            ni.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
    }
}
