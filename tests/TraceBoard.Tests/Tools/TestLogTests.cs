using System;
using System.IO;
using TRACEBoard.Logger;
using Xunit;

namespace TraceBoard.Tests.Tools
{
    public class TestLogTests
    {
        [Fact]
        public void WritesItsFileOnlyWhenTheSettingIsOn()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WelneZo", "TestLog");
            TestLog.PartFileName = "tests-" + Guid.NewGuid().ToString("N");
            string file = Path.Combine(dir, TestLog.PartFileName + "-Text.txt");
            try
            {
                AppSettings.Set("testlog", "false");
                Assert.Equal(string.Empty, TestLog.WriteLogAndRow("off", "TestLogTests", "1"));
                Assert.False(File.Exists(file));

                AppSettings.Set("testlog", "true");
                Assert.Equal(bool.TrueString, TestLog.WriteLogAndRow("on", "TestLogTests", "2"));
                string text = File.ReadAllText(file);
                Assert.Contains("名称:TestLogTests,内容:on,行号:2", text);
                Assert.DoesNotContain("内容:off", text);
            }
            finally
            {
                AppSettings.Set("testlog", "false");
                File.Delete(file);
            }
        }
    }
}
