using System.IO;
using WelneZo.LogNumAttribute;
using Xunit;

namespace TraceBoard.Tests.Tools
{
    public class LogCollMessageTests
    {
        [Fact]
        public void EachCategoryHasItsFileInTheSharedFolder()
        {
            string sys = LogCollMessage.GetPathName(LogCollType.sys);
            string lesson = LogCollMessage.GetPathName(LogCollType.lesson);
            string named = LogCollMessage.GetPathName(LogCollType.tbp, "own.json");

            Assert.EndsWith(LogCollMessage.fileNameGuid + "_sys.json", sys);
            Assert.EndsWith(LogCollMessage.fileNameGuid + "_lesson.json", lesson);
            Assert.EndsWith("own.json", named);
            File.WriteAllText(lesson, "{\"n\":1}");
            try
            {
                Assert.Equal("{\"n\":1}", LogCollMessage.GetFileContent(lesson));
                Assert.Equal(string.Empty, LogCollMessage.GetFileContent(sys));
            }
            finally
            {
                File.Delete(lesson);
            }
        }
    }
}
