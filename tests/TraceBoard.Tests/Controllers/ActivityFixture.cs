using System.IO;
using System.Xml.Linq;
using TraceBoard.Tests.ClassModel;
using TraceBoard.Tests.ExamStatis;

namespace TraceBoard.Tests.Controllers
{
    /// <summary>
    /// ClassModelFixture's lesson package with a self-probe ("probe-1", a page) and class activities
    /// ("activity-1", a document; "activity-2", a lesson of two pages) beside its courseware, and
    /// ExamPaper's two questions as its paper.
    /// </summary>
    public class ActivityFixture : ClassModelFixture
    {
        public ActivityFixture()
        {
            string config = Path.Combine(WorkingDir, "config.yjs");
            XElement doc = XElement.Load(config);
            doc.Element("packages").Add(Package("probe-1", "selfprobe", "Measure", "probe.html"), Package("activity-1", "activity", "Draw", "activity.docx"),
                Package("activity-2", "activity", "Pages", "pages.zip"));
            doc.Save(config);
            // An activity's lesson of two pages, beside its package file.
            File.WriteAllText(Path.Combine(WorkingDir, "activity", "activity-2", "activity-2-res", "pages.tbk"), "<?xml version=\"1.0\"?>\r\n<WelneZo AppVersion=\"1.0\" DocVersion=\"2\" DocTrace=\"\">"
                + SvgLib.SvgDocTests.Page("Red") + SvgLib.SvgDocTests.Page("Blue") + "\r\n</WelneZo>");
            File.WriteAllText(Path.Combine(WorkingDir, "examination", "exam-1", "exam-1-res", "paper.json"), ExamPaper.Json());
        }

        private XElement Package(string id, string type, string desc, string file)
        {
            string dir = Path.Combine(WorkingDir, type, id, id + "-res");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, file), desc);
            return new XElement("package", new XAttribute("id", id), new XAttribute("type", type), new XAttribute("desc", desc), new XAttribute("pagenum", ""),
                new XElement("resource", new XAttribute("id", id + "-res"), new XAttribute("name", file), new XAttribute("type", Path.GetExtension(file)), new XAttribute("desc", desc)));
        }
    }
}
