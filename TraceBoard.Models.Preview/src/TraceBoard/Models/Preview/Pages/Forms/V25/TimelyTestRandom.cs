/*
 * Runs a random student picker. OnShow takes the online students, lays the three name labels over
 * the centred picture and starts StartRand on a worker task. While randomLock stays set, that task
 * passes one animation step at a time to the UI thread. OnStop clears the lock, takes the student
 * at finalIndex, shows the result, and sends and records the pick. The worker and the UI share
 * randomLock, finalIndex and allUserCache, so OnShow must run before OnStop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TraceBoard.Controllers;
using TraceBoard.Core;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.Preview.Pages.Forms.V25
{
    public partial class TimelyTestRandom : PreviewFormBase
    {
        List<User> allUserCache = ClassroomFacade.Instance.ClassRoom.OnlineStudents;

        public TimelyTestRandom()
        {
            InitializeComponent();

            lblName.Font = new Font("黑体", 50, FontStyle.Bold, GraphicsUnit.Pixel);
            lblName.ForeColor = Color.FromArgb(255, 211, 19);
            lblHint.Font = new Font("黑体", 50, FontStyle.Bold, GraphicsUnit.Pixel);
            lblHint.ForeColor = Color.FromArgb(201, 221, 238);

            // Painting everything in WM_PAINT through a double buffer keeps the labels from
            // flickering while their text changes about ten times a second.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            IsDisplayCloseButton = true;
            this.ShowInTaskbar = false;
            btnClose.BringToFront();
            lblRand1.Text = "";
            lblRand2.Text = "";
            lblStudent.Text = "";
        }

        private void TimelyTestRandom_Load(object sender, EventArgs e)
        {
            TraceBoard.Models.Preview.Native.Win32API.UniteShowWindow(this.Handle);

            // Centres the picture horizontally, 80 px above the vertical centre; OnShow places the
            // labels relative to this location.
            this.picRandomBack.Location = new Point((this.Width - picRandomBack.Width) / 2, (this.Height - picRandomBack.Height) / 2-80);
            if (btnClose.Visible)
            {
                btnClose.Parent = panelEnhanced1; //为了能离线图片控件的显示在更上面一层;
                btnClose.Refresh();
            }
        }

        /// <summary>
        /// While set, the picker runs; Reset makes the worker block at WaitOne once its current
        /// pass ends.
        /// </summary>
        ManualResetEvent randomLock = new ManualResetEvent(false);
        public void OnShow()
        {   
            allUserCache = ClassroomFacade.Instance.ClassRoom.OnlineStudents;
            lblHint.Text = string.Empty;
            lblName.Text = string.Empty;

            // Fixed offsets from the picture, so the labels follow it wherever Load centred it.
            lblRand1.Location = new Point(this.picRandomBack.Location.X + 178, this.picRandomBack.Location.Y + 228);
            lblRand2.Location = new Point(this.picRandomBack.Location.X + 178, this.picRandomBack.Location.Y + 345);
            lblStudent.Location = new Point(this.picRandomBack.Location.X + 141, this.picRandomBack.Location.Y + 275);
            lblRand1.BringToFront();
            lblRand2.BringToFront();
            lblStudent.BringToFront();

            // Set before the task starts, otherwise the worker would block at its first WaitOne.
            int generation = ++randGeneration;
            finalIndex = 0;
            randomLock.Set();
            Task.Factory.StartNew(() =>
                {
                    this.StartRand(generation);
                });//线程进入
        }

        public void OnStop()
        {
            // Reset first so the worker stops stepping; finalIndex holds the index of the name
            // last written to lblStudent.
            randomLock.Reset();
            if (this.allUserCache.Count == 0)
            {
                return;
            }
            User selectUser = this.allUserCache[finalIndex];

            this.BeginInvoke(new MethodInvoker(delegate()
            {
                lblName.Text = selectUser.UserName;
                lblHint.Text = " 抽选成功";
                // Text is set before positioning because both labels auto-size; the pair is
                // centred as one line whose top sits one label height above 80% of the form
                // height.
                lblName.Location = new Point((this.Width - lblName.Width - lblHint.Width) / 2, (int)(this.Height * 0.8) - lblName.Height);
                lblHint.Location = new Point(lblName.Location.X + lblName.Width, (int)(this.Height * 0.8) - lblName.Height);
            }));
            TimelyQuestionState.Instance.SetRemarkedStudent(selectUser.UserId);

            //发送随机抽选人学生端数据
            TimelyQuestion question = new TimelyQuestion();
            question.ptype = (int)QuestionAnswerType.Random;
            question.pstudentid = selectUser.UserId;
            question.psuccess = 1;
            question.pstudentname = selectUser.UserName;

            // Every student in the class gets the result, not only the online ones; the teacher
            // gets the same object after the pick is saved.
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
            {
                JApplication.Current.JServer.SendTo(s.ConnectionId, (int)ResponseCommandType.TimelyQuestion, question);
            });

            #region 更新随机抽选数据
            ClassroomFacade.Instance.Lession.SaveTimelyQuestionUser(selectUser.UserId,
                    TimelyQuestionState.Instance.TimelyQuestionID, "", "");
            ClassroomFacade.Instance.Lession.IncreaseTimelyQuestionData(selectUser.UserId, QuestionAnswerType.Random);
            #endregion

            JApplication.Current.JServer.SendTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.PreemptiveAnswerAndHandUpState, question);
        }

        public void CloseRand()
        {
            randomLock.Reset();
            // The worker sleeps 100 ms per pass, so a 200 ms wait gives it time to reach WaitOne
            // and block before the caller goes on.
            Thread.Sleep(200);
        }

        int finalIndex = 0;//最终确定下来的那个学生索引
        volatile int randGeneration = 0;
        private void StartRand(int generation)
        {
            MethodInvoker invoker = null;
            int count = allUserCache.Count;
            if (count == 0)
            {
                return;
            }
            int index1 = 0;
            int index2 = count - 1;
            int selectindex = 0;
            int direction = 0;
            while (randomLock.WaitOne() && generation == randGeneration)
            {
                if (invoker == null)
                {
                    // Built once so the closure keeps index1, index2, selectindex and direction between
                    // passes; Invoke runs it on the UI thread and waits, and the 100 ms sleep
                    // gives about ten steps a second.
                    invoker = () =>
                    {
                        #region 随机数
                        // lblRand1 walks forward and lblRand2 walks backward, each wrapping round:
                        // with three students they show 0,1,2,0… and 2,1,0,2….
                        if (index1 > count - 1)
                        {
                            index1 = 0;
                        }
                        User u1 = this.allUserCache[index1];
                        this.lblRand1.Text = u1.UserName;
                        index1++;
                        if (index2 < 0)
                        {
                            index2 = count - 1;
                        }
                        User u2 = this.allUserCache[index2];
                        this.lblRand2.Text = u2.UserName;
                        index2--;
                        #endregion

                        #region 选中学生
                        // selectindex bounces between the ends of the list, turning
                        // direction. With three students lblStudent shows 0,1,2,2,1,0,0,1…, and
                        // each end appears twice because the clamped index is shown before the
                        // direction turns.
                        if (selectindex > (count - 1))
                        {
                            selectindex = count - 1;
                            direction = 1;
                        }
                        if (selectindex < 0)
                        {
                            selectindex = 0;
                            direction = 0;
                        }

                        this.finalIndex = selectindex;
                        this.lblStudent.Text = this.allUserCache[finalIndex].UserName;

                        if (direction == 0)
                        {
                            selectindex++;
                        }
                        else if (direction == 1)
                        {
                            selectindex--;
                        }
                        #endregion
                    };
                }
                this.Invoke(invoker);
                Thread.Sleep(100);
            }
        }
    }
}
