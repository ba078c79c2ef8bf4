using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TraceBoard.Tests.ExamStatis
{
    /// <summary>
    /// The site's handlers and pages through WebDev.WebServer40: a paper sent to three students,
    /// answered question by question and handed in, then read back by each statistics page.
    /// </summary>
    public class ExamStatisSiteTests : IClassFixture<ExamSiteFixture>
    {
        private readonly ExamSiteFixture site;

        public ExamStatisSiteTests(ExamSiteFixture site)
        {
            this.site = site;
        }

        // 张三 answers 1.1 at 5 s and 2.1 at 12 s and hands in (both right); 李四 answers 1.1 with C,
        // goes back and changes it to A (wrong), never hands in; 王五's sheet is collected with 1.1
        // right and 2.1 wrong.
        private void SendPaperAndAnswers()
        {
            site.Get("/clear");
            Status(1, "2026-12-18 13:00:00", new { paper = ExamPaper.Paper(), students = new[] { Student("s1", "张三"), Student("s2", "李四"), Student("s3", "王五") } });
            Status(2, "5000", Answer("s1", "张三", 1, "q1", "B"));
            Status(2, "3000", Answer("s2", "李四", 1, "q1", "C"));
            Status(3, "4000", Answer("s2", "李四", 1, "q1", "A"));
            Status(6, "12000", Answer("s1", "张三", 2, "q2", "A;C;"));
            Status(4, "2026-12-18 13:05:00", ExamPaper.Sheet("s1", "张三", "B", "A;C;"));
            Status(5, "2026-12-18 13:06:00", ExamPaper.Sheet("s3", "王五", "B", "A"));
        }

        private void Status(int status, string time, object data)
        {
            Assert.Equal("{\"status\":1}", site.Post("/status?lessonid=L1&paperid=P1", JsonConvert.SerializeObject(new { status, time, data })));
        }

        private static object Student(string id, string name)
        {
            return new { studentid = id, studentname = name, gender = 1, photourl = "" };
        }

        private static object Answer(string studentId, string name, int group, string cloudNumber, string option)
        {
            return new { studentid = studentId, studentname = name, gender = 1, paperid = "P1", papermainnum = group, paperquestionnum = 1, paperquestionid = cloudNumber, paperoption = option };
        }

        // The page's ';'-separated script literals, each read as JSON.
        private static JToken[] Parts(string text)
        {
            return text.Split(';').Select(part => JToken.Parse(part.Replace('\'', '"'))).ToArray();
        }

        [Fact]
        public void Ver_AnswersTheVersionSetting()
        {
            Assert.Equal("{\"ver\":\"1.0\"}", site.Get("/ver"));
        }

        [Fact]
        public void Status_AnswersTwoForABodyThatIsNoStatus()
        {
            Assert.Equal("{\"status\":2}", site.Post("/status?lessonid=L1&paperid=P1", "no json"));
        }

        [Theory]
        [InlineData(1, "windows", "/StatisPage/SPChart.aspx")]
        [InlineData(2, "windows", "/StatisPage/PaperAccuracyChart.aspx?width=800&height=600")]
        [InlineData(2, "android", "/StatisPage/PaperAccuracyChartToPad.aspx?width=800&height=600")]
        [InlineData(4, "windows", "/StatisPage/ProcessChart.aspx")]
        [InlineData(4, "android", "/StatisPage/ProcessChartToPad.aspx")]
        [InlineData(5, "windows", "/StatisPage/ScoreChart.aspx")]
        [InlineData(5, "android", "/StatisPage/ScoreChartToPad.aspx")]
        [InlineData(6, "windows", "/StatisPage/StatusChart.aspx")]
        public void Geturl_GivesThePageOfTheTypeForThePlatform(int pageType, string platform, string page)
        {
            string body = JsonConvert.SerializeObject(new { platform, width = 800, height = 600, pagetype = pageType });

            Assert.Equal("http://127.0.0.1:" + site.Port + page, site.Post("/geturl?lessonid=L1&paperid=P1", body));
        }

        [Fact]
        public void Geturl_AnswersNothingForAnEmptyBody()
        {
            Assert.Equal("", site.Post("/geturl?lessonid=L1&paperid=P1", ""));
        }

        [Fact]
        public void PaperAccuracy_CountsRightAnswersOfAllStudents()
        {
            SendPaperAndAnswers();

            // 1.1: two of three chose B; 2.1: one of three chose A and C, in any order.
            Assert.Equal("[1.1,2.1];['67@green','33@green']", site.Get("/StatisPage/PaperAccuracyChart.aspx?oper=loaddata"));
            Assert.Equal("[1.1,2.1];[67,33]", site.Get("/StatisPage/PaperAccuracyChartToPad.aspx?oper=loaddata"));
        }

        [Fact]
        public void QuestionAccuracy_CountsEachOptionListsItsStudentsAndShowsTheKey()
        {
            SendPaperAndAnswers();
            const string page = "/StatisPage/QuestionAccuracyChart.aspx";
            site.Get(page + "?oper=loaddata&id=2.1");

            Assert.Equal("['A','B','C','未作答'];['1-firebrick','2-firebrick','0-firebrick','0-firebrick'];1.1", site.Get(page + "?oper=loaddata&id=1.1"));
            Assert.Equal("['正确','错误','未作答'];['1-red','1-red','1-red'];2.1", site.Get("/StatisPage/QuestionAccuracyChartToPad.aspx?oper=loaddata&id=2.1"));
            var chose = JArray.Parse(site.Get(page + "?oper=getstulist&id=1.1&choose=B"));
            Assert.Equal(new[] { "张三", "王五" }, chose.Select(student => (string)student["stuname"]).OrderBy(name => name));
            // 张三 answered 2.1 seven seconds after 1.1.
            var right = JArray.Parse(site.Get(page + "?oper=getstulist&id=2.1&choose=" + System.Uri.EscapeDataString("正确")));
            Assert.Equal("张三", (string)right.Single()["stuname"]);
            Assert.Equal("7", (string)right.Single()["time"]);

            // The question's text (WelneZo.QuestionConvertLib renders it), and the key after "show answer".
            string html = site.Get(page + "?id=1.1");
            Assert.Contains("1+1=?", html);
            string viewState = Regex.Match(html, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            string validation = Regex.Match(html, "id=\"__EVENTVALIDATION\" value=\"([^\"]*)\"").Groups[1].Value;
            var browser = new System.Net.CookieContainer();
            Request(browser, page + "?oper=loaddata&id=1.1", null);
            string answered = Request(browser, page + "?id=1.1", "__VIEWSTATE=" + System.Uri.EscapeDataString(viewState) + "&__EVENTVALIDATION=" + System.Uri.EscapeDataString(validation) + "&btnShowAnswer=x");
            Assert.Contains("<span id=\"lblAnswer\">B</span>", answered);
            Assert.Equal("['A','B','C','未作答'];['1-firebrick','2-green','0-firebrick','0-firebrick'];1.1", Request(browser, page + "?oper=loaddata&id=1.1", null));
            // Another browser on the same question sees no key.
            Assert.Equal("['A','B','C','未作答'];['1-firebrick','2-firebrick','0-firebrick','0-firebrick'];1.1", site.Get(page + "?oper=loaddata&id=1.1"));
        }
        [Fact]
        public void QuestionAccuracyToPad_ShowsTheKeyOnlyToThePadThatAskedForIt()
        {
            SendPaperAndAnswers();
            const string page = "/StatisPage/QuestionAccuracyChartToPad.aspx";
            var pad = new System.Net.CookieContainer();
            var otherPad = new System.Net.CookieContainer();
            string html = Request(pad, page + "?id=1.1", null);
            Request(pad, page + "?oper=loaddata&id=1.1", null);
            Request(otherPad, page + "?oper=loaddata&id=1.1", null);

            string viewState = Regex.Match(html, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            string validation = Regex.Match(html, "id=\"__EVENTVALIDATION\" value=\"([^\"]*)\"").Groups[1].Value;
            string answered = Request(pad, page + "?id=1.1", "__VIEWSTATE=" + System.Uri.EscapeDataString(viewState) + "&__EVENTVALIDATION=" + System.Uri.EscapeDataString(validation) + "&btnShowAnswer=x");
            Assert.Contains("<span id=\"lblAnswer\">B</span>", answered);
            Assert.Equal("['A','B','C','未作答'];['1-red','2-green','0-red','0-red'];1.1", Request(pad, page + "?oper=loaddata&id=1.1", null));
            Assert.Equal("['A','B','C','未作答'];['1-red','2-red','0-red','0-red'];1.1", Request(otherPad, page + "?oper=loaddata&id=1.1", null));
        }

        // A request of one browser, which keeps its session cookie; form is posted when not null.
        private string Request(System.Net.CookieContainer cookies, string pathAndQuery, string form)
        {
            var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://127.0.0.1:" + site.Port + pathAndQuery);
            request.CookieContainer = cookies;
            if (form != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (var writer = new System.IO.StreamWriter(request.GetRequestStream()))
                    writer.Write(form);
            }
            using (var response = request.GetResponse())
            using (var reader = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
                return reader.ReadToEnd();
        }

            [Fact]
        public void ProcessChart_GivesEachStudentsAnswerTimeRightOrWrong()
        {
            SendPaperAndAnswers();

            JToken[] parts = Parts(site.Get("/StatisPage/ProcessChart.aspx?oper=loaddata"));
            Assert.Equal(new[] { "q1", "q2" }, parts[0].Values<string>());
            var students = parts[1].Values<string>().ToList();
            int zhang = students.IndexOf("张三"), li = students.IndexOf("李四");
            Assert.Equal("5-green", (string)parts[2][0][zhang]);
            Assert.Equal("7-green", (string)parts[2][1][zhang]);
            // 李四 changed his answer a second after the first one.
            Assert.Equal("1-firebrick", (string)parts[2][0][li]);
            Assert.Equal(new JToken[] { false, 0, 100 }, parts.Skip(3));
            Assert.Equal("1-red", (string)Parts(site.Get("/StatisPage/ProcessChartToPad.aspx?oper=loaddata"))[2][0][li]);
        }

        [Fact]
        public void ScoreChart_PutsStudentsInScoreBandsAndListsABand()
        {
            SendPaperAndAnswers();

            // 张三 10 of 10; 王五 5 (his 2.1 is wrong); 李四 handed nothing in and scores 0.
            Assert.Equal("[{\"name\":\"不及格(66.67%)\",\"count\":2,\"color\":\"firebrick\"},{\"name\":\"优秀(33.33%)\",\"count\":1,\"color\":\"green\"}]",
                site.Get("/StatisPage/ScoreChart.aspx?oper=loaddata"));
            var band = JArray.Parse(site.Get("/StatisPage/ScoreChart.aspx?oper=getstulist&choose=" + System.Uri.EscapeDataString("不及格(66.67%)")));
            Assert.Equal(new[] { "李四", "王五" }, band.Select(student => (string)student["studentname"]).OrderBy(name => name));
            Assert.Equal(new[] { 1, 0, 0, 2 }, JArray.Parse(site.Get("/StatisPage/ScoreChartToPad.aspx?oper=loaddata")).Select(level => (int)level["count"]));
            var best = JArray.Parse(site.Get("/StatisPage/ScoreChartToPad.aspx?oper=getstulist&choose=" + System.Uri.EscapeDataString("优秀")));
            Assert.Equal(100, (int)best.Single()["right"]);
        }

        [Fact]
        public void StatusChart_GivesAccuracyOfTheAnswersAndWhoHandedIn()
        {
            SendPaperAndAnswers();

            // Accuracy here is over the answers given: 1.1 two of three, 2.1 one of two.
            Assert.Equal("[1.1,2.1];[67,50];[''];[2];3;P1;L1", site.Get("/StatisPage/StatusChart.aspx?oper=statuschartdata"));
            string status = site.Get("/StatisPage/GetStatusData.ashx?paperid=P1&lessionid=L1");
            Assert.StartsWith("[67,50];[2];", status);
            Assert.Contains("<font color=\"#0000FF\">张三</font> 已交卷，用时 00:05:00<br/>", status);
            Assert.Contains("<font color=\"#0000FF\">王五</font> 已交卷，用时 00:06:00<br/>", status);
            Assert.EndsWith("完成率：<font color=\"#FF0000\">67%</font>", status);
        }

        [Fact]
        public void StatusChart_CountsTheStudentsOfTheCurrentPaperOnly()
        {
            SendPaperAndAnswers();
            // A second paper of the lesson, sent to the same three students, is now the current one.
            Assert.Equal("{\"status\":1}", site.Post("/status?lessonid=L1&paperid=P2", JsonConvert.SerializeObject(new { status = 1, time = "2026-12-18 13:10:00",
                data = new { paper = ExamPaper.Paper(), students = new[] { Student("s1", "张三"), Student("s2", "李四"), Student("s3", "王五") } } })));

            Assert.Equal("[1.1,2.1];[0,0];[''];[0];3;P2;L1", site.Get("/StatisPage/StatusChart.aspx?oper=statuschartdata"));
        }

        [Fact]
        public void SPChart_ColoursEachStudentsAnswers()
        {
            SendPaperAndAnswers();

            string html = site.Get("/StatisPage/SPChart.aspx");
            string[] rows = Regex.Split(html, "<tr>").Skip(3).ToArray();
            // Best first; 张三 chose B (right) and A;C (right), 李四 chose A (wrong).
            Assert.Contains("value=\"张三\"", rows[0]);
            Assert.Contains("<td>100</td>", rows[0]);
            Assert.Equal(2, Regex.Matches(rows[0], "background-color:#00FF00").Count);
            Assert.Contains("value=\"王五\"", rows[1]);
            Assert.Contains("<td>50</td>", rows[1]);
            Assert.Contains("value=\"李四\"", rows[2]);
            Assert.Single(Regex.Matches(rows[2], "background-color:Red"));
        }

        [Fact]
        public void Result_RendersAStudentsAnsweredPaperOrOneQuestion()
        {
            SendPaperAndAnswers();

            string paper = site.Get(new System.Uri(site.Get("/result?lessonid=L1&paperid=P1&studentid=s1")).PathAndQuery);
            Assert.Contains("<h5>随堂测验</h5>", paper);
            Assert.Contains("<u>学生答案：</u><span>B</span>", paper);
            Assert.Contains("<u>学生答案：</u><span>A;C</span>", paper);
            string question = site.Get(new System.Uri(site.Get("/result?lessonid=L1&paperid=P1&studentid=s3&questionid=q2")).PathAndQuery);
            Assert.Contains("<u>学生答案：</u><span>A</span>", question);
            Assert.DoesNotContain("1+1=?", question);
            // No sheet of that student: an empty page.
            Assert.Equal("", site.Get(new System.Uri(site.Get("/result?lessonid=L1&paperid=P1&studentid=s2")).PathAndQuery));
        }

        [Fact]
        public void Clear_RemovesPapersAnswersAndTheirFiles()
        {
            SendPaperAndAnswers();

            site.Get("/clear");

            Assert.Equal("[];[]", site.Get("/StatisPage/PaperAccuracyChart.aspx?oper=loaddata"));
            Assert.Equal("[];[0];<br/>完成率：<font color=\"#FF0000\">0%</font>", site.Get("/StatisPage/GetStatusData.ashx?paperid=P1&lessionid=L1"));
            Assert.False(System.IO.Directory.Exists(System.IO.Path.Combine(site.SiteDir, "Exam")));
            Assert.False(System.IO.Directory.Exists(System.IO.Path.Combine(site.SiteDir, "Answer")));
        }
    }
}
