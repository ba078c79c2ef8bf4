/*
 * Shows one student's answer to an activity for grading and keeps two running score counters.
 * SetContent must be called first. It asks GetResult for the answer, which is either answer text
 * or a file path depending on the preview type. It then shows that answer as a large label, a
 * stretched panel background or a web page in the browser. SetScore and ClearScore may be called
 * from any thread because they queue their work onto the UI thread. Load sizes the controls in
 * proportion to the form, and the mouse handlers let the window be dragged by its surface.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TraceBoard.Models.ClassModel;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Preview.Native;

namespace TraceBoard.Models.Preview.Pages.Forms.V25
{
    public partial class SetScoreV25 : PreviewFormBase
    {
        //鲜花数
        int xianhua = 0;

        /// <summary>
        /// Incremented for every score of exactly 0, as xianhua is for exactly 100. Only the
        /// UI-thread lambdas in SetScore and ClearScore change either counter.
        /// </summary>
        int jidan = 0;


        public SetScoreV25()
        {
            InitializeComponent();
            // Double buffering with full user painting keeps the image-backed window from
            // flickering when it is resized or dragged.
            this.SetStyle(
                          ControlStyles.UserPaint |
                          ControlStyles.AllPaintingInWmPaint |
                          ControlStyles.ResizeRedraw |
                          ControlStyles.DoubleBuffer, true);


            base.ShowInTaskbar = false;
            base.IsDisplayCloseButton = true;
            // btnClose comes from the base form, and bringing it forward keeps it above
            // panelEnhanced1, which the designer docks over the whole client area.
            btnClose.BringToFront();
        }

        public void SetName(string name)
        {
            lblName.Text = string.Format("正在给{0}同学评分", name);
        }

        LessionPreviewType previewType;

        User student = null;

        string taskid = string.Empty;

        /// <summary>
        /// The branches here must mirror those in GetResult. Only the non-subject RightOrWrong case
        /// yields text; every other handled case yields a file path.
        /// </summary>
        public void SetContent(LessionPreviewType previewType, User student, string taskid)
        {
            this.previewType = previewType;

            this.student = student;

            this.taskid = taskid;

            // Hidden up front so that only the branch which needs the label shows it again.
            lblAnswer.Visible = false;

            lblName.Text = string.Format("正在给{0}同学评分", this.student.UserName);

            string resultPath = GetResult(this.previewType, this.student, this.taskid);

            if (this.previewType == LessionPreviewType.TimelyQuestion)
            {
                // This is the same check GetResult makes. When it is false, resultPath holds the
                // answer text itself rather than a path.
                if (ClassroomFacade.Instance.Lession.TimelyTestIsSubject(taskid) == false)
                {
                    browser.Visible = false;
                    lblAnswer.Text = resultPath;
                    lblAnswer.Visible = true;
                }

                else
                {
                    browser.Visible = false;

                    ShowBackground(resultPath);

                }
            }

            else if (this.previewType == LessionPreviewType.Examination)
            {
                lblAnswer.Visible = false;

                browser.Visible = true;

                // The answer is stored as a .jpg path with a matching .html page, for example
                // ans\1.jpg becomes ans\1.html. Replace changes every .jpg in the string, not only
                // the extension.
                browser.Url = new Uri(resultPath.Replace(".jpg", ".html"));

                browser.ScriptErrorsSuppressed = false;

                browser.IsWebBrowserContextMenuEnabled = false;

                browser.Capture = false;
            }

            else
            {
                lblAnswer.Visible = false;

                browser.Visible = false;

                // Satisfaction and Recognize arrive here and load the .jpg image that GetResult
                // derived.
                ShowBackground(resultPath);
            }
        }

        private void ShowBackground(string path)
        {
            var old = panShow.BackgroundImage;
            using (var img = Image.FromFile(path))
            {
                panShow.BackgroundImage = new Bitmap(img);
            }
            if (old != null)
            {
                old.Dispose();
            }
        }

        public void SetScore(int score)
        {
            // BeginInvoke posts the work to the UI thread and returns at once, so callers on other
            // threads never touch the labels directly. The form's handle must already exist or the
            // call throws. Example: scores 100, 60 and 0 leave xianhua at 1 and jidan at 1, while
            // 60 only refreshes the labels.
            this.BeginInvoke(new MethodInvoker(() =>
            {
                if (score == 100)
                {
                    xianhua++;
                }

                else if (score == 0)
                {
                    jidan++;
                }

                lblXianhua.Text = xianhua.ToString();

                lblJidan.Text = jidan.ToString();
            }));
        }

        public void ClearScore()
        {
            // Queued the same way as SetScore, so a reset posted after some scores runs after
            // them, in order.
            this.BeginInvoke(new MethodInvoker(() =>
            {
                xianhua = 0;

                jidan = 0;

                lblXianhua.Text = "0";

                lblJidan.Text = "0";
            }));
        }


        bool isMouseDown = false;

        Point mouseOffset;

        private void SetScoreV25_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Stores the negative click position within the client area, less the frame
                // border, so that adding it to the screen cursor later gives the form's top-left
                // corner. Example: a click at (40, 20) with a 4-pixel border stores (-44, -24).
                var xOffset = -e.X - SystemInformation.FrameBorderSize.Width;
                var yOffset = -e.Y - SystemInformation.FrameBorderSize.Height;
                mouseOffset = new Point(xOffset, yOffset);
                isMouseDown = true;

            }
        }

        private void SetScoreV25_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                Point mousePos = Control.MousePosition;

                // With the cursor at screen (500, 300) and an offset of (-44, -24), the form moves
                // to (456, 276).
                mousePos.Offset(mouseOffset.X, mouseOffset.Y);

                this.Location = mousePos;
            }
        }

        private void SetScoreV25_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isMouseDown = false;

            }
        }

        private void SetScoreV25_Load(object sender, EventArgs e)
        {
            Win32API.UniteShowWindow(this.Handle);

            this.SuspendLayout();

            // Centres the counters on the middle of the form. At a width of 1376 the middle is
            // 688, so picXianhua goes to x 496, picZhuantou to 784, lblXianhua to 598 and lblJidan
            // to 698.
            picXianhua.Location = new Point(this.Width / 2 - picXianhua.Width * 2, 15);

            picZhuantou.Location = new Point(this.Width / 2 + picXianhua.Width, 15);

            lblXianhua.Location = new Point(this.Width / 2 - lblXianhua.Width - 10, 25);

            lblJidan.Location = new Point(this.Width / 2 + 10, 25);

            // The margin is 8% of the width on every side, including top and bottom. At 1376 by
            // 779 the margin is 110, so panShow becomes 1156 by 559 at (110, 110) and lblName sits
            // 20 pixels below it at y 689.
            panShow.Width = this.Width - (int)(this.Width * 0.08) * 2;

            panShow.Height = this.Height - (int)(this.Width * 0.08) * 2;

            panShow.Location = new Point((int)(this.Width * 0.08), (int)(this.Width * 0.08));

            lblName.Location = new Point((int)(this.Width * 0.08), (int)(this.Width * 0.08) + panShow.Height + 20);

            this.ResumeLayout();

            if (btnClose.Visible == true)
            {
                // panelEnhanced1 fills the form from (0, 0), so the button keeps its on-screen
                // position after moving into it.
                btnClose.Parent = panelEnhanced1;

                btnClose.Refresh();
            }
        }


        #region 预览流程

        /// <summary>
        /// 获取预览图片地址
        /// </summary>
        private string GetResult(LessionPreviewType previewType, User student, string packId)
        {
            string result = string.Empty;
            switch (previewType)
            {

                case LessionPreviewType.Examination://测试
                    var exam = ClassroomFacade.Instance.Lession.GetExamintionContent(packId);
                    result = ClassroomFacade.Instance.Lession.GetExaminationAnswerImagePath(student.UserId, packId);

                    break;
                case LessionPreviewType.TimelyQuestion://及时问答
                    if (ClassroomFacade.Instance.Lession.TimelyTestIsSubject(packId) == false)
                    {
                        string content = string.Empty;
                        // A fresh context serves each lookup, and the using block disposes it as
                        // soon as the single answer row has been read.
                        using (var db = new DataContext())
                        {
                            var timealyQuestionUser = db.TimelyQuestionUser.Where(t => t.UserID == student.UserId && t.TimelyQuestionRecordID == packId).FirstOrDefault();
                            content = timealyQuestionUser != null ? timealyQuestionUser.rpbk2 : string.Empty;
                        }
                        result = content;
                        break;
                    }
                    else
                    {
                        var testType = ClassroomFacade.Instance.Lession.GetTestType(packId);

                        // Test types 6 and 7 have a stored result path. Any other subject test
                        // derives its image from the student's .tbk file name, so x.tbk becomes
                        // x.jpg.
                        if (testType == 6 || testType == 7)
                        {

                            result = ClassroomFacade.Instance.Lession.GetTimelyTestResultPath(student.UserId, packId);

                        }
                        else
                        {
                            var filename = ClassroomFacade.Instance.Lession.GetTimelyTestSubjectFileName(student.UserId);
                            result = filename.Replace(".tbk", ".jpg");

                        }
                        break;
                    }


                case LessionPreviewType.Satisfaction://问卷调查
                    var filename1 = ClassroomFacade.Instance.Lession.GetProbeFileUrl(packId, student.UserId, ProbeType.TimelyAnswer);
                    // Replace swaps every .tbk in the string for .jpg, so the path points at an
                    // image with the same name.
                    result = filename1.Replace(".tbk", ".jpg");
                    break;
                case LessionPreviewType.Recognize://抢答
                    var filename2 = ClassroomFacade.Instance.Lession.GetActivityResult(packId, student.UserId);
                    result = filename2.Replace(".tbk", ".jpg");

                    break;
            }
            return result;
        }
        #endregion

    }
}
