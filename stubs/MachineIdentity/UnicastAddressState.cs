// Stand-in for the address state that Windows' IP helper keeps for each unicast address
// (UnicastIPAddressInformation.DuplicateAddressDetectionState throws NotImplementedException under
// Mono): an address is Preferred while the card holding it is up, Tentative while it is down.
using System.Linq;
using System.Net.NetworkInformation;

namespace MachineIdentity
{
    public static class UnicastAddressState
    {
        public static DuplicateAddressDetectionState GetDuplicateAddressDetectionState(this UnicastIPAddressInformation address)
        {
            bool up = NetworkInterface.GetAllNetworkInterfaces()
                .Where(card => card.OperationalStatus == OperationalStatus.Up || card.OperationalStatus == OperationalStatus.Unknown)
                .Any(card => card.GetIPProperties().UnicastAddresses.Any(held => held.Address.Equals(address.Address)));
            return up ? DuplicateAddressDetectionState.Preferred : DuplicateAddressDetectionState.Tentative;
        }
    }
}
