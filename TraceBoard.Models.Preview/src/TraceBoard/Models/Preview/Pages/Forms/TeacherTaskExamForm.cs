/*
 * Shows one exam question in an embedded browser, times the answer period, and collects answers
 * either from clicker callbacks or from SimulationVote calls. A student's first answer adds a name
 * tile and raises the single count bar. Later answers from the same student only replace the
 * stored answer. Every answer is mirrored into the classroom's shared AlerdySendTeacherExam list,
 * so reopening the same question replays the answers instead of starting empty, and live answers
 * are posted in the background to the local statistics service. The answer handlers read
 * _itemContent, which only LoadExam creates, and Statis swaps the count bar for one bar per
 * distinct answer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Preview.TeacherExam;
using TraceBoard.UI.ExamControlNew;
using TraceBoard.Models.Objects.NewExamFormat;
using Newtonsoft.Json;
using TraceBoard.Models.Data;
using Task = System.Threading.Tasks.Task;
using System.Net;
using System.IO;
using Newtonsoft.Json.Linq;
using TraceBoard.Models.Preview.Native;
using TraceBoard.Vote.HSJC;
using WelneZo.Datas;

namespace TraceBoard.Models.Preview.Pages.Forms
{
    public partial class TeacherTaskExamForm : PreviewFormBase
    {
        /// <summary>
        /// Calls RunTimer once a second after LoadExam starts it and until the form closes.
        /// </summary>
        Timer timer = new Timer();
        /// <summary>
        /// Elapsed time on screen: _second wraps to 0 at 60 and adds one to _minute.
        /// </summary>
        private int _minute;//计时器分钟
        private int _second;//计时器秒钟
        private string _lessionid = string.Empty;
        /// <summary>
        /// Last student handled, overwritten by every answer and read by the tile update in
        /// SimulationVote.
        /// </summary>
        private string _userid = string.Empty;
        private string _username = string.Empty;
        private UcExamNewPreview _examPreview;
        private StudentExamintionContentNew _content;
        /// <summary>
        /// Submission record for the current question. LoadExam fills the paper ids, and Answer is
        /// overwritten with each incoming answer before it is posted.
        /// </summary>
        private ExamItemSubmitContent _itemContent;
        /// <summary>
        /// Holds one entry per CardID; Statis groups these entries by Answer.
        /// </summary>
        private List<VoteMsg> stuSubmits = new List<VoteMsg>();
        /// <summary>
        /// Counts distinct students, so it rises only when a new CardID is added to stuSubmits.
        /// </summary>
        private int _submitCount;
        /// <summary>
        /// Start of the answer period; the milliseconds since then are posted as the answer time.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Picked by series count modulo 2. Series is cleared just before the series is built, so
        /// the one series here always gets the first colour.
        /// </summary>
        Color[] _barColors = { Color.FromArgb(220, 65, 140, 65), Color.FromArgb(220, 252, 180, 65) };

        public TeacherTaskExamForm()
        {
            InitializeComponent();
            timer.Enabled = false;
            timer.Interval = 1000;
            timer.Tick += new EventHandler(RunTimer);
            // Y axis runs from 0 to the class size, e.g. 40 students gives an axis of 0..40, so a
            // full class fills the chart height.
            int totalStudent = ClassroomFacade.Instance.ClassRoom.AllTypeStudents.Count;
            _submitCount = 0;
            // Drops the designer's sample series so that Series[0] is always the one built below,
            // which UpdateChart and Statis index directly.
            countChart.Series.Clear();
            countChart.ChartAreas["Default"].AxisY.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.True;
            countChart.ChartAreas["Default"].AxisY.Minimum = 0;
            countChart.ChartAreas["Default"].AxisY.TitleFont = new Font("黑体", 16.0F, FontStyle.Regular);
            countChart.ChartAreas["Default"].AxisY.Maximum = totalStudent;
            countChart.ChartAreas["Default"].AxisX.MajorGrid.LineWidth = 0;
            Color borderColor = Color.FromArgb(180, 26, 59, 105);
            var ser = new System.Windows.Forms.DataVisualization.Charting.Series
            {
                ChartArea = "Default",
                ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Column,
                Color = _barColors[countChart.Series.Count % 2],
                Font = new Font("Microsoft YaHei", 12F, FontStyle.Regular),
                BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.VerticalCenter,
                BorderColor = borderColor,
                Legend = "Default",
                Name = "提交人数",
                AxisLabel = "提交人数",
                SmartLabelStyle = { Enabled = true },
                IsValueShownAsLabel = true,
                XAxisType = System.Windows.Forms.DataVisualization.Charting.AxisType.Primary,
            };

            countChart.Series.Add(ser);
        }

        private void TeacherTaskExamForm_Load(object sender, EventArgs e)
        {
            btnClose.Visible = false;
            WindowState = FormWindowState.Maximized;
            // The question panel takes 80% of the left panel's width and is centred 150 px from
            // the top, e.g. 868 px wide gives 694 px at x = 87.
            panExamQuestion.Width = (int)(panLeft.Width * 0.8);
            panExamQuestion.Location = new Point((panLeft.Width - panExamQuestion.Width) / 2, 150);

            int screenCount = Screen.AllScreens.Count();
            // The window is brought forward only when it sits on the sole screen or on the
            // preview's default primary screen index.
            if (screenCount == 1 || ScreenIndex == ClassroomFacade.Instance.Preview.DefaultPrimaryScreenIndex)
            {
                Win32API.UniteShowWindow(this.Handle);
            }
            // Starts the clicker session and subscribes; the handler hands UI changes to the form
            // with BeginInvoke.
            VoteHelperHSJC.Instance.StartVote();
            VoteHelperHSJC.Instance.VoteCallbackEvent += CallbackFunHSJC;
        }

        public void LoadExam(StudentExamintionContentNew content, string questionid, string lessionid)
        {
            // Resets all per-question state so the same form can be reused for the next question.
            stuSubmits.Clear();
            flpStudents.Controls.Clear();
            countChart.Series[0].Points.Clear();
            _submitCount = 0;
            _minute = 0;
            _second = 0;
            timer.Start();
            _startTime = DateTime.Now;
            _content = content;
            _lessionid = lessionid;
            _itemContent = new ExamItemSubmitContent();

            _itemContent.Pauuid = content.pauuid;
            // GetQuestion(questionid) must find the question; it supplies the main number and the
            // first item's number.
            _itemContent.Pamaincode = content.GetQuestion(questionid).paqamainnum;
            _itemContent.Paqanum = content.GetQuestion(questionid).paqamaincont[0].paqanum;
            _itemContent.Paqacloudnum = questionid;

            // Strips leading numbering from every title, stem and option in the whole paper,
            // editing content in place before it is serialized. A title or stem loses its prefix
            // when the dot is at index 1 to 4 and everything before it is digits, e.g. "12.What"
            // becomes "What". An option loses its prefix when the dot is at index 1 or 2 and the
            // prefix holds a Latin letter, e.g. "A.Paris" becomes "Paris", while "1.5" stays as it
            // is.
            foreach (var qt in content.palevel)
            {
                foreach (var q in qt.pacont)
                {
                    foreach (var qitem in q.paqacont)
                    {
                        foreach (var item in qitem.paqamaincont)
                        {
                            string qatitile = item.paqaitem.qatitile;
                            if (qatitile.IndexOf('.') > 0 && qatitile.IndexOf('.') < 5)
                            {
                                string bh = qatitile.Substring(0, qatitile.IndexOf('.'));
                                if (IsNum(bh))
                                {
                                    item.paqaitem.qatitile = qatitile.Substring(qatitile.IndexOf('.') + 1);
                                }
                            }
                            // Only the first stem entry and each option's first text entry are
                            // examined.
                            string content1 = item.paqaitem.qamain[0].qamaincont;
                            if (content1.IndexOf('.') > 0 && content1.IndexOf('.') < 5)
                            {
                                string bh = content1.Substring(0, content1.IndexOf('.'));
                                if (IsNum(bh))
                                {
                                    item.paqaitem.qamain[0].qamaincont = content1.Substring(content1.IndexOf('.') + 1);
                                }
                            }
                            foreach (var opt in item.paqaitem.qaitemlist)
                            {
                                string optContent = opt.qaitem[0].qaitemcont;
                                if (optContent.IndexOf('.') > 0 && optContent.IndexOf('.') < 3)
                                {
                                    string bh = optContent.Substring(0, optContent.IndexOf('.'));
                                    if (System.Text.RegularExpressions.Regex.Matches(bh, @"[a-zA-Z]").Count > 0)
                                    {
                                        opt.qaitem[0].qaitemcont = opt.qaitem[0].qaitemcont.Substring(optContent.IndexOf('.') + 1);
                                    }
                                }

                            }
                        }
                    }
                }
            }
            // The whole cleaned paper is serialized, and GetItemHtml renders only the requested
            // question from it.
            var json = JsonConvert.SerializeObject(content);
            var html = Tb7ExamHelper.GetItemHtml(json, questionid);
            webExam.DocumentText = html;
            // The shared list lives on the classroom, is created on first use and outlasts this
            // form.
            if (ClassroomFacade.Instance.ClassRoom.AlerdySendTeacherExam == null)
            {
                ClassroomFacade.Instance.ClassRoom.AlerdySendTeacherExam = new List<TeacherSendExam>();
            }
            // A saved entry for the same exam and question means the question was sent before.
            // Each stored answer is replayed without posting and without re-adding it to the list.
            // Per-answer bars are then shown, and the method returns without creating a new entry.
            var savedata = ClassroomFacade.Instance.ClassRoom.AlerdySendTeacherExam.Where(e => e.examid == content.pauuid && e.questionid == questionid).FirstOrDefault();
            if (savedata != null)
            {
                foreach (StudentAnswer student in savedata.students)
                {
                    SimulationVote(student.userid, student.username, student.answer, false, false);
                }
                this.Statis();
                return;
            }
            // On the first send, an empty entry is registered for later answers to append to.
            ClassroomFacade.Instance.ClassRoom.AlerdySendTeacherExam.Add(
            new TeacherSendExam
            {
                examid = content.pauuid,
                questionid = questionid,
                students = new List<StudentAnswer>()
            });

        }

        /// <summary>
        /// char.IsNumber accepts any Unicode numeric character, and an empty string returns true.
        /// LoadExam never passes an empty prefix, because it requires the dot index to be above 0.
        /// </summary>
        public bool IsNum(string str)
        {
            //判断是否为数字
            for (int i = 0; i < str.Length; i++)
            {
                if (!char.IsNumber(str, i))
                    return false;
            }
            return true;

        }

        /// <summary>
        /// Records an answer without a device. Only _itemContent gets the trimmed, space-free form;
        /// the VoteMsg and the stored StudentAnswer keep the raw text, e.g. " A B " is posted as
        /// "AB" but grouped as " A B ".
        /// </summary>
        public void SimulationVote(string userid, string username, string answer, bool issubmit = true, bool isadduser = true)
        {
            _userid = userid;
            // The display name comes from the classroom roster; the username argument only goes
            // into the stored record.
            var user = ClassroomFacade.Instance.ClassRoom.GetStudent(_userid);
            _username = user.UserName;
            _itemContent.Answer = answer.Trim().Replace(" ", "");
            var vote = new VoteMsg { CardID = userid, Answer = answer };
            if (stuSubmits.Where(s => s.CardID == _userid).Count() <= 0)
            {
                _submitCount++;
                stuSubmits.Add(vote);
                // Invoke waits for the UI thread to add the tile and update the bar before the
                // stored list is touched.
                this.Invoke(new Action(() =>
                {
                    StudentImage student = new StudentImage();
                    student.SetName(_username, _userid);
                    flpStudents.Controls.Add(student);
                    UpdateChart("提交人数", _submitCount);
                }));

                var cdata = ClassroomFacade.Instance.ClassRoom.AlerdySendTeacherExam;
                var data = cdata.Where(e => e.examid == _itemContent.Pauuid && e.questionid == _itemContent.Paqacloudnum).FirstOrDefault();
                if (data != null)
                {
                    // During replay isadduser is false, because the record is already in the
                    // stored list.
                    if (isadduser)
                    {
                        data.students.Add(new StudentAnswer { userid = userid, username = username, answer = answer });
                    }
                }
            }
            else
            {
                // A changed answer updates both the in-memory vote and the stored record; the
                // count and tiles stay as they were.
                var dsti = stuSubmits.Where(s => s.CardID == _userid).FirstOrDefault();
                if (dsti != null)
                {
                    dsti.Answer = vote.Answer;
                }
                var cdata = ClassroomFacade.Instance.ClassRoom.AlerdySendTeacherExam;
                var data = cdata.Where(e => e.examid == _itemContent.Pauuid && e.questionid == _itemContent.Paqacloudnum).FirstOrDefault();
                if (data != null)
                {
                    var idata = data.students.Where(s => s.userid == userid).First();
                    if (idata != null)
                    {
                        idata.answer = vote.Answer;
                    }
                }
            }

            if (issubmit)
            {
                // Time is milliseconds since LoadExam, e.g. an answer 1 min 5 s after loading
                // sends 65000.
                DoStatisticAsync(new ExamItemSubmitContent { Pauuid = _itemContent.Pauuid, Pamaincode = _itemContent.Pamaincode, Paqanum = _itemContent.Paqanum, Paqacloudnum = _itemContent.Paqacloudnum, Answer = answer.Trim().Replace(" ", "") }, 2, _lessionid, _userid, _username, (int)(DateTime.Now - _startTime).TotalMilliseconds);
            }
        }

        /// <summary>
        /// PULLEDOUT stops and closes the device, ANSWER_DATA with a positive param1 carries an answer,
        /// and ERROR is logged. Any exception is logged, so a malformed message is dropped.
        /// </summary>
        private void CallbackFunHSJC(int iDevice, AnswersCollection.CALLBACK_MSG msg, int param1, string param2)
        {
            try
            {
                if (msg == AnswersCollection.CALLBACK_MSG.MSG_PULLEDOUT)
                {
                    Vote.VoteHelper.Instance.TB_Stop(iDevice);
                    Vote.VoteHelper.Instance.TB_CloseDevice(iDevice);
                }
                else if (msg == AnswersCollection.CALLBACK_MSG.MSG_ANSWER_DATA)
                {
                    if (param1 > 0)
                    {
                        // Removing the brackets lets a one-element JSON array deserialize as a
                        // single VoteMsg.
                        param2 = param2.Replace("[", "");
                        param2 = param2.Replace("]", "");
                        var vote = JsonConvert.DeserializeObject<VoteMsg>(param2);
                        _userid = vote.CardID;
                        var user = ClassroomFacade.Instance.ClassRoom.GetStudent(_userid);
                        _username = user.UserName;
                        // Unlike SimulationVote, the stored vote and the posted answer both get
                        // the normalized text, so "A B" and "AB" fall in one group.
                        vote.Answer = _itemContent.Answer = vote.Answer.Trim().Replace(" ", "");

                        if (stuSubmits.Where(s => s.CardID == _userid).Count() <= 0)
                        {
                            _submitCount++;
                            stuSubmits.Add(vote);
                            var tileUserId = _userid;
                            var tileUserName = _username;
                            // BeginInvoke queues the tile and bar update without waiting for the
                            // UI thread.
                            this.BeginInvoke(new Action(() =>
                            {
                                StudentImage student = new StudentImage();
                                student.SetName(tileUserName, tileUserId);
                                flpStudents.Controls.Add(student);
                                UpdateChart("提交人数", _submitCount);
                            }));

                            var cdata = ClassroomFacade.Instance.ClassRoom.AlerdySendTeacherExam;
                            var data = cdata.Where(e => e.examid == _itemContent.Pauuid && e.questionid == _itemContent.Paqacloudnum).FirstOrDefault();
                            if (data != null)
                            {
                                data.students.Add(new StudentAnswer { userid = _userid, username = _username, answer = vote.Answer });
                            }
                        }
                        else
                        {
                            var dsti = stuSubmits.Where(s => s.CardID == _userid).FirstOrDefault();
                            if (dsti != null)
                            {
                                dsti.Answer = vote.Answer;
                            }
                            var cdata = ClassroomFacade.Instance.ClassRoom.AlerdySendTeacherExam;
                            var data = cdata.Where(e => e.examid == _itemContent.Pauuid && e.questionid == _itemContent.Paqacloudnum).FirstOrDefault();
                            if (data != null)
                            {
                                var idata = data.students.Where(s => s.userid == _userid).First();
                                if (idata != null)
                                {
                                    idata.answer = vote.Answer;
                                }
                            }
                        }
                        // Every device answer is posted, whether it is the first or a change.
                        this.DoStatisticAsync(new ExamItemSubmitContent { Pauuid = _itemContent.Pauuid, Pamaincode = _itemContent.Pamaincode, Paqanum = _itemContent.Paqanum, Paqacloudnum = _itemContent.Paqacloudnum, Answer = vote.Answer }, 2, _lessionid, _userid, _username, (int)(DateTime.Now - _startTime).TotalMilliseconds);
                    }
                }
                else if (msg == AnswersCollection.CALLBACK_MSG.MSG_ERROR)
                {
                    TRACEBoard.Logger.Logger.Instance.Error("投票器返回错误,Description:" + param2 + ",ErrCode:" + param1);
                }
            }
            catch (Exception ex)
            {
                TRACEBoard.Logger.Logger.Instance.Error("投票器错误:" + ex.Message);
            }
        }

        /// <summary>
        /// DoStatistic runs on a thread-pool task that the caller does not wait for; DoStatistic
        /// catches and logs its own errors.
        /// </summary>
        public void DoStatisticAsync(ExamItemSubmitContent content, int status, string lessionid, string userid, string username, int time)
        {
            Task.Factory.StartNew(() =>
            {
                DoStatistic(content, status, lessionid, userid, username, time);
            });
        }

        public void DoStatistic(ExamItemSubmitContent content, int status, string lessionid, string userid, string username, int time)
        {
            // Lesson and paper id travel in the query string; the same paper id is repeated in the
            // body.
            string url = string.Format("{0}/status?lessonid={1}&paperid={2}", ClassConfig.Instance.StatisticsLocalUrl, lessionid, content.Pauuid);
            var data = new JObject();
            data.Add("studentid", userid);
            data.Add("studentname", username);
            data.Add("gender", 1);
            data.Add("paperid", content.Pauuid);
            data.Add("papermainnum", content.Pamaincode);
            data.Add("paperquestionnum", content.Paqanum);
            data.Add("paperquestionid", content.Paqacloudnum);
            // A null or empty answer is sent as an empty string, so the field is always present.
            if (string.IsNullOrEmpty(content.Answer))
            {
                data.Add("paperoption", "");
            }
            else
            {
                data.Add("paperoption", content.Answer);
            }

            // Body shape: {"status":…,"time":…,"data":{student, paper and option fields}}.
            var jsonp = new JObject();
            jsonp.Add("status", status);
            jsonp.Add("time", time);
            jsonp.Add("data", data);
            try
            {
                var json = jsonp.ToString(Newtonsoft.Json.Formatting.None);
                // The length is counted in UTF-8 bytes, so multibyte names are written in full.
                int length = Encoding.UTF8.GetByteCount(json);
                WebRequest Http = WebRequest.Create(url);
                Http.ContentType = "application/json;charset=utf-8";
                Http.Method = "POST";
                Stream stream = Http.GetRequestStream();
                stream.Write(Encoding.UTF8.GetBytes(json), 0, length);
                stream.Close();
                WebResponse responsesed = Http.GetResponse();
                stream = responsesed.GetResponseStream();
                StreamReader reader = new StreamReader(stream);
                HttpWebResponse response = (HttpWebResponse)Http.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("utf-8"));
                using (sr)
                {
                    // The response body is read and discarded; only failures matter, and they are
                    // logged below.
                    string str = sr.ReadToEnd();
                }
                response.Close();
            }
            catch (Exception ex)
            {
                TRACEBoard.Logger.Logger.Instance.Error("ExamNewViewModel::DoStatistic,errorMessage={0}", ex.Message);

            }
        }

        /// <summary>
        /// The labels show the values before the increment, so the first tick shows 0 and 00.
        /// Seconds are zero-padded, e.g. 7 shows as "07", and minutes are unpadded and unbounded.
        /// </summary>
        private void RunTimer(object sender, EventArgs e)
        {
            this.BeginInvoke(new Action(() =>
            {
                lblMinute.Text = _minute.ToString();
                lblSecond.Text = _second < 10 ? String.Format("0{0}", _second.ToString()) : _second.ToString();
            }));
            _second++;
            if (_second == 60)
            {
                _second = 0; _minute++;
            }
        }

        /// <summary>
        /// Resets the timer and student tiles, blanks the browser, stops taking answers and closes both
        /// device helpers.
        /// </summary>
        private void TeacherTaskExamForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            flpStudents.Controls.Clear();
            _minute = 0;
            _second = 0;
            timer.Stop();
            webExam.DocumentText = "";
            VoteHelperHSJC.Instance.VoteCallbackEvent -= CallbackFunHSJC;
            Vote.VoteHelper.Instance.TB_CloseDevice();
            VoteHelperHSJC.Instance.TB_CloseDevice();
        }

        /// <summary>
        /// Creates the single point on the first call and afterwards only changes its height, e.g.
        /// count 3 gives a bar of 3. The label argument does not reach the chart.
        /// </summary>
        private void UpdateChart(string label, int count)
        {
            if (countChart.Series[0].Points.Count <= 0)
            {
                countChart.Series[0].Points.Add(new double[] { count });
            }
            else
            {
                countChart.Series[0].Points[0].YValues = new double[] { count };
            }
        }

        private void btnStatis_Click(object sender, EventArgs e)
        {
            Statis();
        }

        /// <summary>
        /// Replaces the chart points with one bar per distinct answer string, labelled by the
        /// answer, e.g. answers A, B, A give A=2 and B=1. The statistics button starts hidden, so
        /// this mostly runs from the replay in LoadExam.
        /// </summary>
        public void Statis()
        {
            this.BeginInvoke(new Action(() =>
            {
                countChart.Series[0].Points.Clear();
                var list = stuSubmits.GroupBy(s => s.Answer);
                foreach (var v in list)
                {
                    var lst = v.ToList();
                    countChart.Series[0].Points.AddXY(v.Key, lst.Count);
                }
            }));
        }
    }
}
