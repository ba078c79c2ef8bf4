/*
 * Has the same shape as the LicenseValidatePack NetworkCard but is a separate type, so the two are
 * not interchangeable.
 */
using System.Net.NetworkInformation;

namespace FenmeNo.ClassCollect
{
    public class NetworkCard
    {
        public string IpAddress { get; set; }
        public PhysicalAddress MacAddress { get; set; }
        public NetworkCardMediaTypeTypes MediaType { get; set; }
    }
}
