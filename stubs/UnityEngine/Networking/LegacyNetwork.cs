// Part of the stand-in for Unity's networking (with UNET, in this assembly): the pre-UNET legacy networking (namespace UnityEngine): only Network.player.ipAddress, this
// machine's address, and the NetworkPlayer / NetworkDisconnection types the scripts name.
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UnityEngine
{
    public enum NetworkDisconnection { Disconnected = 19, LostConnection = 20 }

    public struct NetworkPlayer
    {
        readonly string m_IpAddress;
        internal NetworkPlayer(string ipAddress) { m_IpAddress = ipAddress; }
        public string ipAddress { get { return m_IpAddress; } }
        public override string ToString() { return m_IpAddress; }
    }

    public class Network
    {
        /// <summary>This machine: its first IPv4 address on an interface that is up (not loopback), else 127.0.0.1.</summary>
        public static NetworkPlayer player { get { return new NetworkPlayer(LocalAddress()); } }

        static string LocalAddress()
        {
            try
            {
                IPAddress address = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses.Select(u => u.Address))
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
                if (address != null) return address.ToString();
            }
            catch (NetworkInformationException) { }
            return "127.0.0.1";
        }
    }
}
