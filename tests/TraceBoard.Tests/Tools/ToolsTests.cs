using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Tools;
using Xunit;

namespace TraceBoard.Tests.Tools
{
    public class ToolsTests
    {
        [Fact]
        public void MachineCodeIsTheSameOnASecondRunAndTheInventoryIsThisMachines()
        {
            AppDomain secondRun = AppDomain.CreateDomain("second run", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                secondRun.DoCallBack(() => AppDomain.CurrentDomain.SetData("code", MachineCodeManage.MachineCode));
                Assert.Equal(MachineCodeManage.MachineCode, secondRun.GetData("code"));
            }
            finally
            {
                AppDomain.Unload(secondRun);
            }
            string mac = string.Join(":", NetworkInterface.GetAllNetworkInterfaces().First(card => card.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                .GetPhysicalAddress().GetAddressBytes().Select(part => part.ToString("X2")));

            Assert.Matches("^[0-9a-f]{32}$", MachineCodeManage.MachineCode);
            Assert.StartsWith("[" + ToolsCode.Get_CPU_ID() + "]", MachineCodeManage.InfoCode);
            Assert.Matches("^[0-9A-F]{16}$", ToolsCode.Get_CPU_ID());
            Assert.Matches(@"^[\d,]+ MB$", ToolsCode.GetTotalPhysicalMemory());
            Assert.EndsWith("-based PC", ToolsCode.GetSystemType());
            Assert.Contains("MACAddress=" + mac + "\r\n", ToolsCode.Get_NetworkCard_Id_List());
        }

        [Fact]
        public void RsaKeysEncryptAndSignRoundTrip()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                var rsa = new ToolsRSAManage();
                rsa.RSAKey(Path.Combine(folder, "private.xml"), Path.Combine(folder, "public.xml"));
                string privateKey = rsa.ReadKey(Path.Combine(folder, "private.xml"));
                string publicKey = rsa.ReadKey(Path.Combine(folder, "public.xml"));
                string text = string.Concat(Enumerable.Repeat("课堂 record ", 20));

                string secret = rsa.RSAEncrypt(publicKey, text);
                string signature = rsa.SignatureFormatter(privateKey, rsa.ToMD5(text));

                Assert.Equal(text, rsa.RSADecrypt(privateKey, secret));
                Assert.True(rsa.SignatureDeformatter(publicKey, signature, rsa.ToMD5(text)));
                Assert.False(rsa.SignatureDeformatter(publicKey, signature, rsa.ToMD5("other")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
