/*
 * Shows classroom answer statistics as a horizontal bar chart and, on request, a grid of photos of
 * the students who gave one chosen answer. Each data set follows the same flow. An overall call
 * stores the statistics object and charts correct rates per question. A per-question call charts
 * each answer's share and remembers that question id. An answer lookup then matches the answer
 * content and passes its student list to the private ShowStudentTable. Timed tests skip the middle
 * step because one TestingQuestion holds the answers directly, and every display step hides
 * whichever of the chart and the photo panel it is not using.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using TraceBoard.Models.Objects;
using System.Windows.Forms.DataVisualization.Charting;
using TraceBoard.Internationality;
using TRACEBoard.Logger;
using TraceBoard.Models.Preview.Pages.Forms;
using TraceBoard.Models.Preview.Pages.Common;
using TraceBoard.Models.Preview.TeacherExam;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Data;
namespace TraceBoard.Models.Preview.Pages
{
    public partial class StatisticsForm : PreviewFormBase
    {
        private const int MAX_COLUMN_COUNT = 5;//statistics student image col max count

        /// <summary>
        /// Set only by ShowIntegralStatistics. The per-question chart and the exam answer lookup
        /// both read it, so that call must come first.
        /// </summary>
        private ExamintionStatistics examintionStatistics;
        /// <summary>
        /// Question id last charted by ShowSingleQuentionStatistics. ShowStudentTable(string)
        /// searches only this question, so the per-question chart must be shown before an answer is
        /// picked. The id is stored even when no question matched it.
        /// </summary>
        private string currExamQuestionId;//current check question
        /// <summary>
        /// Set by ShowTimeTestStatistics and searched by ShowTimeSingleStatistics.
        /// </summary>
        private TestingQuestion testingQuestion;//statistics testing    
        /// <summary>
        /// Homework counterpart of examintionStatistics. A null argument to HomeworkStatistics
        /// leaves the earlier value in place.
        /// </summary>
        private HomeworkStatistic homeworkStatistic;
        /// <summary>
        /// Set by HomeworkSingleStatistics and required, together with homeworkStatistic, by
        /// HomeworkShowStudentImage.
        /// </summary>
        private string currHomeworkQuestionId;

        /// <summary>
        /// Lets ShowSingleQuentionStatistics call itself again on the form's UI thread when it is
        /// called from another thread.
        /// </summary>
        public delegate void AyncShowSingleQuentionStatistics(string pquestionid);
        public StatisticsForm()
        {
            InitializeComponent();
            CheckForIllegalCrossThreadCalls = false;
            // Nothing is shown until one of the Show methods fills the chart or the photo panel.
            chart1.Visible = false;
            tlp_StudentImage.Visible = false;
            this.WindowState = FormWindowState.Maximized;
            chart1.BorderlineColor = Color.FromArgb(11579568);


            // Double buffering and painting only during WM_PAINT reduce flicker when the maximized
            // form and its stretched background are redrawn. ResizeRedraw repaints the whole
            // client area on every resize.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// True only after ShowIntegralStatistics and then ShowSingleQuentionStatistics have both
        /// run, which is what ShowStudentTable(string) relies on.
        /// </summary>
        public bool IsExamValidForNext()
        {
            if (examintionStatistics == null || this.currExamQuestionId == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public void ShowStudentTable(string rid)
        {
            // Every answer of the current question whose content equals rid sends its students to
            // the photo grid. Each call rebuilds the grid, so with duplicate contents the last
            // match stays on screen.
            foreach (var question in examintionStatistics.phomework)
            {
                if (question.pquestionid == currExamQuestionId)
                {
                    foreach (var answer in question.panswer)
                    {
                        if (answer.pcontent == rid)
                        {
                            ShowStudentTable(answer.pstudent);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 显示所有题目的统计
        /// </summary>
        /// <param name="_examintionStatistics"></param>
        public void ShowIntegralStatistics(ExamintionStatistics _examintionStatistics)
        {
            this.examintionStatistics = _examintionStatistics;
            // Clears every earlier series, including the designer's default one, so only the new
            // series is drawn.
            chart1.Series.Clear();
            // A category interval of 1 gives every question its own axis label, and unstaggered
            // labels stay on one line.
            chart1.ChartAreas[0].AxisX.IntervalAutoMode = IntervalAutoMode.FixedCount;
            chart1.ChartAreas[0].AxisY.IntervalOffset = (double)1.0f;
            chart1.ChartAreas[0].AxisX.Interval = (double)1.0f;

            chart1.ChartAreas[0].AxisX.LabelStyle.IsStaggered = false;

            // The series name comes from the localized resources and is what the legend shows.
            Series s = chart1.Series.Add(ResourceCulture.Instance.GetString("preview_title_002"));
            s.ChartType = SeriesChartType.Bar;
            s.YValueType = ChartValueType.String;
            s.LabelBackColor = Color.Transparent;
            s.BackSecondaryColor = Color.FromArgb(255, 108, 0);
            s.Color = Color.FromArgb(255, 108, 0);
            s.Font = new Font(s.Font.FontFamily, 18.0f);

            // index counts points from 1, so index - 1 is the point just added and gets its
            // percentage label. For example, a prightscale of 75 is labelled 75%.
            int index = 1;
            // Questions are added last to first because a bar chart draws its first point at the
            // bottom of the vertical category axis. Reversing the order puts the first question at
            // the top.
            foreach (ExaminationQuestion item in examintionStatistics.phomework.Reverse<ExaminationQuestion>())
            {
                s.Points.AddXY(item.pquestion, item.prightscale);
                s.Points[index - 1].Label = item.prightscale + "%";
                index++;
            }
            tlp_StudentImage.Visible = false;
            chart1.Visible = true;
            // Invalidate only queues a repaint, unlike the Refresh used by the other Show methods.
            Invalidate();
        }

        /// <summary>
        /// 显示指定题目的统计
        /// </summary>
        /// <param name="pquestionid"></param>
        public void ShowSingleQuentionStatistics(string pquestionid)
        {
            // Off the UI thread, the call is sent through Invoke, which blocks until the UI thread
            // has run this same method with the same id.
            if (this.InvokeRequired)
            {
                AyncShowSingleQuentionStatistics ayncstatistics = new AyncShowSingleQuentionStatistics(ShowSingleQuentionStatistics);
                this.Invoke(ayncstatistics, new object[] { pquestionid });
            }
            else
            {
                // Without overall exam statistics, the chart keeps its old series and no question
                // id is recorded, but the chart is still made visible below.
                if (examintionStatistics != null)
                {
                    chart1.Series.Clear();

                    Series s = chart1.Series.Add(ResourceCulture.Instance.GetString("preview_title_002"));
                    s.ChartType = SeriesChartType.Bar;
                    s.BorderColor = System.Drawing.Color.Blue;
                    s.YValueType = ChartValueType.String;
                    s.LabelBackColor = Color.Transparent;
                    s.BackSecondaryColor = Color.FromArgb(255, 108, 0);
                    s.Color = Color.FromArgb(255, 108, 0);
                    s.Font = new Font(s.Font.FontFamily, 18.0f);
                    foreach (var item in examintionStatistics.phomework)
                    {
                        // Question ids are compared by string value.
                        if (pquestionid == item.pquestionid || pquestionid.Equals(item.pquestionid))
                        {
                            int index = 0;
                            // Answers are walked from the end to give the same top-to-bottom order
                            // as the overall chart. index starts at 0 for the matched question and
                            // labels the point just added.
                            for (int i = item.panswer.Count - 1; i >= 0; i--)
                            {
                                ExaminationAnswer examinationAnswer = item.panswer[i];
                                s.Points.AddXY(examinationAnswer.pcontent_text, examinationAnswer.pscale);
                                s.Points[index].Label = examinationAnswer.pscale + "%";
                                index++;
                            }
                        }
                    }
                    currExamQuestionId = pquestionid;
                }
                tlp_StudentImage.Visible = false;
                chart1.Visible = true;
                Invalidate();
            }
        }

        /// <summary>
        /// Charts the single question of a timed test, one bar per answer with its share in
        /// percent, and keeps the question for ShowTimeSingleStatistics.
        /// </summary>
        public void ShowTimeTestStatistics(TestingQuestion _testingQuestion)
        {
            this.testingQuestion = _testingQuestion;
            chart1.Series.Clear();
            Series s = chart1.Series.Add(ResourceCulture.Instance.GetString("preview_title_003"));
            chart1.ChartAreas[0].AxisX.Interval = 1.0f;
            s.ChartType = SeriesChartType.Bar;
            s.BorderColor = System.Drawing.Color.Blue;
            s.YValueType = ChartValueType.String;
            // PixelPointWidth fixes every bar at 30 pixels thick, however many answers there are.
            s["PixelPointWidth"] = "30";
            s.LabelBackColor = Color.Transparent;
            s.BackSecondaryColor = Color.FromArgb(255, 108, 0);
            s.Color = Color.FromArgb(255, 108, 0);
            s.Font = new Font(s.Font.FontFamily, 18.0f);
            int index = 0;
            // Reverse order keeps the first answer at the top of the chart.
            for (int i = testingQuestion.panswer.Count - 1; i >= 0; i--)
            {
                TestingAnswer answer = testingQuestion.panswer[i];
                s.Points.AddXY(answer.pcontent, answer.pscale);
                s.Points[index].Label = answer.pscale + "%";
                index++;
            }

            tlp_StudentImage.Visible = false;
            chart1.Visible = true;
            // Refresh repaints at once instead of waiting for the message loop.
            Refresh();
        }

        public void ShowTimeSingleStatistics(string rid)
        {
            // With no charted test, or with a null or empty answer, a localized notice is shown
            // instead and the current view is left as it is.
            if (testingQuestion == null || rid == null || rid.Equals(""))
            {
                MessageBox.Show(ResourceCulture.Instance.GetString("preview_message_002"));
                return;
            }
            else
            {
                // Answers are matched on pcontent, and the photo grid of the last match stays on
                // screen.
                foreach (var answer in testingQuestion.panswer)
                {
                    if (answer.pcontent == rid)
                    {
                        ShowStudentTable(answer.pstudent);
                    }
                }
            }
        }

        public void HomeworkStatistics(HomeworkStatistic _homeworkStatistic)
        {
            // A null statistic returns at once and leaves the current chart and the earlier
            // homeworkStatistic untouched.
            if (_homeworkStatistic == null)
            {
                return;
            }
            this.homeworkStatistic = _homeworkStatistic;
            chart1.Series.Clear();
            chart1.ChartAreas[0].AxisX.IntervalAutoMode = IntervalAutoMode.FixedCount;
            chart1.ChartAreas[0].AxisY.IntervalOffset = 1.0f;
            chart1.ChartAreas[0].AxisX.Interval = 1.0f;
            Series s = chart1.Series.Add(ResourceCulture.Instance.GetString("preview_title_004"));
            s.ChartType = SeriesChartType.Bar;
            s.BorderColor = System.Drawing.Color.Blue;
            s.YValueType = ChartValueType.String;
            s.YValuesPerPoint = 1;
            s.LabelBackColor = Color.Transparent;
            s.BackSecondaryColor = Color.FromArgb(255, 108, 0);
            s.Color = Color.FromArgb(255, 108, 0);
            s.Font = new Font(s.Font.FontFamily, 18.0f);
            // Uses the same last-to-first order and 1-based index as ShowIntegralStatistics, so
            // index - 1 is the point just added.
            int index = 1;
            //反序
            foreach (Question item in homeworkStatistic.phomework.Reverse<Question>())
            {
                s.Points.AddXY(item.pquestion, item.prightscale);
                s.Points[index - 1].Label = item.prightscale + "%";
                index++;
            }
            tlp_StudentImage.Visible = false;
            chart1.Visible = true;
            Refresh();
        }

        public void HomeworkSingleStatistics(string rid)
        {
            
            // Without homework statistics, only an error is logged, and the chart is still made
            // visible with the series it already had.
            if (homeworkStatistic != null )
            {
                chart1.Series.Clear();
                Series s = chart1.Series.Add(ResourceCulture.Instance.GetString("preview_title_005"));
                s.ChartType = SeriesChartType.Bar;
                s.BorderColor = System.Drawing.Color.Blue;
                s.YValueType = ChartValueType.String;
                s.LabelBackColor = Color.Transparent;
                s.BackSecondaryColor = Color.FromArgb(255, 108, 0);
                s.Color = Color.FromArgb(255, 108, 0);
                s.Font = new Font(s.Font.FontFamily, 18.0f);
                // Matching and reverse order work as in ShowSingleQuentionStatistics. rid is kept
                // as the current homework question even if nothing matched.
                foreach (Question question in homeworkStatistic.phomework)
                {
                    if (rid == question.pquestionid || rid.Equals(question.pquestionid))
                    {
                        int index = 0;
                        for (int i = question.panswer.Count - 1; i >= 0; i--)
                        {
                            var item = question.panswer[i];
                            s.Points.AddXY(item.pcontent_text, item.pscale);
                            s.Points[index].Label = item.pscale + "%";
                            index++;
                        }
                    }
                }
                currHomeworkQuestionId = rid;
            }
            else
            {
                Logger.Instance.Error("找不到对应的作业内容");
            }
            tlp_StudentImage.Visible = false;
            chart1.Visible = true;
            Refresh();
        }

        public void HomeworkShowStudentImage(string rid)
        {
            // Needs both the homework statistics and a question picked through
            // HomeworkSingleStatistics; otherwise only an error is logged.
            if (homeworkStatistic != null && currHomeworkQuestionId != null)
            {
                foreach (var question in homeworkStatistic.phomework)
                {
                    if (question.pquestionid == currHomeworkQuestionId)
                    {
                        foreach (var answer in question.panswer)
                        {
                            if (answer.pcontent==rid)
                            {
                                ShowStudentTable(answer.pstudent);
                            }
                        }
                    }
                }
            }
            else
            {
                Logger.Instance.Error("找不到对应的作业内容");
            }
        }

        /// <summary>
        /// 根据学生内容分配窗体大小
        /// </summary>
        /// <param name="students"></param>
        private void ShowStudentTable(List<Student> students)
        {
            // Hides the chart and rebuilds the panel from scratch, so each call replaces the
            // students shown before.
            chart1.Visible = false;
            for (int c = tlp_StudentImage.Controls.Count - 1; c >= 0; c--)
            {
                tlp_StudentImage.Controls[c].Dispose();
            }
            tlp_StudentImage.Controls.Clear();
            int studentCount = students.Count;
            // The panel is first sized to the screen minus fixed margins, because ReLayout derives
            // the cell size from its client area.
            tlp_StudentImage.Width = Screen.PrimaryScreen.Bounds.Width - 80;
            tlp_StudentImage.Height = Screen.PrimaryScreen.Bounds.Height - 240;
            int row, col;
            int itemWidth, itemHeight;
            ReLayout(studentCount, out row, out col, out itemWidth, out itemHeight);

            // A single row shrinks the panel to fit its cells. On a 1920x1080 screen with 3
            // students, the panel starts at 1840x840 and ReLayout gives 3 columns of 306x420. The
            // panel then becomes 3*306+30 = 948 wide and 430 high.
            if (row == 1)
            {
                tlp_StudentImage.Width = (col * itemWidth) + col * 10;
                tlp_StudentImage.Height = (row * itemHeight) + row * 10;
            }
            // Centers the panel on the primary screen. In the example above, that is (1920-948)/2
            // = 486 across and (1080-430)/2 = 325 down.
            tlp_StudentImage.Location = new Point((Screen.PrimaryScreen.Bounds.Width - tlp_StudentImage.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - tlp_StudentImage.Height) / 2);
            for (int i = 0; i < studentCount; i++)
            {
                StudentImage control = new StudentImage();
                // A 10-pixel margin on each side, plus a control 20 pixels smaller than the cell,
                // makes each photo take up exactly one cell of the flow layout.
                control.Margin = new System.Windows.Forms.Padding(10);
                control.Width = itemWidth - 20;
                control.Height = itemHeight - 20;
                User user = ClassroomFacade.Instance.ClassRoom.GetStudent(students[i].pstudentid);
                if (user.HasPhoto)
                {
                    try
                    {
                        // A stored photo is loaded only in remote class mode when the local file
                        // exists. Every other case, and any load error, falls back to the default
                        // image for the student's gender.
                        if (ClassConfig.Instance.ClassMode == ClassMode.Remote && File.Exists(user.PhotoLocalPath))
                        {
                            using (Image img = Image.FromFile(user.PhotoLocalPath))
                            {
                                // The whole photo is passed to CutEllipseImage at its own size.
                                Image image = TraceBoard.Models.ClassModel.Utility.Common.CutEllipseImage(img, new System.Drawing.Rectangle(0, 0, img.Width, img.Height), new Size(img.Width, img.Height));
                                control.SetImage(image, user.UserName);
                            }
                        }
                        else
                        {
                            control.SetImage(this.GetDefaultImage((GenderType)user.Gender), user.UserName);
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Instance.Error("StatisticsForm::ShowStudentTable error={0}", exception);
                        control.SetImage(this.GetDefaultImage((GenderType)user.Gender), user.UserName);
                    }
                }
                else
                {
                    control.SetImage(this.GetDefaultImage((GenderType)user.Gender), user.UserName);
                }
                tlp_StudentImage.Controls.Add(control);
            }
            tlp_StudentImage.Visible = true;
            Refresh();
        }

        /// <summary>
        /// 重新调整布局
        /// </summary>
        /// <param name="count"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        private void ReLayout(int count, out int row, out int col, out int width, out int height)
        {
            int tlp_width;
            int tlp_height;
            Rectangle rect = this.tlp_StudentImage.ClientRectangle;
            tlp_width = rect.Width;
            tlp_height = this.tlp_StudentImage.ClientRectangle.Height;

            // Columns grow until count / col no longer exceeds col, which gives a near-square
            // grid, and one more column is added when count is not a multiple of col. For example,
            // 7 students stop at 3 columns, become 4 columns and need 2 rows, while 9 students
            // give 3 by 3.
            col = 1;
            while (count / col > col)
            {
                col++;
            }
            if (count % col != 0)
            {
                col += 1;
            }

            // Rows round up so every student gets a cell. Zero students would give 0 rows, which
            // is raised to 1 so the division below never divides by zero.
            row = count / col;
            if (count % col != 0)
            {
                row += 1;
            }
            if (row == 0)
            {
                row = 1;
            }

            width = tlp_width / col;
            height = tlp_height / row;
            // A single row is halved in both directions so a few students don't fill the whole
            // area. For example, 3 students in an 1840x840 area get 306x420 cells instead of
            // 613x840.
            if (row == 1)
            {
                width = width / 2;
                height = height / 2;
            }
        }

        /// <summary>
        /// 获取默认的头像
        /// </summary>
        /// <param name="gender">性别</param>
        /// <returns>图像</returns>
        private Image GetDefaultImage(GenderType gender)
        {
            // Any gender other than womanType, including unexpected values, gets the boy image.
            Image image = PreviewResource.girl_big;
            if (gender != GenderType.Female)
            {
                image = PreviewResource.boy_big;
            }
            return image;
        }

        private void StatisticsForm_Load(object sender, EventArgs e)
        {
            TraceBoard.Models.Preview.Native.Win32API.UniteShowWindow(this.Handle);
        }
    }
}
