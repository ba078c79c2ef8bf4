using System.Collections.Generic;
using WelneZo.Datas;
using Xunit;

namespace TraceBoard.Tests.Tools
{
    public class Tb7ExamHelperTests
    {
        // A paper with one single-choice question (group type 10), as the cloud sends it.
        internal const string Paper = @"{""paname"":""单元测验"",""palevel"":[{""pacont"":[{""pamaincont"":""一、选择题"",""paqacont"":[
            {""paqamainnum"":1,""paqamaintype"":10,""paqamaincont"":[{""paqanum"":1,""paqacloudnum"":""Q1"",""paqaitem"":{
                ""qamain"":[{""qaflag"":1,""qamaincont"":""1+1=?""}],
                ""qaitemlist"":[{""qachoose"":""A"",""qaitem"":[{""qaflag"":1,""qaitemcont"":""1""}]},{""qachoose"":""B"",""qaitem"":[{""qaflag"":1,""qaitemcont"":""2""}]}],
                ""qans"":[{""qaflag"":1,""qaitemcont"":""B""}]}}]}]}]}]}";

        [Fact]
        public void RendersThePaperWithTheStudentsAnswerInTheTemplate()
        {
            string html = Tb7ExamHelper.ExamToHtml(Paper, new Dictionary<string, string> { { "Q1", "B" } });

            Assert.Contains("<h5>单元测验</h5>", html);
            Assert.Contains("<h5>一、选择题</h5>", html);
            Assert.Contains("1+1=?", html);
            Assert.Contains("<input type=\"radio\" value=\"B\" checked=\"checked\" />", html);
            Assert.Contains("<u>学生答案：</u><span>B</span>", html);
            Assert.DoesNotContain("<!--QuesViewContent-->", html);
        }

        [Fact]
        public void ItemHtmlRendersTheRequestedSubQuestionOfAComprehensiveGroup()
        {
            // One comprehensive group (type 100) holding two single-choice sub-questions.
            const string paper = @"{""paname"":""综合测验"",""palevel"":[{""pacont"":[{""pamaincont"":""一、综合题"",""paqacont"":[
                {""paqamainnum"":1,""paqamaintype"":100,""paqamaintitle"":""阅读材料"",""paqamaincont"":[
                    {""paqanum"":1,""paqacloudnum"":""C1"",""paqaitem"":{""qatype"":10,""qamain"":[{""qaflag"":1,""qamaincont"":""first sub-question""}]}},
                    {""paqanum"":2,""paqacloudnum"":""C2"",""paqaitem"":{""qatype"":10,""qamain"":[{""qaflag"":1,""qamaincont"":""second sub-question""}]}}]}]}]}]}";

            string html = Tb7ExamHelper.GetItemHtml(paper, "C2");

            Assert.Contains("<div>阅读材料</div>", html);
            Assert.Contains("second sub-question", html);
            Assert.DoesNotContain("first sub-question", html);
        }
    }
}
