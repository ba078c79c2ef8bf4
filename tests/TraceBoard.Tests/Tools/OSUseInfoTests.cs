using System.Collections.Generic;
using OSUseInfo;
using Xunit;

namespace TraceBoard.Tests.Tools
{
    public class OSUseInfoTests
    {
        [Fact]
        public void InventoryTravelsAsJson()
        {
            var info = new OSUseInfoData { machinename = "pc-01", osname = "Unix 6.1", ipary = new List<string> { "192.168.1.20" } };

            string json = OSUseInfoTools.GetJson(info);
            var back = ProtocolWrap.Json2Objec<OSUseInfoData>(json);

            Assert.Contains("\"machinename\":\"pc-01\"", json);
            Assert.Equal("Unix 6.1", back.osname);
            Assert.Equal(new[] { "192.168.1.20" }, back.ipary);
        }

        [Fact]
        public void EachCipherGivesHexThatDecryptsBack()
        {
            var crypto = new Crypto();
            string des = crypto.EncryptDES("课堂 record", "12345678");
            string rijndael = crypto.EncryptRijndael("课堂 record", "1234567890abcdef");

            Assert.Matches("^[0-9A-F]+$", des);
            Assert.NotEqual(des, rijndael);
            Assert.Equal("课堂 record", crypto.DecryptDES(des, "12345678"));
            Assert.Equal("课堂 record", crypto.DecryptRijndael(rijndael, "1234567890abcdef", false));
        }
    }
}
