/*
 * Runs a name-cycling draw and announces whichever student is showing when it is stopped. OnShow
 * refreshes the cached online students, positions the panels, opens the randomLock gate and starts
 * StartRand on a background task. Every 100 ms, StartRand moves to the UI thread and advances
 * three cursors: one forward, one backward, and one that bounces end to end into finalIndex.
 * OnStop closes the gate and reads finalIndex. It then marks the chosen user in the shared
 * question state, sends the question to every student and the teacher, and records it for the
 * lesson. CloseRand closes the gate without choosing anyone.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Interop;
using FenmeNo.Controllers;
using FenmeNo.Core;
using FenmeNo.Models.Data;
using FenmeNo.Models.Enums;
using FenmeNo.Models.Objects;
using FenmeNo.Models.Preview.Native;
using MSForms = System.Windows.Forms;


namespace FenmeNo.Models.Preview.WPF.Pages.Forms.V25
{
    /// <summary>
    /// TimelyTestRandom.xaml 的交互逻辑
    /// </summary>
    public partial class TimelyTestRandom : FenmeNo.Models.Preview.WPF.Pages.Forms.PreviewFormBase
    {
        /// <summary>
        /// This is read once at construction, but OnShow reads it again, so the draw always uses
        /// the list as it is when the form is shown.
        /// </summary>
        private List<User> allUserCache = ClassroomFacade.Instance.ClassRoom.OnlineStudents;
        /// <summary>
        /// This is the gate for the StartRand loop. While set, each WaitOne returns at once. When
        /// reset, the loop blocks at WaitOne instead of ending, so the cycling pauses on the last
        /// name shown.
        /// </summary>
        private ManualResetEvent randomLock = new ManualResetEvent(false);

        public TimelyTestRandom()
        {
            InitializeComponent();
        }

        private void PreviewFormBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The native handle from WindowInteropHelper is only valid once the window exists,
            // which is why this runs on Loaded rather than in the constructor.
            Win32APIWPF.UniteShowWindow(new WindowInteropHelper(this).Handle);
        }

        public void OnShow()
        {
            // This forces a layout pass so the ActualWidth and ActualHeight values used for
            // centring below are current.
            this.UpdateLayout();
            lock (this.randSync)
            {
                this.randGeneration++;
                allUserCache = ClassroomFacade.Instance.ClassRoom.OnlineStudents;
                this.finalIndex = 0;
            }

            this.Dispatcher.Invoke(new MSForms.MethodInvoker(() =>
            {
                this.lblHint.Content = string.Empty;
                // This centres horizontally. For example, a 1000-wide main grid and a 400-wide
                // panel give a left of 300. The top edge sits at 20% of the height.
                Canvas.SetLeft(this.gridRandom, (this.gridMain.ActualWidth - this.gridRandom.ActualWidth) / 2f);
                Canvas.SetTop(this.gridRandom, (int)(this.gridMain.ActualHeight * 0.2));

                Canvas.SetLeft(this.lblHint, (this.gridMain.ActualWidth - this.lblHint.ActualWidth) / 2f);
                // This places the hint's bottom edge at 80% of the height. For example, a height
                // of 800 and a 40-high hint give 640 - 40 = 600.
                Canvas.SetTop(this.lblHint, (int)(this.gridMain.ActualHeight * 0.8) - this.lblHint.ActualHeight);
            }));

            // The gate is opened before the task starts, so the first WaitOne in StartRand passes
            // without blocking.
            this.randomLock.Set();

            Task.Factory.StartNew(() =>
            {
                this.StartRand();
            });
        }
        public void OnStop()
        {
            User selectUser;
            lock (this.randSync)
            {
                // Closing the gate first makes the loop block at its next WaitOne, so finalIndex and
                // the centre label stop moving.
                this.randomLock.Reset();
                if (this.allUserCache.Count == 0)
                    return;

                // The user is taken into a local so the queued UI update and every message below refer
                // to the same student.
                selectUser = allUserCache[this.finalIndex];
            }

            this.Dispatcher.BeginInvoke(new MSForms.MethodInvoker(() =>
            {
                this.lblHint.Content = selectUser.UserName + " 被抽选中";
            }));

            //记录全局设置状态 为答过题
            TimelyQuestionState.Instance.SetRemarkedStudent(selectUser.UserId);

            //发送点名提问消息给前端
            TimelyQuestion question = new TimelyQuestion();
            // One question object is sent both to the students and, with a different command
            // number, to the teacher.
            question.ptype = 3;

            question.pstudentid = selectUser.UserId;

            question.psuccess = 1;

            question.pstudentname = selectUser.UserName;

            // The question goes to AllStudents, not only the online list used for the draw. Each
            // entry is cast to Session to get its connection.
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
                {
                    JApplication.Current.JServer.SendTo(((Session)s).ConnectionId, (int)CmdNumber.CmdQuestionsTimely, question);
                }
                );

            //记录即时提问信息
            ClassroomFacade.Instance.Lession.SaveTimelyQuestionUser(selectUser.UserId,
                TimelyQuestionState.Instance.TimelyQuestionID, string.Empty, string.Empty);
            // The pick is counted under QuestionAnswerType.PointQuestion in the lesson data.
            ClassroomFacade.Instance.Lession.IncreaseTimelyQuestionData(selectUser.UserId,
                QuestionAnswerType.PointQuestion);


            //给教师分屏上报提问名单
            JApplication.Current.JServer.SendTo(((Session)ClassroomFacade.Instance.ClassRoom.Teacher).ConnectionId, (int)CmdNumber.CmdQuestionsTimelyUserAnswer, question);
        }

        /// <summary>
        /// This only pauses the cycling. Nothing is chosen, shown or sent.
        /// </summary>
        public void CloseRand()
        {
            this.randomLock.Reset();
        }

        /// <summary>
        /// Every tick writes the centre label's index here, and OnStop reads it to find the chosen
        /// user.
        /// </summary>
        private int finalIndex = 0;

        private int randGeneration = 0;

        private readonly object randSync = new object();

        private void StartRand()
        {
            // The count is taken once per call. The cursors below are locals captured by the
            // lambda, so they persist across ticks.
            int generation;
            int count;
            lock (this.randSync)
            {
                generation = ++this.randGeneration;
                count = this.allUserCache.Count;
            }
            if (count == 0)
                return;
            int index1 = 0;
            int index2 = count - 1;
            int selectindex = 0;
            int flag = 0;

            while (this.randomLock.WaitOne() && generation == Thread.VolatileRead(ref this.randGeneration))
            {
                // Invoke is synchronous, so each tick's label updates finish before the sleep
                // starts.
                this.Dispatcher.Invoke(new MSForms.MethodInvoker(() =>
                {
                    lock (this.randSync)
                    {
                        if (generation != this.randGeneration || !this.randomLock.WaitOne(0))
                            return;

                        if (index1 > count - 1)
                            index1 = 0;
                        User user1 = this.allUserCache[index1];
                        this.lblRand1.Content = user1.UserName;
                        index1 ++;

                        if (index2 < 0)
                            index2 = count - 1;
                        User user2 = this.allUserCache[index2];
                        this.lblRand2.Content = user2.UserName;
                        index2--;

                        // The centre cursor bounces, and each end is shown twice. With a count of 3
                        // the sequence is 0, 1, 2, 2, 1, 0, 0, 1 and so on. When it passes either end,
                        // it is clamped and flag flips direction.
                        if (selectindex > count - 1)
                        {
                            selectindex = count - 1;
                            flag = 1;
                        }

                        if (selectindex < 0)
                        {
                            selectindex = 0;
                            flag = 0;
                        }

                        this.finalIndex = selectindex;

                        this.lblStudent.Content = allUserCache[this.finalIndex].UserName;

                        if (flag == 0)
                        {
                            selectindex++;
                        }
                        else if (flag == 1)
                        {
                            selectindex--;
                        }
                    }
                }));

                // Sleeping 100 ms gives about ten name changes per second.
                Thread.Sleep(100);
            }
        }

        private void Image_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void Image_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
        }
    }
}
