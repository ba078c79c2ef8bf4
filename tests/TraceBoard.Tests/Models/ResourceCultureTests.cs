using TraceBoard.Internationality;
using Xunit;

namespace TraceBoard.Tests.Models
{
    [Collection("ResourceCulture")]
    public class ResourceCultureTests
    {
        [Fact]
        public void LanguageSettingSwitchesTheTexts()
        {
            var strings = ResourceCulture.Instance;
            try
            {
                strings.SetResourceCulture(0);
                Assert.Equal("智动课堂", strings.GetString("tracetool_text_001"));
                Assert.Equal("{0}不能为空", strings.GetString("common_message_001"));

                strings.SetResourceCulture(1);
                Assert.Equal("Exit", strings.GetString("tracetool_text_004"));
                Assert.Equal("Student {0} is not online.", strings.GetString("controller_lession_message_007"));
            }
            finally
            {
                strings.SetResourceCulture(0);
            }
            Assert.Equal("退出", strings.GetString("tracetool_text_004"));
        }
    }
}
