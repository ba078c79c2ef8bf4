/*
 * Presents an exam question to the class in a TeacherTaskExamForm for teacher voting. OpenAs reads
 * the exam content and question id on the caller's thread. Then, on the host's UI thread, it
 * creates or reuses the form, loads the question with the current lesson id from ClassConfig, and
 * activates it. SimulationVote and Statis pass their calls on to that form afterwards, and
 * SimulationVote runs on the caller's thread.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Objects.NewExamFormat;
using TraceBoard.Models.Preview.Native;
using TraceBoard.Models.Preview.Pages.Forms;
using TRACEBoard.Logger;
using TraceBoard.Controllers;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 教师在课堂演示的页面
    /// </summary>
    public class TeacherTaskExamPage : PreviewPageBase<TeacherTaskExamForm>
    {
        /// <summary>
        /// 创建页面
        /// </summary>
        /// <param name="activity"></param>
        public TeacherTaskExamPage(IPreviewActivity activity)
            : base(activity)
        {
            this.ScreenIndexChanged += TeacherTaskExamPage_ScreenIndexChanged;
        }

        /// <summary>
        /// 预览的类型
        /// </summary>
        public override PreviewType PreviewType
        {
            get { return PreviewType.TeacherTaskExamPage; }
        }

        /// <summary>
        /// 打开页面(0)
        /// </summary>
        /// <param name="exclusive"></param>
        /// <param name="args"></param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            // args[0] becomes null if it is not a StudentExamintionContentNew. args[1] must be a
            // string, and a bad cast throws to the caller before anything is queued.
            StudentExamintionContentNew content = args[0] as StudentExamintionContentNew;
            string questionid = (string)args[1];
            object host = Activity.Host;
            ((ISynchronizeInvoke)host).BeginInvoke(new MethodInvoker(
                () =>
                {
                    if (Page == null)
                    {
                        Page = new TeacherTaskExamForm();
                    }
                    Page.ScreenIndex = ScreenIndex;
                    if (!Page.Visible)
                    {
                        Page.Show();
                    }
                    // The lesson id is read when the form loads on the UI thread, not when OpenAs
                    // was called.
                    Page.LoadExam(content, questionid,ClassConfig.Instance.LessionID);
                    Page.Activate();
                    base.OpenAs(exclusive, args);
                }), null);
        }

        /// <summary>
        /// 投票参数传递
        /// </summary>
        /// <param name="args">void SimulationVote(string qNum, string id, string lession，bool isSave, bool IsPPT);</param>
        public void SimulationVote(object[] args)
        {
            // Needs at least three elements, each converted with ToString, so a null element
            // throws. Page is used without a check, so a completed OpenAs must come first. The two
            // trues fill the isSave and IsPPT parameters named in the signature.
            string questionNum = args[0].ToString();
            string contentId = args[1].ToString();
            string lession = args[2].ToString();           
            Page.SimulationVote(questionNum, contentId, lession, true,true);
        }

        /// <summary>
        /// 统计结果
        /// </summary>
        public override void Statis()
        {
            // When no form exists, both the form's statistics and the base Statis are skipped.
            if (Page != null)
            {
                Page.Statis();
                base.Statis();
            }
        }

        private void TeacherTaskExamPage_ScreenIndexChanged(object sender, ScreenEventArgs e)
        {
        }
    }
}
