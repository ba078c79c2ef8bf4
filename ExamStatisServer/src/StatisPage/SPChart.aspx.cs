/*
 * Builds a per-student score sheet for the current lesson and paper. It takes the newest exam
 * definition and turns each student's answers into a score, a rounded accuracy percentage and one
 * entry per question. Students with no answer record are scored from per-question item rows
 * instead. LoadData sorts the students by accuracy and hands them to InitGridView, which stores
 * the flattened question list in ExamItems before binding the grid. Binding fires
 * GridView1_RowCreated, which builds a two-row header whose cell IDs encode question, column and
 * correct answer. InitGridView then parses those IDs back to colour each student's answer cells.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ExamStatisServer.Objects.Model;
using ExamStatisServer.Utility;
using ExamStatisServer.Data;
using ExamStatisServer.Data.Model;
using ExamStatisServer.Request.Model;
using ExamStatisServer.Data.Object;

namespace ExamStatisServer.StatisPage
{
    /// <summary>
    /// 统计页面生成
    /// </summary>
    public partial class SPChart : System.Web.UI.Page
    {
        /// <summary>
        /// Localized labels filled in InitializeCulture; nameText and accuracyText label the first
        /// two header cells, and the others are not read in this class.
        /// </summary>
        public string reportCardText = string.Empty;
        public string clickNameHintText = string.Empty;
        public string accuracyText = string.Empty;
        public string nameText = string.Empty;
        public string expandAnswerText = string.Empty;
        public string collapseAnswerText = string.Empty;

        /// <summary>
        /// 题型集合
        /// </summary>
        List<ExamItemInfo> ExamItems = new List<ExamItemInfo>();

        /// <summary>
        /// Reads the resource strings only after base.InitializeCulture has run, so the lookup uses
        /// the culture chosen for this request.
        /// </summary>
        protected override void InitializeCulture()
        {
            //根据页面语言切换来重载字符串

            base.InitializeCulture();

            this.reportCardText = Resources.Resource.String23;
            this.clickNameHintText = Resources.Resource.String24;
            this.accuracyText = Resources.Resource.String2;
            this.nameText = Resources.Resource.String15;
            this.expandAnswerText = Resources.Resource.String29;
            this.collapseAnswerText = Resources.Resource.String30;

        }

        /// <summary>
        /// There is no IsPostBack check, so the data is reloaded and the grid rebound on every
        /// request, including the postback raised by a name button.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            LoadData(Page.Response);
        }

        /// <summary>
        ///  加载数据
        /// </summary>
        private void LoadData(HttpResponse response)
        {
            // Collects one StudentScore per student from both sources below; its order later
            // decides which grid row belongs to which student.
            List<StudentScore> allStuScore = new List<StudentScore>();
            // Reassigned on each answer record, so after the loop it holds the last parse result,
            // which may be null.
            StudentExamintionAnswerNew answer = null;
            StudentExamintionContentNew examContent = null;
            using (DataContext dc = new DataContext())
            {
                // Set from the first level's first content entry; if it stays 0, every student's
                // ratio stays 0.
                double totalScore = 0;
                // Only the newest exam record (largest time) for the current lesson and paper is
                // used.
                var examData = dc.ExamData.Where(e => e.lessonid == Config.Instance.CurrentLessionId && e.paperid == Config.Instance.CurrentPaperId).OrderByDescending(e => e.time).FirstOrDefault();
                if (examData == null)
                {
                    // Returning here, or after a failed parse below, skips InitGridView, so the
                    // grid is never bound and the page renders without rows.
                    return;
                }
                examContent = Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(examData.exampath);
                if (examContent == null)
                {
                    return;
                }
                //总分
                totalScore = Double.Parse(examContent.palevel[0].pacont[0].pamainallscore);

                // Materialized once, because it is used both for scoring and for finding which
                // students have no answer record.
                var ans = dc.AnswerData.Where(an => an.lessonid == Config.Instance.CurrentLessionId && an.paperid == Config.Instance.CurrentPaperId).ToList();
                foreach (var an in ans.ToList())
                {
                    // A record whose JSON fails to parse is skipped; that student is also absent
                    // from the fallback list below, because an answer record exists for them.
                    answer = Common.Instance.ParserTestingJsonObject<StudentExamintionAnswerNew>(an.answerpath);
                    if (answer == null)
                    {
                        continue;
                    }
                    StudentScore stuScore = new StudentScore();
                    stuScore.studentid = answer.anstuid;
                    stuScore.studentname = answer.aname;
                    stuScore.rightItems = new List<SelectItems>();
                    double Score = 0;
                    foreach (var ansmain in answer.ans)
                    {
                        foreach (var item in ansmain.anmainitem)
                        {
                            foreach (var i in item.anpaqamainitem)
                            {
                                // The item score comes from the exam definition, given the
                                // question's cloud number and the student's answer text.
                                double CurScore = Common.Instance.GetItemScore(examContent, i.anpaqacloudnum, i.ancont);
                                Score += CurScore;
                                // itemNum is "main.sub", the same form as the header cell IDs,
                                // which is how InitGridView matches answers to columns; a null
                                // right flag is stored as 0.
                                stuScore.rightItems.Add(new SelectItems()
                                {
                                    itemNum = item.anpaqamainnum + "." + i.anpaqanum,
                                    cont = i.ancont,
                                    isRight = i.anisright == null ? 0 : i.anisright.Value,
                                    type = item.anpaqamaintype
                                });
                            }
                        }
                    }
                    double rightRatio = 0;
                    if (totalScore != 0)
                    {
                        // Rounded to two decimals before scaling, e.g. Score 30 of totalScore 40
                        // gives 0.75, which becomes right = 75.
                        rightRatio = Math.Round(Score / totalScore, 2);
                    }
                    stuScore.right = (int)(rightRatio * 100);
                    allStuScore.Add(stuScore);
                }

                var list = dc.Students.Where(s => s.lessonid == Config.Instance.CurrentLessionId && s.paperid == Config.Instance.CurrentPaperId).ToList();
                // Students listed for this lesson and paper whose studentid matches no answer
                // record's stuid.
                List<Students> nostudents = list.Where(stu => !ans.Where(item => stu.studentid == item.stuid).Any()).ToList();
                foreach (var stu in nostudents)
                {
                    StudentScore stuScore = new StudentScore();
                    stuScore.studentid = stu.studentid;
                    stuScore.studentname = stu.studentname;
                    stuScore.rightItems = new List<SelectItems>();
                    double Score = 0;
                    foreach (PaLevelEntity lev in examContent.palevel)
                    {
                        foreach (PaContentEntity pac in lev.pacont)
                        {
                            foreach (PaqaContentEntity paqa in pac.paqacont)
                            {
                                foreach (PaqaMainContentEntity pmce in paqa.paqamaincont)
                                {
                                    double CurScore = 0;
                                    string item = "";
                                    // 2 marks a question with no item row, so it counts as neither
                                    // right nor wrong; cont stays empty and the score stays 0.
                                    int isRight = 2;
                                    // One query per student and question, matched on the
                                    // question's cloud id; only the first matching row is used.
                                    ItemData iData = dc.ItemData.Where(id => id.studentid == stu.studentid && id.paperquestionid == pmce.paqacloudnum).FirstOrDefault();
                                    if (iData != null)
                                    {
                                        CurScore = Common.Instance.GetItemScore(examContent, iData.paperquestionid, iData.paperoption);
                                        item = iData.paperoption;
                                        isRight =  Common.Instance.ItemIsRight(examContent, iData.paperquestionid, iData.paperoption)?1:0;
                                    }
                                    Score += CurScore;
                                    stuScore.rightItems.Add(new SelectItems()
                                    {
                                        itemNum = paqa.paqamainnum + "." + pmce.paqanum,
                                        cont = item,
                                        isRight = isRight,
                                        type = paqa.paqamaintype
                                    });
                                }
                            }
                        }
                    }
                    double rightRatio = 0;
                    if (totalScore != 0)
                    {
                        rightRatio = Math.Round(Score / totalScore, 2);
                    }
                    stuScore.right = (int)(rightRatio * 100);
                    allStuScore.Add(stuScore);
                }

            }
            // Sorted descending by accuracy; InitGridView assumes grid row i shows stuScores[i],
            // so this order must match the bound table.
            allStuScore = allStuScore.OrderByDescending(r => r.right).ToList();
            InitGridView(allStuScore, answer, examContent);
        }


        /// <summary>
        /// Binds one row per student, adds one unbound column per answer cell, and colours those
        /// cells after binding. The answer parameter is not read here.
        /// </summary>
        private void InitGridView(List<StudentScore> stuScores, StudentExamintionAnswerNew answer, StudentExamintionContentNew examContent)
        {
            #region 初始化
            //初始化数据 学生卷不填空
            DataTable table = new DataTable();
            // Only the accuracy value goes into the table; the name is set on each row's button
            // after binding.
            table.Columns.Add("正确率");
            for (int i = 0; i < stuScores.Count; i++)
            {
                DataRow dr = table.NewRow();
                dr["正确率"] = stuScores[i].right;
                table.Rows.Add(dr);
            }

            // Flattens every level, content and question of the exam into one ordered list, the
            // same traversal order used for the header.
            List<ExamItemInfo> Exams = new List<ExamItemInfo>();
            foreach (PaLevelEntity plEntity in examContent.palevel)
            {
                foreach (PaContentEntity pcEntity in plEntity.pacont)
                {
                    foreach (PaqaContentEntity pqcEntity in pcEntity.paqacont)
                    {
                        foreach (PaqaMainContentEntity pqmce in pqcEntity.paqamaincont)
                        {
                            ExamItemInfo pcItem = new ExamItemInfo();

                            pcItem.paperid = examContent.pauuid;   //试卷云id
                            pcItem.papermainnum = pqcEntity.paqamainnum;    //试卷大题序号
                            pcItem.paperquestionnum = pqmce.paqanum;        //试卷题目序号
                            pcItem.paperquestionid = pqmce.paqacloudnum; //题目云id
                            // Only the first correct-answer entry is kept as the expected answer;
                            // an empty qans list would throw here.
                            pcItem.qans = pqmce.paqaitem.qans[0].qaitemcont; //题目正确选项
                            pcItem.type = pqcEntity.paqamaintype;             //题型
                            pcItem.qaitemlist = new List<OptionsEntity>();
                            pcItem.qaitemlist = pqmce.paqaitem.qaitemlist;

                            Exams.Add(pcItem);
                        }
                    }
                }
            }
            // Must be assigned before DataBind, because GridView1_RowCreated builds the header
            // from this field while binding.
            ExamItems = Exams;

            //动态添加列
            for (int c = this.GridView1.Columns.Count - 1; c >= 0; c--)
            {
                // Walks backwards so RemoveAt does not shift unvisited columns; it drops
                // BoundFields with no DataField, which are the kind added below on earlier binds,
                // and keeps bound ones.
                BoundField oldField = this.GridView1.Columns[c] as BoundField;
                if (oldField != null && string.IsNullOrEmpty(oldField.DataField))
                {
                    this.GridView1.Columns.RemoveAt(c);
                }
            }
            foreach (var item in Exams)
            {//判断题型，对错题型添加2列
                // Right/wrong-style types get two cells (√ and ×); any other type gets one cell
                // per option, e.g. a four-option question adds four columns. The header code must
                // produce the same counts.
                if (item.type == (int)ExamType.EnumMultiChoiceTems || item.type == (int)ExamType.EnumMultiPleaseChoiceItems || item.type == (int)ExamType.EnumJudgeExam || item.type == (int)ExamType.EnumMatchingItems)
                {
                    BoundField bf1 = new BoundField();
                    this.GridView1.Columns.Add(bf1);
                    BoundField bf2 = new BoundField();
                    this.GridView1.Columns.Add(bf2);
                }
                else
                {//其余题型添加选项数目列
                    foreach (var q in item.qaitemlist)
                    {
                        BoundField boundField = new BoundField();
                        this.GridView1.Columns.Add(boundField);
                    }

                }


            }
            // DataBind raises RowCreated for the header, which rebuilds the header cells and their
            // IDs that the loop below reads.
            this.GridView1.DataSource = table;
            this.GridView1.DataBind();

            //添加按钮控件
            for (int i = 0; i < stuScores.Count; i++)
            {
                // Each row's button shows the student's name and takes the student id as its ID,
                // which ShowExam reads back.
                Button btn = (Button)this.GridView1.Rows[i].FindControl("btnName");
                btn.Text = stuScores[i].studentname;
                btn.ID = stuScores[i].studentid;
                #endregion
                // Declared per row, not per cell, so the result computed in a multiple-choice √
                // column is still set when the following × column of the same question is checked.
                bool isRightItem = true;
                for (int j = 0; j < this.GridView1.HeaderRow.Cells.Count; j++)
                {
                    // Only second-row header cells get an ID, shaped "main.sub#column#answer",
                    // e.g. "1.2#B#C"; the name, accuracy and spanning question cells have none and
                    // are skipped.
                    string cellName = this.GridView1.HeaderRow.Cells[j].ID;
                    if (cellName != null)
                    {
                        string[] cellnames = cellName.Split('#');
                        string paperquestionnum = string.Empty;
                        string itemnum = string.Empty;
                        string itemcont = string.Empty;
                        // A × cell ID "1.2#×#" still splits into three parts, the last empty, so
                        // itemcont is "" for × columns.
                        if (cellnames.Length >= 3)
                        {
                            paperquestionnum = cellnames[0];
                            itemnum = cellnames[1];
                            itemcont = cellnames[2];
                        }

                        foreach (var item in stuScores[i].rightItems)
                        {

                            // Each header cell is compared against every one of the student's
                            // items; only the item whose itemNum equals the cell's question number
                            // can colour it.
                            if ((item.type == (int)ExamType.EnumMultiChoiceTems || item.type == (int)ExamType.EnumMultiPleaseChoiceItems || item.type == (int)ExamType.EnumJudgeExam || item.type == (int)ExamType.EnumMatchingItems) && item.itemNum == paperquestionnum)
                            {//对错列题型

                                // Multiple-choice answers are compared as sets of ';'-separated
                                // options, not as exact strings.
                                if (item.type == UQustionType.MultipleChoice)
                                {//多项选择题
                                    if (itemnum == "√")
                                    {
                                        //answer恒为字符串类型
                                        // 学生多选可能有空格或者最后以;结尾
                                        if (!string.IsNullOrEmpty(item.cont) && item.cont.Substring(item.cont.Length - 1) == ";")
                                        {//除结尾分号
                                            // Removes one trailing ';' from the stored item text
                                            // itself, so later columns see the shortened answer,
                                            // e.g. "A;C;" becomes "A;C".
                                            item.cont = item.cont.Substring(0, item.cont.Length - 1);
                                        }
                                        if (string.IsNullOrEmpty(item.cont))
                                        {
                                            item.cont = string.Empty;
                                        }
                                        if (string.IsNullOrEmpty(itemcont))
                                        {
                                            itemcont = string.Empty;
                                        }
                                        // Example: student "A;C" and correct "C;A" split to two
                                        // parts each, every student part is in the correct set, so
                                        // the answer counts as right whatever the order.
                                        string[] selectitem = item.cont.Split(';');
                                        string[] rightitem = itemcont.Split(';');
                                        // A different option count is wrong at once, e.g. "A"
                                        // against "A;C".
                                        if (selectitem.Length == rightitem.Length)
                                        {//不考虑多选题选项顺序
                                            bool allMatch = true;
                                            foreach (var sitem in selectitem)
                                            {
                                                if (!rightitem.Contains(sitem))
                                                {
                                                    isRightItem = false;
                                                    allMatch = false;
                                                    break;
                                                }
                                            }
                                            if (allMatch)
                                            {//如果没进入的话所有的答案一致
                                                isRightItem = true;
                                            }
                                            else
                                            {
                                                isRightItem = false;
                                            }
                                        }
                                        else
                                        {//answer.length不等于 rightanswer.length
                                            isRightItem = false;
                                        }

                                        // Subtracting ExamItems.Count skips the spanning question
                                        // cells in the header. For one √/× question and one
                                        // four-option question, the header is [name, accuracy, Q1,
                                        // Q2, √, ×, A, B, C, D], so √ at 4 maps to body cell 2.
                                        if (isRightItem && itemnum == "√")
                                        {
                                            this.GridView1.Rows[i].Cells[j - ExamItems.Count].BackColor = System.Drawing.Color.FromArgb(0, 255, 0);
                                        }
                                        else if (itemnum == "×" && !isRightItem)
                                        {
                                            this.GridView1.Rows[i].Cells[j - ExamItems.Count].BackColor = System.Drawing.Color.Red;
                                        }
                                    }
                                    else//不是√列
                                    {
                                        // In a × column itemcont is "", so the first branch
                                        // colours nothing, and the second fires only for a wrong,
                                        // non-empty answer when the √ check just before found it
                                        // wrong.
                                        if (item.itemNum == paperquestionnum && item.cont == itemcont)
                                        {
                                            if (item.cont.Trim().Length > 0)
                                            {
                                                this.GridView1.Rows[i].Cells[j - ExamItems.Count].BackColor = System.Drawing.Color.FromArgb(0, 255, 0);
                                            }
                                        }
                                        else if (item.itemNum == paperquestionnum && itemnum == "×" && item.isRight == 0 && item.cont.Length > 0 && item.cont != itemcont && !isRightItem)
                                        {
                                            this.GridView1.Rows[i].Cells[j - ExamItems.Count].BackColor = System.Drawing.Color.Firebrick;
                                        }

                                    }
                                }
                                else
                                {//不是多选
                                    // Single-answer right/wrong types: the √ cell turns green when
                                    // the text exactly equals the correct answer, and the × cell
                                    // turns red when the item is flagged 0 with a different,
                                    // non-empty answer; empty or unanswered items colour neither
                                    // cell.
                                    if (item.itemNum == paperquestionnum && item.cont == itemcont)
                                    {
                                        if (item.cont.Trim().Length > 0)
                                        {
                                            this.GridView1.Rows[i].Cells[j - ExamItems.Count].BackColor = System.Drawing.Color.FromArgb(0, 255, 0);
                                        }
                                    }
                                    else if (item.itemNum == paperquestionnum && itemnum == "×" && item.isRight == 0 && item.cont.Length > 0 && item.cont != itemcont)
                                    {
                                        this.GridView1.Rows[i].Cells[j - ExamItems.Count].BackColor = System.Drawing.Color.Red;
                                    }

                                }
                            }//end 对错列题型
                            else
                            {//选项列题型
                                // Option columns use a substring test, so only option cells whose
                                // letter appears in the student's answer are coloured. Example:
                                // correct "B", student "A" colours only column A red; student "B"
                                // colours column B green.
                                if (item.itemNum == paperquestionnum && item.cont.Contains(itemnum))
                                {//学生填写包括指定的按钮
                                    if (item.cont == itemcont)
                                    {
                                        if (item.cont.Trim().Length > 0)
                                        {

                                            this.GridView1.Rows[i].Cells[j - ExamItems.Count].BackColor = System.Drawing.Color.FromArgb(0, 255, 0);
                                        }

                                    }
                                    else
                                    {
                                        this.GridView1.Rows[i].Cells[j - ExamItems.Count].BackColor = System.Drawing.Color.Red;
                                    }
                                }
                            }//end 选项列题型
                        }//end 遍历学生题
                    }//end 头部某列
                }//end 表格某行
            }//end 表格
        }

        /// <summary>
        /// btn点击触发事件
        /// </summary>
        public void ShowExam(Object sender, EventArgs e)
        {
            // The student id was placed in the button's ID during InitGridView, so the handler
            // needs no other lookup.
            Button btn = (Button)sender;

            string stuid = btn.ID;

            // The id is JavaScript-string-encoded before being put inside the quoted argument, and
            // the script runs on page load to call OpenUserResult.
            ClientScript.RegisterStartupScript(this.ClientScript.GetType(), "myscript", string.Format("<script>OpenUserResult('{0}');</script>", HttpUtility.JavaScriptStringEncode(stuid)));

        }

        //创建GridView的头部之前先执行
        //自定义合并列
        protected void GridView1_RowCreated(object sender, GridViewRowEventArgs e)
        {
            // Replaces the generated header with two logical header rows: question cells on top,
            // then √/× or option cells below.
            if (e.Row.RowType == DataControlRowType.Header)
            {
                //gridview头部合并
                //得到表头单元格集合
                TableCellCollection Tcells = e.Row.Cells;
                //清除原始表头
                Tcells.Clear();

                //添加TableHaderCell示例
                Tcells.Add(new TableHeaderCell());
                // RowSpan 2 lets the name and accuracy cells cover both header rows.
                Tcells[0].RowSpan = 2;
                Tcells[0].Width = 180;
                Tcells[0].Text = this.nameText;
                Tcells[0].Height = 8;

                Tcells.Add(new TableHeaderCell());
                Tcells[1].RowSpan = 2;
                Tcells[1].Width = 180;
                Tcells[1].Text = this.accuracyText+"(%)";
                Tcells[1].Height = 8;

                //动态添加题目列
                int p = 2;
                // Each question's top cell spans the same number of columns InitGridView added for
                // it: 2 for √/× types, or the option count otherwise.
                for (int m = 0; m < ExamItems.Count; m++)
                {
                    if (ExamItems[m].type == (int)ExamType.EnumMultiChoiceTems || ExamItems[m].type == (int)ExamType.EnumMultiPleaseChoiceItems || ExamItems[m].type == (int)ExamType.EnumJudgeExam || ExamItems[m].type == (int)ExamType.EnumMatchingItems)
                    {//对错题型采用2列
                        Tcells.Add(new TableHeaderCell());
                        Tcells[p].ColumnSpan = 2;
                        Tcells[p].Text = ExamItems[m].papermainnum + "." + ExamItems[m].paperquestionnum;
                        if (m == ExamItems.Count - 1)
                        {
                            // Appended raw markup to the last top cell closes the first header row
                            // and opens a second one, so the cells added afterwards render as a
                            // second header row inside one GridViewRow.
                            Tcells[p].Text += "</th></tr><tr>";
                        }
                        Tcells[p].Height = 8;
                    }
                    else//其余题型采用选项数目列
                    {
                        Tcells.Add(new TableHeaderCell());
                        Tcells[p].ColumnSpan = ExamItems[m].qaitemlist.Count;
                        Tcells[p].Text = ExamItems[m].papermainnum + "." + ExamItems[m].paperquestionnum;
                        if (m == ExamItems.Count - 1)
                        {
                            Tcells[p].Text += "</th></tr><tr>";
                        }
                        Tcells[p].Height = 8;
                    }

                    p++;
                }


                //不单记对错的添加ABCD基选项答案
                for (int m = 0; m < ExamItems.Count; m++)
                {
                    if (ExamItems[m].type == (int)ExamType.EnumMultiChoiceTems || ExamItems[m].type == (int)ExamType.EnumMultiPleaseChoiceItems || ExamItems[m].type == (int)ExamType.EnumJudgeExam || ExamItems[m].type == (int)ExamType.EnumMatchingItems)
                    {
                        //添加 对勾 叉叉
                        Tcells.Add(new TableHeaderCell());
                        Tcells[p].Text = "√";
                        // The √ ID carries the correct answer for comparison, while the × ID
                        // leaves the third part empty.
                        Tcells[p].ID = ExamItems[m].papermainnum + "." + ExamItems[m].paperquestionnum + "#√#" + ExamItems[m].qans;
                        Tcells[p].Height = 8;
                        p++;
                        Tcells.Add(new TableHeaderCell());
                        Tcells[p].Text = "×";
                        Tcells[p].ID = ExamItems[m].papermainnum + "." + ExamItems[m].paperquestionnum + "#×#";
                        Tcells[p].Height = 8;
                        p++;
                    }
                    else
                    {//考试选择题选项 根据题目
                        foreach (var op in ExamItems[m].qaitemlist)
                        {
                            Tcells.Add(new TableHeaderCell());
                            Tcells[p].Text = op.qachoose;
                            // One cell per option, labelled with the option's choice text and
                            // carrying it as the middle ID part that the substring test in
                            // InitGridView looks for.
                            Tcells[p].ID = ExamItems[m].papermainnum + "." + ExamItems[m].paperquestionnum + "#" + op.qachoose + "#" + ExamItems[m].qans;
                            Tcells[p].Height = 8;
                            p++;
                        }
                    }


                }
            }


        }

        public void ButtonClick(object sender, EventArgs e)
        {
        }

    }
}
