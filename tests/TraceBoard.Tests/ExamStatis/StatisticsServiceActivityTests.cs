using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Tests.Core;
using Xunit;

namespace TraceBoard.Tests.ExamStatis
{
    /// <summary>
    /// TraceBoard.Models.StatisticsServiceProxy's client of the site, as ClassroomFacade creates it from the configuration: the class
    /// server's messages to the site served by WebDev.WebServer40 (the StatisticsLocalUrl setting
    /// points at it).
    /// </summary>
    [Collection(ClassServerCollection.Name)]
    public class StatisticsServiceActivityTests : IClassFixture<ExamSiteFixture>, IDisposable
    {
        private readonly ExamSiteFixture site;
        private readonly IStatisticsServiceActivity activity = ClassroomFacade.Instance.StatisticsService;
        private readonly ILessionActivity lession = ClassroomFacade.Instance.Lession;

        public StatisticsServiceActivityTests(ExamSiteFixture site)
        {
            this.site = site;
            AppSettings.Set("StatisticsLocalUrl", "http://127.0.0.1:" + site.Port);
            // The current lesson, which the client reads from the class server's lesson activity
            // (TraceBoard.Models.ClassModel's, whose lesson the class model tests begin: these tests share their collection).
            typeof(ClassroomFacade).GetProperty("Lession").SetValue(ClassroomFacade.Instance, new CurrentLesson().GetTransparentProxy());
        }

        public void Dispose()
        {
            typeof(ClassroomFacade).GetProperty("Lession").SetValue(ClassroomFacade.Instance, lession);
            // Back to no site: a later lesson's begin-class must not clear a site that is gone.
            AppSettings.Set("StatisticsLocalUrl", null);
        }

        private class CurrentLesson : RealProxy
        {
            public CurrentLesson() : base(typeof(ILessionActivity)) { }

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                return new ReturnMessage(call.MethodName == "GetCurrentLessonStatusValue" ? "L1" : null, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void SendStatus_ThePaperWithItsStudentsAndASheetHandedInAfterNoon()
        {
            site.Get("/clear");
            // The students as TraceBoard.Controllers's ExamintionController lists them.
            var students = new[] { new { studentid = "s1", studentname = "张三", gender = 1, photourl = "" } };

            Assert.True(activity.SendStatus("P1", StatusType.Send, new DateTime(2026, 12, 18, 12, 58, 0), new { paper = ExamPaper.Paper(), students }));
            Assert.True(activity.SendStatus("P1", StatusType.Handin, new DateTime(2026, 12, 18, 13, 3, 0), ExamPaper.Sheet("s1", "张三", "B", "A;C")));

            string status = site.Get("/StatisPage/GetStatusData.ashx?paperid=P1&lessionid=L1");
            Assert.Contains("<font color=\"#0000FF\">张三</font> 已交卷，用时 00:05:00<br/>", status);
            Assert.EndsWith("完成率：<font color=\"#FF0000\">100%</font>", status);
            Assert.Contains("<u>学生答案：</u><span>B</span>", site.Get(new Uri(activity.GetPaperReviewUrl("L1", "s1", "P1")).PathAndQuery));
        }

        [Fact]
        public void GetUrl_GivesTheWindowsPageOfTheType()
        {
            Assert.Equal("http://127.0.0.1:" + site.Port + "/StatisPage/PaperAccuracyChart.aspx?width=1024&height=768", activity.GetUrl("P1", StatisticsServicePageType.PaperAccuracyChart, ""));
            Assert.Equal("", activity.GetUrl("P1", StatisticsServicePageType.StudentHistoryDetail, ""));
        }

        [Fact]
        public void VersionAndClear()
        {
            Assert.Equal("{\"ver\":\"1.0\"}", activity.GetVersion());
            Assert.True(activity.SendStatus("P2", StatusType.Send, DateTime.Now, new { paper = ExamPaper.Paper(), students = new object[0] }));

            activity.Clear();

            Assert.Equal("[];[]", site.Get("/StatisPage/PaperAccuracyChart.aspx?oper=loaddata"));
        }
    }
}
