/*
 * Shows one exam question at a time inside a scrollable panel and keeps each answer in memory so
 * it can be restored later. ShowQuestion looks the question up in the exam content and turns its
 * text into a mix of characters and decoded images for the title label. It then lays out option
 * buttons, numbered text boxes or a line-matching view, depending on the question type. Event
 * handlers write the learner's current answer into the answers dictionary, keyed by the question's
 * paqacloudnum. SwitchQuestion then reads the visible controls, or that dictionary for matching
 * questions, to build the Content submission record.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Objects.NewExamFormat;
using TraceBoard.UI.Controls;

namespace TraceBoard.UI.ExamControlNew
{
    /// <summary>
    /// 无线组卷考试界面
    /// </summary>
    public partial class UcExamNewPreview : UserControl
    {

        #region 实体

        /// <summary>
        /// 整场考试的内容
        /// </summary>
        private StudentExamintionContentNew _examContent;

        /// <summary>
        /// 当前问题
        /// </summary>
        private PaqaContentEntity _currentQuestion;

        /// <summary>
        /// 我的回答
        /// </summary>
        public ExamItemSubmitContent Content { get; set; }

        /// <summary>
        /// 配合UControlDrawLines 存储题目<题目ID，题目答案>
        /// </summary>
        public Dictionary<string, string> answers = new Dictionary<string, string>();

        /// <summary>
        /// 连线题容器
        /// </summary>
        public Dictionary<string, UControlDrawLines> DrawLinesViews = new Dictionary<string, UControlDrawLines>();


        #endregion

        int WM_SYSCOMMAND = 274;
        int SC_CLOSE = 61536;
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]  //从system32中的user32.dll中获取发送消息的函数PostMessage
        private static extern bool PostMessage(int hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// 构造函数
        /// </summary>
        public UcExamNewPreview()
        {
            // Both constructors turn on double-buffered user painting to cut flicker while
            // question controls are torn down and rebuilt. This constructor never sets
            // _examContent, so ShowQuestion and SwitchQuestion need the other one.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            InitializeComponent();
            DrawLinesViews.Clear();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="examContent">整场考试的内容</param>
        public UcExamNewPreview(StudentExamintionContentNew examContent)
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            // DoubleBuffered is a protected Control property, so reflection is the only way to
            // enable it on the flow panel from outside that class.
            flpQuestion.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(flpQuestion, true, null);
            _examContent = examContent;
            answers.Clear();
            DrawLinesViews.Clear();
        }

        /// <summary>
        /// 显示题目
        /// </summary>
        /// <param name="questionid">题标识</param>
        public void ShowQuestion(string questionid)
        {
            // Empties the title label before the new content is built, so the previous question's
            // text and images are not shown while the new list is parsed.
            lblTitleImage.ObjContent.Clear();
            lblTitleImage.Invalidate();

            // _currentQuestion is shared by every answer handler and by SwitchQuestion, so it must
            // be set before any option control can raise an event.
            PaqaContentEntity question = _examContent.GetQuestion(questionid);
            _currentQuestion = question;

            // Removes the previous question's option controls. The fill-in and choice layouts
            // below only add controls, so skipping this step would stack old and new options
            // together.
            InitFields(questionid + ".");

            // 题目内容
            List<object> objs = new List<object>();
            // Only the first paqamaincont entry is read here and everywhere else in the class, so
            // a question needs at least one entry.
            foreach (QaContentEntity n in question.paqamaincont[0].paqaitem.qamain)
            {
                // Strips &nbsp; entities and line feeds. Each remaining character becomes its own
                // list item, and each <img .../> tag becomes one Image item.
                string content = n.qamaincont.Replace("&nbsp;", "").Replace("\n", "");
                for (int i = 0; i < content.Length; i++)
                {
                    if (content[i] == '<')
                    {
                        // A '<' counts as an image tag only when the next three characters read
                        // "img" in any case. Any other '<' is kept as a plain character.
                        if (i + 3 < content.Length && content.Substring(i + 1, 3).ToLower() == "img")
                        {
                            int pos = content.IndexOf("/>", i);
                            string str = content.Substring(i, pos - i + 2);
                            // This equals the index of the last single quote minus the index of
                            // the first comma, minus one. That is the count of characters strictly
                            // between them. For <img src='data:image/png;base64,QUJD' />, it picks
                            // out QUJD. The second Substring then finds no comma, starts at 0 and
                            // keeps the same text.
                            int length = str.Length - str.IndexOf(',') - (str.Length - str.LastIndexOf('\'') + 1);
                            //长度为length，i开始
                            str = str.Substring(str.IndexOf(',') + 1, length);//从逗号到行结束的所有字符
                            //ABC,'data:image/jpeg;base64,/09/iasddadasdasda'
                            str = str.Substring(str.IndexOf(',') + 1, length);//从逗号到行结束的所有字符
                            // The base64 text is decoded into an Image and placed in the content
                            // list at the spot where the tag stood.
                            objs.Add(Common.Base64StringToImage(str));
                            i = pos + 1;
                        }
                        else
                        {
                            objs.Add(content[i]);
                        }
                    }
                    else
                    {
                        objs.Add(content[i]);
                    }

                }
            }
            // Assigning the whole list at once lets the label draw text and pictures in their
            // original order.
            lblTitleImage.ObjContent = objs;
            // The title panel is sized from the label's height once its content is set, plus a
            // 20-pixel margin. The option area docked below it then moves down to match.
            panTitle.Height = lblTitleImage.Height + 20;




            // The layout is chosen from paqamaintype. The answer handlers and SwitchQuestion
            // branch on paqaitem.qatype instead, so the two fields must agree for a question's
            // answer to be read the right way.
            switch (question.paqamaintype)
            {
                case (int)QuestionType.FillBank:   //题目类型为填空
                    FillBankQuestion(question);
                    break;
                case (int)QuestionType.Line:      //题目类型为连线
                    MatchQuestion(question);
                    break;
                default:
                    NormalQuestion(question);
                    break;
            }
        }

        /// <summary>
        /// 连线题
        /// </summary>
        /// <param name="entity">问题实体</param>
        private void MatchQuestion(PaqaContentEntity entity)
        {
            // isAdd records whether the matching view was created during this call. Rows are added
            // only then, so revisiting a question does not duplicate its rows, and the lines
            // already drawn are kept.
            bool isAdd = false;
            //判断连线控件是否包含连线题
            if (!DrawLinesViews.ContainsKey(entity.paqamaincont[0].paqacloudnum))
            {
                //如果没有，存储到连线题容器中
                UControlDrawLines cll = new UControlDrawLines();
                cll.Dock = DockStyle.Fill;
                // The view reports every change to its lines through AnswerEvent, which updates
                // the answers dictionary right away.
                cll.AnswerEvent += MatchAnswerEvent;
                DrawLinesViews.Add(entity.paqamaincont[0].paqacloudnum, cll);
                isAdd = true;
            }
            // Matching questions do not use the flow panel, so it is hidden and the cached view is
            // brought to the front of panMain instead.
            flpQuestion.Hide();
            // Only a newly created view is added to panMain. A cached view is already a child of
            // it and is only shown again.
            if (isAdd)
            {
                panMain.Controls.Add(DrawLinesViews[entity.paqamaincont[0].paqacloudnum]);
            }
            DrawLinesViews[entity.paqamaincont[0].paqacloudnum].Show();
            DrawLinesViews[entity.paqamaincont[0].paqacloudnum].BringToFront();
            DrawLinesViews[entity.paqamaincont[0].paqacloudnum].RefreshControl();
            DrawLinesViews[entity.paqamaincont[0].paqacloudnum].Focus();

            //循环显示内容
            foreach (ContentLineEntity line in entity.paqamaincont[0].paqaitem.qaitemlistline)
            {
                // qachoose is the row prefix. Appending each side's qasubchoosenum gives the left
                // and right item IDs passed to AddRow.
                string number = line.qachoose;
                // A row needs at least two sub-choices: index 0 is the left column and index 1 is
                // the right. Rows with fewer are skipped.
                if (line.qasubchoose.Count >= 2)
                {
                    List<object> leftObjs = new List<object>();
                    // The left side's content is parsed with the same character and image rules as
                    // the title, after first trimming surrounding whitespace.
                    string leftNo = number + line.qasubchoose[0].qasubchoosenum;
                    foreach (ContentEntity n in line.qasubchoose[0].qasubitem)
                    {
                        string content = n.qaitemcont.Trim().Replace("&nbsp;", "").Replace("\n", "");
                        for (int i = 0; i < content.Length; i++)
                        {
                            if (content[i] == '<')
                            {
                                if (i + 3 < content.Length && content.Substring(i + 1, 3).ToLower() == "img")
                                {
                                    int pos = content.IndexOf("/>", i);
                                    string str = content.Substring(i, pos - i + 2);
                                    int length = str.Length - str.IndexOf(',') - (str.Length - str.LastIndexOf('\'') + 1);
                                    //长度为length，i开始
                                    str = str.Substring(str.IndexOf(',') + 1, length);//从逗号到行结束的所有字符
                                    //ABC,'data:image/jpeg;base64,/09/iasddadasdasda'
                                    str = str.Substring(str.IndexOf(',') + 1, length);//从逗号到行结束的所有字符
                                    leftObjs.Add(Common.Base64StringToImage(str));
                                    i = pos + 1;
                                }
                                else
                                {
                                    leftObjs.Add(content[i]);
                                }
                            }
                            else
                            {
                                leftObjs.Add(content[i]);
                            }

                        }
                    }
                    List<object> rightObjs = new List<object>();
                    // The right side is built the same way from the second sub-choice.
                    string rightNo = number + line.qasubchoose[1].qasubchoosenum;
                    foreach (ContentEntity n in line.qasubchoose[1].qasubitem)
                    {
                        string content = n.qaitemcont.Trim().Replace("&nbsp;", "").Replace("\n", "");
                        for (int i = 0; i < content.Length; i++)
                        {
                            if (content[i] == '<')
                            {
                                if (i + 3 < content.Length && content.Substring(i + 1, 3).ToLower() == "img")
                                {
                                    int pos = content.IndexOf("/>", i);
                                    string str = content.Substring(i, pos - i + 2);
                                    int length = str.Length - str.IndexOf(',') - (str.Length - str.LastIndexOf('\'') + 1);
                                    //长度为length，i开始
                                    str = str.Substring(str.IndexOf(',') + 1, length);//从逗号到行结束的所有字符
                                    //ABC,'data:image/jpeg;base64,/09/iasddadasdasda'
                                    str = str.Substring(str.IndexOf(',') + 1, length);//从逗号到行结束的所有字符
                                    rightObjs.Add(Common.Base64StringToImage(str));
                                    i = pos + 1;
                                }
                                else
                                {
                                    rightObjs.Add(content[i]);
                                }
                            }
                            else
                            {
                                rightObjs.Add(content[i]);
                            }

                        }
                    }

                    // Each row's content is still parsed on a revisit but discarded, because the
                    // cached view already holds its rows.
                    if (isAdd)
                    {
                        DrawLinesViews[entity.paqamaincont[0].paqacloudnum].AddRow(leftNo, leftObjs, rightNo, rightObjs, true);
                    }
                }
            }
        }

        /// <summary>
        /// 填空题
        /// </summary>
        /// <param name="entity">问题实体</param>
        private void FillBankQuestion(PaqaContentEntity entity)
        {
            //隐藏连线题所有连线题
            foreach (KeyValuePair<string, UControlDrawLines> lines in DrawLinesViews)
            {
                // Every cached matching view is hidden but kept, so its lines survive when the
                // learner comes back to that question.
                lines.Value.Hide();
            }
            flpQuestion.Show();
            flpQuestion.BringToFront();
            // With no qans entry, no blank count is known, and the panel stays empty.
            if (entity.paqamaincont[0].paqaitem.qans.Count <= 0)
            {
                return;
            }
            // The first qans entry is used as a template, and each #GAP# marker in it separates
            // two blanks.
            string gap = entity.paqamaincont[0].paqaitem.qans[0].qaitemcont;
            Regex reg = new Regex("#GAP#");
            // For example, "a#GAP#b#GAP#c" has two markers, giving 3 text boxes numbered from
            // Common.GetSeq(1) to GetSeq(3).
            int blankCount = reg.Matches(gap).Count + 1;

            TextBox first = null;

            // Each blank is a panel holding a number label docked left and a text box that fills
            // the rest.
            for (int i = 1; i <= blankCount; i++)
            {
                Panel p = new Panel();
                p.Size = new Size(315, 45);

                Label label = new Label();
                label.Font = new Font("Times New Roman", 21, FontStyle.Regular, GraphicsUnit.Pixel);
                label.TextAlign = ContentAlignment.MiddleCenter;
                label.AutoSize = false;
                label.Size = new Size(54, 45);
                label.Dock = DockStyle.Left;
                label.Text = Common.GetSeq(i) + ".";

                TextBox txb = new TextBox();
                txb.Font = new Font("Times New Roman", 21, FontStyle.Regular, GraphicsUnit.Pixel);
                txb.Dock = DockStyle.Fill;
                txb.Multiline = true;
                txb.ScrollBars = ScrollBars.Vertical;
                txb.Size = new Size(362, 70);
                // A saved answer is split on #GAP#, and part i-1 goes into box i with the ^SPACE^
                // placeholder removed. For example, "x#GAP#^SPACE^" fills box 1 with x and leaves
                // box 2 empty.
                if (answers.ContainsKey(entity.paqamaincont[0].paqacloudnum))
                {
                    string[] arr = reg.Split(answers[entity.paqamaincont[0].paqacloudnum]);
                    txb.Text = arr[i - 1].Replace("^SPACE^", "");
                }
                // The handler is attached only after the saved text is restored, so restoring does
                // not immediately re-save the answer.
                txb.TextChanged += FillBankAnswerEvent;
                if (i == 1) first = txb;
                // The text box is added before the label so it sits in front in z-order. The label
                // then docks left first and the text box fills the space left over.
                p.Controls.Add(txb);
                p.Controls.Add(label);
                // The panel's Tag points at its text box. FillBankAnswerEvent and SwitchQuestion
                // find the blanks through this Tag, in panel order.
                p.Tag = txb;
                flpQuestion.Controls.Add(p);
            }
            // Focus goes to the first blank so the learner can type without clicking.
            if (first != null)
            {
                first.Focus();
            }
        }

        /// <summary>
        /// 普通题（非连线和填空）
        /// </summary>
        /// <param name="entity">问题实体</param>
        private void NormalQuestion(PaqaContentEntity entity)
        {
            // Choice questions also use the flow panel, so every matching view is hidden behind
            // it.
            foreach (KeyValuePair<string, UControlDrawLines> lines in DrawLinesViews)
            {
                lines.Value.Hide();
            }
            flpQuestion.Show();
            flpQuestion.BringToFront();
            //循环显示选项内容
            foreach (OptionsEntity n in entity.paqamaincont[0].paqaitem.qaitemlist)
            {
                // Each option's text and images are parsed with the same rules as the title.
                List<object> objs = new List<object>();
                foreach (ContentEntity m in n.qaitem)
                {
                    string content = m.qaitemcont.Replace("&nbsp;", "").Replace("\n", "");
                    for (int i = 0; i < content.Length; i++)
                    {
                        if (content[i] == '<')
                        {
                            if (i + 3 < content.Length && content.Substring(i + 1, 3).ToLower() == "img")
                            {
                                int pos = content.IndexOf("/>", i);
                                string str = content.Substring(i, pos - i + 2);
                                int length = str.Length - str.IndexOf(',') - (str.Length - str.LastIndexOf('\'') + 1);
                                str = str.Substring(str.IndexOf(',') + 1, length);
                                str = str.Substring(str.IndexOf(',') + 1, length);
                                objs.Add(Common.Base64StringToImage(str));
                                i = pos + 1;
                            }
                            else
                            {
                                objs.Add(content[i]);
                            }
                        }
                        else
                        {
                            objs.Add(content[i]);
                        }

                    }
                }
                // The option control type comes from qatype: check boxes for multiple choice,
                // radio buttons otherwise.
                ButtonBase item = CreateItemControl(entity.paqamaincont[0].paqaitem.qatype, objs);
                // The option letter in Tag is what the answer strings are made of, for saving,
                // restoring and submitting.
                item.Tag = n.qachoose;
                // Restoring is a substring test on the saved string. A saved "AC" re-checks
                // options A and C.
                if (answers.ContainsKey(entity.paqamaincont[0].paqacloudnum) && answers[entity.paqamaincont[0].paqacloudnum].Contains(item.Tag.ToString()))
                {
                    TraceRadioButton rtb = item as TraceRadioButton;
                    if (rtb != null)
                    {
                        // The handler is detached while Checked is set, so restoring a saved
                        // selection does not overwrite the stored answer.
                        rtb.CheckedChanged -= SelectAnswerEvent;
                        rtb.Checked = true;
                        rtb.CheckedChanged += SelectAnswerEvent;
                    }
                    TraceCheckBox ctb = item as TraceCheckBox;
                    if (ctb != null)
                    {
                        ctb.CheckedChanged -= SelectAnswerEvent;
                        ctb.Checked = true;
                        ctb.CheckedChanged += SelectAnswerEvent;
                    }
                }
                flpQuestion.Controls.Add(item);
            }
        }


        /// <summary>
        /// 连线题连线改变事件
        /// </summary>
        /// <param name="answer"> 选择的连线列表 </param>
        private void MatchAnswerEvent(Dictionary<string, string> answer)
        {
            // Builds one comma-separated string with one slot per matching row.
            string dragToAnswers = string.Empty;
            // The pairs are sorted by key first, which keeps the stored string independent of the
            // order the lines were drawn in.
            var answerArr1 = from entry in answer orderby entry.Key ascending select entry;
            answer = answerArr1.ToDictionary(pair => pair.Key, pair => pair.Value);

            //第 i 行
            dragToAnswers = "";
            // The row letters run A, B, C and so on, one per qaitemlistline entry. Each is matched
            // against the first character of a pair's key.
            char firstAnswer = 'A';
            for (int i = 0; i < _currentQuestion.paqamaincont[0].paqaitem.qaitemlistline.Count; i++)
            {
                // Only the first pair whose key starts with the row letter is used. If none is
                // found, the default pair has a null Key.
                KeyValuePair<string, string> f = answer.FirstOrDefault(s => s.Key.Substring(0, 1) == firstAnswer.ToString());
                if (i != 0)
                    dragToAnswers += ",";
                // For example, with two rows and lines {B1:2, A1:3}, the result is "A1-3,B1-2".
                // With only A1 drawn, it is "A1-3," and row B stays empty.
                if (f.Key != null)
                    dragToAnswers += f.Key + "-" + f.Value;
                else
                    dragToAnswers += (string)null ?? "";
                firstAnswer++;
            }
            // Each change overwrites the stored string for this question, so the dictionary always
            // holds the latest set of lines.
            answers[_currentQuestion.paqamaincont[0].paqacloudnum] = dragToAnswers;
        }



        /// <summary>
        /// 填空题编辑改变事件
        /// </summary>
        /// <param name="sender">来源</param>
        /// <param name="e">参数</param>
        private void FillBankAnswerEvent(object sender, EventArgs e)
        {
            // The whole answer is rebuilt from every blank on each keystroke, not only the box
            // that changed.
            string answer = string.Empty;
            int j = 0;

            // Only panels whose Tag is a TextBox count as blanks, and their order in the flow
            // panel sets the order of the parts.
            foreach (Control n in flpQuestion.Controls)
            {
                if (n is Panel && n.Tag != null)
                {
                    TextBox txb = n.Tag as TextBox;
                    if (txb != null)
                    {
                        // #GAP# is placed between parts, never before the first part, which
                        // mirrors how FillBankQuestion splits the string back.
                        if (j > 0)
                            answer += "#GAP#";
                        // An empty box is stored as ^SPACE^ so the saved string keeps one part per
                        // blank. For example, boxes "a", "", "c" give "a#GAP#^SPACE^#GAP#c".
                        if (string.IsNullOrEmpty(txb.Text))
                        {
                            answer += "^SPACE^";
                        }
                        else
                        {
                            answer += txb.Text;
                        }
                        j++;
                    }
                }
            }
            // Saved under the question's paqacloudnum, so reopening the question restores every
            // box.
            answers[_currentQuestion.paqamaincont[0].paqacloudnum] = answer;
        }

        /// <summary>
        /// 选择题作答改变事件
        /// </summary>
        /// <param name="sender">来源</param>
        /// <param name="e">参数</param>
        private void SelectAnswerEvent(object sender, EventArgs e)
        {
            // sender is the option control whose Checked state changed. Its Tag holds the option
            // letter.
            ButtonBase btn = sender as ButtonBase;
            string answer = string.Empty;
            // Single choice and true/false store one letter. Multiple choice stores every checked
            // letter.
            switch (_currentQuestion.paqamaincont[0].paqaitem.qatype)
            {
                case QuestionType.OneChoise:
                case QuestionType.Decide:
                    answer = btn.Tag.ToString();
                    break;
                // Every control in the flow panel is read as a CheckBox. Checked letters are
                // joined in display order, so A and C give "AC".
                case QuestionType.MultiChoise:
                    foreach (Control n in flpQuestion.Controls)
                    {
                        //多选
                        if ((n as CheckBox).Checked)
                        {
                            answer += n.Tag.ToString();
                        }
                    }
                    break;
                default:
                    answer = btn.Tag.ToString();
                    break;
            }

            // The stored string is what NormalQuestion later searches when the question is shown
            // again.
            answers[_currentQuestion.paqamaincont[0].paqacloudnum] = answer;
        }

        /// <summary>
        /// 重置fields
        /// </summary>
        /// <param name="questionid">题标识</param>
        private void InitFields(string questionid)
        {
            // Every option control and blank panel is removed, so the next layout starts from an
            // empty panel.
            List<Control> oldControls = flpQuestion.Controls.Cast<Control>().ToList();
            flpQuestion.Controls.Clear();
            foreach (Control c in oldControls)
            {
                c.Dispose();
            }
        }

        /// <summary>
        /// 切换题
        /// </summary>
        public void SwitchQuestion()
        {
            // Nothing is built before the first ShowQuestion call, and Content keeps whatever it
            // held before.
            if (_currentQuestion == null)
                return;
            // A new record is made on every call. Its answer is read from the on-screen controls,
            // except for matching questions.
            Content = new ExamItemSubmitContent();
            Content.Pauuid = _examContent.pauuid;
            // Pamaincode comes from looking the question up again by its paqacloudnum in the exam
            // content.
            Content.Pamaincode = _examContent.GetQuestion(_currentQuestion.paqamaincont[0].paqacloudnum).paqamainnum;
            Content.Paqanum = _currentQuestion.paqamaincont[0].paqanum;
            Content.Paqacloudnum = _currentQuestion.paqamaincont[0].paqacloudnum;
            Content.Answer = string.Empty;

            // This switch uses the same qatype values as SelectAnswerEvent, and the layout chosen
            // in ShowQuestion must match it for the casts below to find the expected controls.
            switch (_currentQuestion.paqamaincont[0].paqaitem.qatype)
            {
                // The first checked radio button's letter becomes the answer, and the loop stops
                // there. With none checked, Answer stays empty.
                case QuestionType.OneChoise:
                    //单选
                    foreach (Control control in flpQuestion.Controls)
                    {
                        if ((control as RadioButton).Checked)
                        {
                            Content.Answer = control.Tag.ToString();
                            break;
                        }
                    }
                    break;
                case QuestionType.Decide:
                    //判断
                    foreach (Control control in flpQuestion.Controls)
                    {
                        if ((control as RadioButton).Checked)
                        {
                            Content.Answer = control.Tag.ToString();
                            break;
                        }
                    }
                    break;
                // For multiple choice, every checked letter is appended in display order, for
                // example "BD".
                case QuestionType.MultiChoise:
                    //多选
                    foreach (Control control in flpQuestion.Controls)
                    {
                        if ((control as CheckBox).Checked)
                        {
                            Content.Answer += control.Tag.ToString();
                        }
                    }
                    break;
                // Blanks are encoded exactly as in FillBankAnswerEvent: #GAP# between parts and
                // ^SPACE^ for an empty box.
                case QuestionType.FillBank:
                    {
                        //填空
                        int j = 0;
                        foreach (Control n in flpQuestion.Controls)
                        {
                            if (n is Panel && n.Tag != null)
                            {
                                TextBox txb = n.Tag as TextBox;
                                if (txb != null)
                                {
                                    if (j > 0)
                                        Content.Answer += "#GAP#";
                                    if (string.IsNullOrEmpty(txb.Text))
                                    {
                                        Content.Answer += "^SPACE^";
                                    }
                                    else
                                    {
                                        Content.Answer += txb.Text;
                                    }
                                    j++;
                                }
                            }
                        }
                        break;
                    }
                // The drawn lines live inside UControlDrawLines, so the matching answer comes from
                // the answers dictionary.
                case QuestionType.Line:
                    {
                        if (_currentQuestion != null)
                        {
                            // If no line was ever drawn for this question, the answer is an empty
                            // string.
                            Content.Answer = answers.ContainsKey(_currentQuestion.paqamaincont[0].paqacloudnum)
                                ? answers[_currentQuestion.paqamaincont[0].paqacloudnum]
                                : "";
                        }
                        break;
                    }
                // Any other type is treated like single choice and read from radio buttons.
                default:
                    foreach (Control control in flpQuestion.Controls)
                    {
                        if ((control as RadioButton).Checked)
                        {
                            Content.Answer = control.Tag.ToString();
                            break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 创建控件
        /// </summary>
        /// <param name="type">控件类型，对应问题类型</param>
        /// <returns>产生的子控件</returns>
        private ButtonBase CreateItemControl(QuestionType type, List<object> content)
        {
            // Every option control is wired to SelectAnswerEvent, so each click updates the
            // answers dictionary.
            ButtonBase button = null;
            // True/false and any unlisted type get radio buttons. Multiple choice gets check
            // boxes.
            switch (type)
            {
                case QuestionType.Decide:
                    button = new TraceRadioButton();
                    (button as TraceRadioButton).Width = flpQuestion.Width;
                    (button as TraceRadioButton).ObjContent = content;
                    (button as TraceRadioButton).CheckedChanged += SelectAnswerEvent;
                    break;
                case QuestionType.MultiChoise:
                    button = new TraceCheckBox();
                    (button as TraceCheckBox).Width = flpQuestion.Width;
                    (button as TraceCheckBox).ObjContent = content;
                    (button as TraceCheckBox).CheckedChanged += SelectAnswerEvent;
                    break;
                default:
                    button = new TraceRadioButton();
                    (button as TraceRadioButton).Width = flpQuestion.Width;
                    (button as TraceRadioButton).ObjContent = content;
                    (button as TraceRadioButton).CheckedChanged += SelectAnswerEvent;
                    break;
            }

            // AutoSize is turned off so the width set to flpQuestion.Width holds, and each option
            // fills a whole row of the top-down flow panel.
            button.AutoSize = false;
            button.BackColor = Color.Transparent;
            button.Font = new Font("Times New Roman", 21, FontStyle.Regular, GraphicsUnit.Pixel);
            return button;
        }
    }
}
