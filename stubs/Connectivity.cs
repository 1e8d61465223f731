// Stands in for Plugin.Connectivity: the machine's own network state.
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        // A test may put its own state in.
        public static Abstractions.IConnectivity Current { get; set; } = new MachineConnectivity();

        sealed class MachineConnectivity : Abstractions.IConnectivity
        {
            public bool IsConnected
            {
                get
                {
                    try
                    {
                        return NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
                            && n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel);
                    }
                    catch (NetworkInformationException)
                    {
                        return false;
                    }
                }
            }
        }
    }
}
