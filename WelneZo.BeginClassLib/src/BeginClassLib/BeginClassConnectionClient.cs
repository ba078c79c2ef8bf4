/*
 * Client of the local class server (TraceClassService) for the hand-over of an unpacked lesson
 * package. It speaks the server's own TCP protocol: each message is the tag 55 AA 55 AA, an Int32
 * little-endian length and UTF-8 JSON; a request is {rpver, rsid, rpid, rkey, rmsgid, rparams} and
 * its reply {pver, pret, ppid, pkey, pmsgid, perrorcode, perrormessage, presp{pbserrcode,
 * pbserrmsg, pdata}} with ppid = rpid (other messages the server pushes meanwhile are skipped).
 * GetClassState waits until the server takes the connection, gets a sid (400001), asks the state
 * of Tb5DataHelper's lesson (400003), asks the user to restart or resume when a class is running,
 * begins the class (400002) on the work folder, and finally sends the window behind the handle
 * ClassServerWinMsgCmds.EXITNOINFO so that the opener closes. A refusal of the server is reported
 * through FailServer; a server that never answers throws.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WelneZo.BeginClassLib
{
    /// <summary>
    /// 上课服务连接客户端
    /// </summary>
    public class BeginClassConnectionClient
    {
        /// <summary>
        /// 上课服务默认端口(appSettings "ClassServerPort")
        /// </summary>
        private const int DefaultClassServerPort = 10001;

        /// <summary>
        /// 等待上课服务启动的最长时间
        /// </summary>
        private const int ConnectWaitSeconds = 60;

        private const string RequestVersion = "1.0";
        private const string RequestKey = "welnezo";

        private static readonly byte[] PackageTag = new byte[] { 0x55, 0xAA, 0x55, 0xAA };

        private long messageId = DateTime.Now.Ticks;

        public event NeedDialogResultEventHandler WhenNeedUserCheckReClassModel;

        public event FailServerEventHandler FailServer;

        public event IntValueIncrementEventHandler ProgressChanged;

        /// <summary>
        /// 授课方式(0 不联网, 1 联网授课, 2 离线联网授课)
        /// </summary>
        public TBPStemClassTypes TBPStemClassType { get; set; }

        /// <summary>
        /// 查询课堂状态并开始上课
        /// </summary>
        /// <param name="handle">上课后需要关闭的窗口句柄</param>
        public void GetClassState(IntPtr handle)
        {
            using (TcpClient client = ConnectClassServer())
            {
                NetworkStream stream = client.GetStream();
                this.SetProgressValue(20);

                SidMessage sidMessage = new SidMessage();
                sidMessage.rpver = RequestVersion;
                sidMessage.rpid = (int)CloudRequestCommandType.GetSid;
                sidMessage.rkey = RequestKey;
                sidMessage.rmsgid = Interlocked.Increment(ref this.messageId);
                sidMessage.rparams = new SidParam() { rosver = Environment.OSVersion.VersionString, rpubver = "1.0", rchannel = "0" };
                ResponseMessage sidReply = this.Request(stream, sidMessage, sidMessage.rpid);
                if (sidReply == null)
                {
                    return;
                }
                string rsid = ((JToken)sidReply.presp.pdata).ToObject<SidData>().psid;
                this.SetProgressValue(40);

                ResponseMessage stateReply = this.Request(stream,
                    this.CreateMessage(rsid, CloudRequestCommandType.GetClassState, new GetClassState() { lessonid = Tb5DataHelper.LessionId }),
                    (int)CloudRequestCommandType.GetClassState);
                if (stateReply == null)
                {
                    return;
                }
                ClassState classState = (ClassState)((JToken)stateReply.presp.pdata).Value<int>("plessonstatue");
                this.SetProgressValue(60);

                ClassMode classMode = ClassMode.Start;
                if (classState == ClassState.InEvaluation || classState == ClassState.CompletedEvaluation
                    || classState == ClassState.InProcessing || classState == ClassState.ErrorLessonid)
                {
                    DialogResult userResult = DialogResult.Yes;
                    if (this.WhenNeedUserCheckReClassModel != null)
                    {
                        userResult = this.WhenNeedUserCheckReClassModel(this, new DialogResultEventArgs(classState));
                    }
                    classMode = userResult == DialogResult.No ? ClassMode.Continue : ClassMode.ReNew;
                }

                StartClassParam startParam = new StartClassParam();
                startParam.lessionid = Tb5DataHelper.LessionId;
                startParam.teacherid = Tb5DataHelper.TeacherSid;
                startParam.teachersid = Tb5DataHelper.Rsid;
                startParam.workingdir = Tb5DataHelper.TbpWorkFolder;
                startParam.bookhandle = handle.ToInt64();
                startParam.online = (int)this.TBPStemClassType;
                startParam.mode = (int)classMode;
                if (this.Request(stream, this.CreateMessage(rsid, CloudRequestCommandType.StartClass, startParam), (int)CloudRequestCommandType.StartClass) == null)
                {
                    return;
                }
                this.SetProgressValue(100);
            }

            SendExitMessage(handle);
        }

        /// <summary>
        /// 连接上课服务，服务刚启动时等待它开始监听
        /// </summary>
        private TcpClient ConnectClassServer()
        {
            int port = ObjectDataEx.ToIntEx(ConfigurationManager.AppSettings["ClassServerPort"], DefaultClassServerPort);
            DateTime waitEnd = DateTime.Now.AddSeconds(ConnectWaitSeconds);
            while (true)
            {
                TcpClient client = new TcpClient();
                try
                {
                    client.Connect(IPAddress.Loopback, port);
                    client.ReceiveTimeout = ConnectWaitSeconds * 1000;
                    return client;
                }
                catch (SocketException)
                {
                    client.Close();
                    if (DateTime.Now > waitEnd)
                    {
                        throw new Exception("智动课堂服务没有响应，无法开始上课。");
                    }
                }
                Thread.Sleep(500);
            }
        }

        private CommonMessage CreateMessage(string rsid, CloudRequestCommandType rpid, object rparams)
        {
            CommonMessage message = new CommonMessage();
            message.rpver = RequestVersion;
            message.rsid = rsid;
            message.rpid = (int)rpid;
            message.rkey = RequestKey;
            message.rmsgid = Interlocked.Increment(ref this.messageId);
            message.rparams = rparams;
            return message;
        }

        /// <summary>
        /// 发送一个请求并读取它的回复；服务拒绝时通知 FailServer 并返回 null
        /// </summary>
        private ResponseMessage Request(NetworkStream stream, object message, int rpid)
        {
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message));
            byte[] package = new byte[PackageTag.Length + 4 + body.Length];
            PackageTag.CopyTo(package, 0);
            BitConverter.GetBytes(body.Length).CopyTo(package, PackageTag.Length);
            body.CopyTo(package, PackageTag.Length + 4);
            stream.Write(package, 0, package.Length);

            ResponseMessage reply;
            do
            {
                ReadBytes(stream, PackageTag.Length);
                int length = BitConverter.ToInt32(ReadBytes(stream, 4), 0);
                reply = JsonConvert.DeserializeObject<ResponseMessage>(Encoding.UTF8.GetString(ReadBytes(stream, length)));
            }
            while (reply.ppid != rpid);

            if (reply.pret == 0 || reply.presp == null || reply.presp.pbserrcode != 0)
            {
                string errorMessage = reply.perrormessage;
                if (string.IsNullOrEmpty(errorMessage) && reply.presp != null)
                {
                    errorMessage = reply.presp.pbserrmsg;
                }
                this.OnFailServer(string.IsNullOrEmpty(errorMessage) ? "智动课堂服务拒绝了上课请求。" : errorMessage);
                return null;
            }
            return reply;
        }

        private static byte[] ReadBytes(Stream stream, int count)
        {
            byte[] bytes = new byte[count];
            int done = 0;
            while (done < count)
            {
                int read = stream.Read(bytes, done, count - done);
                if (read <= 0)
                {
                    throw new IOException("智动课堂服务断开了连接。");
                }
                done += read;
            }
            return bytes;
        }

        /// <summary>
        /// 通知本进程中句柄所指的窗口退出(ClassServerWinMsgCmds.EXITNOINFO)
        /// </summary>
        private static void SendExitMessage(IntPtr handle)
        {
            Control window = Control.FromHandle(handle);
            if (window == null)
            {
                return;
            }
            window.BeginInvoke(new MethodInvoker(() =>
            {
                Message exitMessage = Message.Create(handle, ClassServerWinMsgCmds.EXITNOINFO, IntPtr.Zero, IntPtr.Zero);
                window.WindowTarget.OnMessage(ref exitMessage);
            }));
        }

        private void SetProgressValue(int progressValue)
        {
            try
            {
                if (this.ProgressChanged != null)
                {
                    this.ProgressChanged(progressValue);
                }
            }
            catch
            { }
        }

        private void OnFailServer(string msg)
        {
            if (this.FailServer != null)
            {
                this.FailServer(msg);
            }
        }
    }
}
