using System.Net.NetworkInformation;

namespace TraceBoard.Models.License
{
    /// <summary>
    /// 网卡
    /// </summary>
    public class NetworkCard
    {
        /// <summary>
        /// IP地址
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// Mac地址
        /// </summary>
        public PhysicalAddress MacAddress { get; set; }

        /// <summary>
        /// 网卡类型
        /// </summary>
        public NetworkCardMediaTypeTypes MediaType { get; set; }
    }
}
