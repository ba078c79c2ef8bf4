using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FenmeNo.GetMacAddressTool;
using TraceBoard.Models.License;
using Xunit;

namespace TraceBoard.Tests.Tools
{
    public class GetMacAddressToolTests
    {
        [Fact]
        public void RequestCodeIsTheCpuIdAndTheOnlyWiredCard()
        {
            var wired = Util.GetAllNetworkCards().Where(card => card.MediaType == NetworkCardMediaTypeTypes.PCI).ToList();
            // With no wired card or with several the tool refuses in a message box instead.
            Assert.Single(wired);

            using (var form = new MainForm())
            {
                form.Show();
                ((Button)form.Controls.Find("bn_GetMac", true).Single()).PerformClick();

                string requestCode = form.Controls.Find("tb_MacInfo", true).Single().Text;
                Assert.Equal(HardWareInfo.Instance.CpuID + "TRACECLASSLICENSE" + wired[0].MacAddress, FenmeNo.GetMacAddressTool.Encoder.DESDecrypt(requestCode));
            }
        }

        [Fact]
        public void OnlyCardsOnAPciOrUsbDeviceCountAsWired()
        {
            foreach (System.Net.NetworkInformation.NetworkInterface card in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                NetworkCard found = Util.GetAllNetworkCards().SingleOrDefault(listed => listed.MacAddress.Equals(card.GetPhysicalAddress()));
                string sysfs = Path.Combine("/sys/class/net", card.Id);
                if (card.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
                {
                    Assert.Null(found);
                }
                else if (!Directory.Exists(Path.Combine(sysfs, "device")))
                {
                    // a bridge, tunnel, veth or the like: a virtual card, never the licensed one
                    Assert.Equal(NetworkCardMediaTypeTypes.Virtual, found.MediaType);
                }
                else if (!Directory.Exists(Path.Combine(sysfs, "wireless")) && File.ReadAllText(Path.Combine(sysfs, "type")).Trim() == "1")
                {
                    Assert.Equal(NetworkCardMediaTypeTypes.PCI, found.MediaType);
                }
            }
            NetworkCard licensed = Util.GetAuthNetworkCard();
            Assert.True(licensed == null || licensed.MediaType != NetworkCardMediaTypeTypes.Virtual);
        }
    }
}
