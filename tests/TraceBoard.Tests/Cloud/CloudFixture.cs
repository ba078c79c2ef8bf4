using System;
using System.IO;
using System.Reflection;
using Ionic.Zip;
using Newtonsoft.Json.Linq;
using Stubs.Cloud;
using TraceBoard.Models.Activities;
using TraceBoard.Models.CloudProxy;
using Xunit;

namespace TraceBoard.Tests.Cloud
{
    /// <summary>
    /// The cloud stand-in on free ports of 127.0.0.1, with a class, a lesson's homework and a zip
    /// resource in its data; the client's cloundUrl points at it.
    /// </summary>
    public sealed class CloudFixture : IDisposable
    {
        public CloudFixture()
        {
            DataDir = Path.Combine(Path.GetTempPath(), "cloud-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(DataDir, "files"));
            File.WriteAllText(Path.Combine(DataDir, "files", "group-old.xml"), "<group name=\"old\" />");
            File.WriteAllText(Path.Combine(DataDir, "files", "group-new.xml"), "<group name=\"new\" />");
            using (var zip = new ZipFile())
            {
                zip.AddEntry("lesson/page1.txt", "page one");
                zip.Save(Path.Combine(DataDir, "files", "res.zip"));
            }
            File.WriteAllText(Path.Combine(DataDir, "cloud.json"), new JObject
            {
                ["classes"] = JObject.Parse(@"{ 'class-1': { 'name': '一班',
                    'students': [ { 'psid': 'stu-1', 'pname': '张三', 'plgn': 'zhangsan', 'ppwdmd5': '01d7f40760960e7bd9443513f22ab9af' },
                                  { 'psid': 'stu-2', 'pname': '李四' } ],
                    'groups': [ { 'file': 'group-old.xml', 'puploadtime': 1 }, { 'file': 'group-new.xml', 'puploadtime': 2 } ] } }"),
                ["lessons"] = JObject.Parse("{ 'lesson-done': { 'status': 3 } }"),
                ["homework"] = JArray.Parse(@"[
                    { 'kind': 'homework', 'lessonid': 'lesson-1', 'classid': 'class-1', 'aid': 'paper-1',
                      'records': [ { 'pstuid': 'stu-1', 'pstuname': '张三', 'puploadtime': 5 } ],
                      'details': { 'stu-1': { 'anuuid': 'paper-1', 'anstuid': 'stu-1', 'angetscore': '8',
                                              'ans': [ { 'anmaincode': 1, 'anmainitem': [ { 'anpaqamainitem': [ { 'anpaqanum': 1, 'anisright': 1 } ] } ] } ] } } },
                    { 'kind': 'guidance', 'lessonid': 'lesson-1', 'classid': 'class-1', 'aid': 'guide-1',
                      'records': [ { 'pstuid': 'stu-2', 'pstuname': '李四', 'puploadtime': 6 } ] } ]"),
                ["resources"] = JObject.Parse("{ 'res-1': 'res.zip' }"),
            }.ToString());

            Server = new CloudServer(DataDir, TcpPort.Free(), TcpPort.Free());
            Server.Start();
            AppSettings.Set("cloundUrl", "http://127.0.0.1:" + Server.HttpPort);
            CloudProxyUtility.Instance = new CloudProxyUtility();
            // The upload port is a registry setting: the value the client keeps in memory is set
            // instead, so that the machine's registry is left alone.
            typeof(WelneZo.AppConfigAgent).GetField("cloudSocketPort", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Server.TcpPort);
            Activity = TraceBoard.Models.ClassroomFacade.Instance.Cloud;
            Sid = Activity.GetSid("windows", "2.1", "0").psid;
        }

        public string DataDir { get; private set; }

        public CloudServer Server { get; private set; }

        /// <summary>
        /// The cloud activity as the class server has it: from the activities section.
        /// </summary>
        public ICloudProxyActivity Activity { get; private set; }

        public string Sid { get; private set; }

        public JToken Data(string path)
        {
            lock (Server.Data)
                return Server.Data.SelectToken(path);
        }

        public void Dispose()
        {
            Server.Dispose();
            Directory.Delete(DataDir, true);
        }
    }

    [CollectionDefinition("Cloud")]
    public class CloudCollection : ICollectionFixture<CloudFixture>
    {
    }
}
