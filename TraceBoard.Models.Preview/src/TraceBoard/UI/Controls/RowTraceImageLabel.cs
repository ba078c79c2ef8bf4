/*
 * Builds and lays out the rows of label boxes for the matching question, with two boxes per row.
 * Each row record owns its boxes and a name. The list class creates each new row below the
 * previous one and adds its boxes to the parent control. On delete, it removes every box whose
 * Name contains the row name, plus the Button named exactly like the row. Row positions are
 * chained, with each row placed from the row above, so every layout pass runs top to bottom. After
 * edits, SetAnsTag gives every box a positional tag such as A1 or B2, which the answer builder
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TraceBoard.UI.Controls
{
    /// <summary>
    /// 链接题中一行信息，有2列
    /// </summary>
    public class RowTraceImageLabelInfo
    {
        /// <summary>
        /// Row key, matched against control names when the row is deleted.
        /// </summary>
        public string RowName { get; set; }
        List<TraceImageLabel> _TraceImageLabelList;
        public List<TraceImageLabel> TraceImageLabelList
        {
            get { return _TraceImageLabelList; }
        }
        /// <summary>
        /// Adopts the first columnLength boxes of listRich as they are, without adding them to a
        /// parent or moving them. It renames them "{RowName}_1", "{RowName}_2" and so on, so
        /// listRich must hold at least that many boxes.
        /// </summary>
        public RowTraceImageLabelInfo(string name, int columnLength, List<TraceImageLabel> listRich)
        {
            this._TraceImageLabelList = new List<TraceImageLabel>();
            this.RowName = name;
            int expectedValue = 0;
            for (int i = 0; i < columnLength; i++)
            {
                TraceImageLabel t = listRich[expectedValue];
                t.Name = string.Format("{0}_{1}", RowName, i + 1);
                this._TraceImageLabelList.Add(t);
                expectedValue++;
            }
        }
        /// <summary>
        /// 添加多选题行
        /// </summary>
        /// <param name="conParent"></param>
        /// <param name="name"></param>
        /// <param name="columnLength"></param>
        /// <param name="befValue"></param>
        /// <param name="c1Key"></param>
        /// <param name="c2Key"></param>
        public RowTraceImageLabelInfo(Control conParent, string name, int columnLength, RowTraceImageLabelInfo befValue,string c1Key,string c2Key)
        {
            this._TraceImageLabelList = new List<TraceImageLabel>();
            this.RowName = name;
            // Creates fresh boxes, places each one relative to the row above (befValue) or at the
            // top when befValue is null, sizes it from the shared template and adds it to
            // conParent.
            for (int i = 0; i < columnLength; i++)
            {
                TraceImageLabel t = new TraceImageLabel();
                // The first column has a fixed x of 30. Its y is RowHeigth for the first row;
                // otherwise it is the row above's top plus the template height plus RowHeigth.
                // With RowHeigth 10 and a height of 54, rows start at 10, 74 and 138.
                if (i == 0)
                {
                    if (befValue==null)
                    {
                        t.Location = new Point(30 , StateValue.RowHeigth);
                    }
                    else
                    {
                        t.Location = new Point(30 , befValue._TraceImageLabelList[i].Location.Y + StateValue.CurRich.Height + StateValue.RowHeigth);
                    }
                    // Tag and Name come from the column and the caller's keys, not from RowName.
                    // SetAnsTag later overwrites the Tag.
                    t.Tag = "C1";
                    t.Name = c1Key;
                   
                }
                else
                {
                    // The second column sits at the same y as the box just added in this row. Its
                    // x is 450 for the first row and copies the row above's column x after that.
                    if (befValue==null)
                    {
                        t.Location = new Point(450, _TraceImageLabelList[_TraceImageLabelList.Count-1].Location.Y);
                    }
                    else
                    {
                        t.Location = new Point(befValue._TraceImageLabelList[i].Location.X, _TraceImageLabelList[_TraceImageLabelList.Count - 1].Location.Y);
                    }
                    t.Tag = "C2";
                    t.Name = c2Key;
                  
                }
                // Every new box gets the shared template size, whatever that size is at this
                // moment.
                t.Size = StateValue.CurRich.Size;
                this._TraceImageLabelList.Add(t);
                // Adding the box to conParent shows it, and from here both the row record and the
                // parent's Controls refer to it.
                conParent.Controls.Add(t);
            }
        }
        /// <summary>
        /// Copies the content of the given boxes into new ones placed under befValue, which must
        /// not be null, and lsTraceImageLabel must hold columnLength boxes. Names here use a
        /// zero-based column index, "{RowName}_0" and "{RowName}_1", and Tag is left unset.
        /// </summary>
        public RowTraceImageLabelInfo(Control conParent,string name, int columnLength, RowTraceImageLabelInfo befValue,List<TraceImageLabel> lsTraceImageLabel)
        {
            this._TraceImageLabelList = new List<TraceImageLabel>();
            this.RowName = name;
            for (int i = 0; i < columnLength; i++)
            {
                TraceImageLabel t = new TraceImageLabel();
                t.ObjContent = lsTraceImageLabel[i].ObjContent;
                if (i == 0)
                {
                    t.Location = new Point(befValue._TraceImageLabelList[i].Location.X, befValue._TraceImageLabelList[i].Location.Y + StateValue.CurRich.Height + StateValue.RowHeigth);
                }
                else
                {
                    t.Location = new Point(befValue._TraceImageLabelList[i].Location.X, _TraceImageLabelList[_TraceImageLabelList.Count - 1].Location.Y);
                }
                t.Size = StateValue.CurRich.Size;
                t.Name = string.Format("{0}_{1}", RowName, i);
                this._TraceImageLabelList.Add(t);
                conParent.Controls.Add(t);
            }
        }
    }
    /// <summary>
    /// 链接题中信息，有2列，可以多行
    /// </summary>
    public class TraceImageLabelInfoList
    {
        /// <summary>
        /// Letters used for row tags, one per row. Their count also caps the list at 26 rows.
        /// </summary>
        string[] rowsCharName= new string[]{"A","B","C","D","E","F","G",
                                            "H","I","J","K","L","M","N","O","P",
                                            "Q","R","S","T","U","V","W","X","Y","Z"
                                     };
        /// <summary>
        /// Its length is the number of leading rows that Del and Clear keep. With one entry, the
        /// first row can never be removed.
        /// </summary>
        public  static string[] RowsNameInit = new string[] { "A" };
       
        /// <summary>
        /// Names produced by getGuid for the rows added so far. Clear only removes rows whose names
        /// appear here.
        /// </summary>
        public List<string> RowsName { get;private set; }
      
        public int ColumnCount
        {
            get
            {
                return 2;
            }
        }
        List<RowTraceImageLabelInfo> _lsRowTraceImageLabelInfo= new List<RowTraceImageLabelInfo>();
        public List<RowTraceImageLabelInfo> LsRowTraceImageLabelInfo
        {
            get
            {
                return _lsRowTraceImageLabelInfo;
            }
        }
        public TraceImageLabelInfoList()
        {
            init();
        }
        /// <summary>
        /// 初始化
        /// </summary>
        void init()
        {
            RowsName = new List<string>();
        }
        /// <summary>
        /// add Row
        /// </summary>
        /// <param name="conParent"></param>
        /// <param name="c1Key"></param>
        /// <param name="c2Key"></param>
        public RowTraceImageLabelInfo Add(Control conParent, string c1Key, string c2Key)
        {
            // At 26 rows the list is full: null is returned, and nothing is built or named.
            if (_lsRowTraceImageLabelInfo.Count >= rowsCharName.Count())
            {
                return null;
            }
            // The name is registered in RowsName before the row exists.
            string name = getGuid();
            RowTraceImageLabelInfo befValue = null;
            // The new row is placed under the current last row, or at the top when the list is
            // empty.
            if (_lsRowTraceImageLabelInfo.Count > 0)
            {
                befValue = _lsRowTraceImageLabelInfo[_lsRowTraceImageLabelInfo.Count - 1];
            }
            RowTraceImageLabelInfo t = new RowTraceImageLabelInfo(conParent, name, ColumnCount, befValue, c1Key, c2Key);
            this._lsRowTraceImageLabelInfo.Add(t);
            return t;
        }

        public void Add(Control conParent, List<TraceImageLabel> lsTraceImageLabel)
        {
            if (_lsRowTraceImageLabelInfo.Count >= rowsCharName.Count())
            {
                return;
            }
            string name = getGuid();
            // Unlike the other Add, this one needs at least one existing row; on an empty list the
            // indexer throws ArgumentOutOfRangeException.
            RowTraceImageLabelInfo befValue = _lsRowTraceImageLabelInfo[_lsRowTraceImageLabelInfo.Count - 1];
            RowTraceImageLabelInfo t = new RowTraceImageLabelInfo(conParent, name, ColumnCount, befValue, lsTraceImageLabel);
            this._lsRowTraceImageLabelInfo.Add(t);
        }

        public void Del(Control conParent,string btuName)
        {
            // The static flag is raised while controls are removed and moved, and it is lowered
            // afterwards even when nothing was deleted.
            StateValue.isSetLocationIng = true;
             // At least RowsNameInit.Length rows always remain, so with one row left the call does
             // nothing.
             if (_lsRowTraceImageLabelInfo.Count > RowsNameInit.Length) 
             {
                 for (int i = 0; i < _lsRowTraceImageLabelInfo.Count; i++)
                 {
                     if (_lsRowTraceImageLabelInfo[i].RowName == btuName)
                     {
                         // Walks Controls backward so RemoveAt does not skip the next control.
                         // Boxes match when their Name contains the row name or they belong to the
                         // row; buttons match only on an exact name.
                         for (int j = conParent.Controls.Count-1; j >= 0; j--)
                         {
                             if (conParent.Controls[j].GetType() == typeof(TraceImageLabel))
                             {
                                 TraceImageLabel t = conParent.Controls[j] as TraceImageLabel;
                                 if (t.Name.IndexOf(btuName) > -1 || _lsRowTraceImageLabelInfo[i].TraceImageLabelList.Contains(t))
                                 {
                                     conParent.Controls.RemoveAt(j);
                                     t.Dispose();
                                 }
                             }
                             else if (conParent.Controls[j].GetType() == typeof(Button))
                             {
                                 Button b = conParent.Controls[j] as Button;
                                 if (b.Name == btuName)
                                 {
                                     conParent.Controls.RemoveAt(j);
                                     b.Dispose();
                                 }
                             }
                         }
                         // Once the row is gone, the rows below it are pulled up into the gap. The
                         // break stops the scan because the list indexes have shifted.
                         _lsRowTraceImageLabelInfo.RemoveAt(i);
                         RowsName.Remove(btuName);
                         reSetControlLoction();
                         break;
                     }
                 }
             }
             StateValue.isSetLocationIng = false;
         }

        public void Clear(Control conParent)
        {
            if (_lsRowTraceImageLabelInfo.Count > RowsNameInit.Length)
            {
                // Runs in descending order so removing row i leaves the unvisited lower indexes in
                // place, and rows below RowsNameInit.Length are kept. No relayout follows, because
                // only trailing rows are removed and no gap opens.
                for (int i = _lsRowTraceImageLabelInfo.Count - 1; i >= RowsNameInit.Length; i--)//降序投入
                {
                    if (RowsName.Contains(_lsRowTraceImageLabelInfo[i].RowName))
                    {
                        for (int j = conParent.Controls.Count - 1; j >= 0; j--)
                        {
                            if (conParent.Controls[j].GetType() == typeof(TraceImageLabel))
                            {
                                TraceImageLabel t = conParent.Controls[j] as TraceImageLabel;
                                if (t.Name.IndexOf(_lsRowTraceImageLabelInfo[i].RowName) > -1 || _lsRowTraceImageLabelInfo[i].TraceImageLabelList.Contains(t))
                                {
                                    conParent.Controls.RemoveAt(j);
                                    t.Dispose();
                                }
                            }
                            else if (conParent.Controls[j].GetType() == typeof(Button))
                            {
                                Button b = conParent.Controls[j] as Button;
                                if (b.Name == _lsRowTraceImageLabelInfo[i].RowName)
                                {
                                    conParent.Controls.RemoveAt(j);
                                    b.Dispose();
                                }
                            }
                        }
                        RowsName.Remove(_lsRowTraceImageLabelInfo[i].RowName);
                        _lsRowTraceImageLabelInfo.RemoveAt(i);
                    }
                }
            }
        }
       /// <summary>
       /// 重新设置控件
       /// </summary>
        void reSetControlLoction()
        {
            int C = this._lsRowTraceImageLabelInfo.Count;
            int R = RowsNameInit.Length;
            // Starts at the first deletable row and compares each row with the one above it, as
            // already adjusted in this pass. If the gap between them exceeds RowHeigth, the whole
            // row moves up to the row above's top plus the template height plus RowHeigth.
            // Example: rows at 10 and 138 with a height of 54 give 128 > 64, so the lower row
            // moves to 74. Rows closer than that are left in place.
            for (int i = R; i < C; i++)
            {
                if (this._lsRowTraceImageLabelInfo[i].TraceImageLabelList[0].Location.Y - StateValue.RowHeigth > this._lsRowTraceImageLabelInfo[i - 1].TraceImageLabelList[0].Location.Y + this._lsRowTraceImageLabelInfo[i - 1].TraceImageLabelList[0].Height)
                {
                    for (int j = 0; j < this._lsRowTraceImageLabelInfo[i].TraceImageLabelList.Count; j++)
                    {
                        this._lsRowTraceImageLabelInfo[i].TraceImageLabelList[j].Location = new Point(this._lsRowTraceImageLabelInfo[i].TraceImageLabelList[j].Location.X, this._lsRowTraceImageLabelInfo[i - 1].TraceImageLabelList[0].Location.Y + StateValue.CurRich.Height + StateValue.RowHeigth);
                    }
                }
            }
        }

        /// <summary>
        /// 在浏览数据的时候，重新设置控件
        /// 有两种情况
        /// 第一种情况：根据当前行最大高度，其他行需要向下移一用，当前行高度一致；
        /// 第二种情况：根据前一行最大高度，
        /// </summary>
        public void ReSetControlLoctionToBrowse()
        {
            // The first pass gives every box in a row the height of that row's tallest box. The
            // second pass walks rows top down and places each row from the row above it, after
            // that row has already moved.
            int C = this._lsRowTraceImageLabelInfo.Count;

            //判断是否需要设置行的高度
            for (int i = 0; i < C; i++)//改变行的高度
            {
                int maxHeigth = this._lsRowTraceImageLabelInfo[i].TraceImageLabelList[0].Height;
                for (int j = 0; j < this._lsRowTraceImageLabelInfo[i].TraceImageLabelList.Count; j++)
                {
                    if (this._lsRowTraceImageLabelInfo[i].TraceImageLabelList[j].Height > maxHeigth)
                    {
                        maxHeigth = this._lsRowTraceImageLabelInfo[i].TraceImageLabelList[j].Height;
                    }
                }
                for (int j = 0; j < this._lsRowTraceImageLabelInfo[i].TraceImageLabelList.Count; j++)
                {
                    this._lsRowTraceImageLabelInfo[i].TraceImageLabelList[j].Height = maxHeigth;
                }
            }
            /////设置行的高度
            for (int i = 1; i < C; i++)//改变行的高度
            {
                // Overlap case: the row's top minus RowHeigth lies above the bottom of either box
                // in the row above, which needs at least two boxes per row. The row is pushed down
                // below the tallest box above it. Example: a row above at y=10 with height 80 and
                // this row at 74 give 64 < 90, so this row moves to 10+80+10=100.
                if (this._lsRowTraceImageLabelInfo[i].TraceImageLabelList[0].Location.Y - StateValue.RowHeigth < this._lsRowTraceImageLabelInfo[i - 1].TraceImageLabelList[0].Location.Y + this._lsRowTraceImageLabelInfo[i - 1].TraceImageLabelList[0].Height
                    || this._lsRowTraceImageLabelInfo[i].TraceImageLabelList[0].Location.Y - StateValue.RowHeigth < this._lsRowTraceImageLabelInfo[i - 1].TraceImageLabelList[1].Location.Y + this._lsRowTraceImageLabelInfo[i - 1].TraceImageLabelList[1].Height)
                    {
                        // The strict > keeps the first box on ties. After the first pass, both
                        // boxes in a row share one height.
                        int maxHeigth = this._lsRowTraceImageLabelInfo[i -1].TraceImageLabelList[0].Height;
                        int maxIndex=0;
                        for (int j = 0; j < this._lsRowTraceImageLabelInfo[i - 1].TraceImageLabelList.Count; j++)
                        {
                            if (this._lsRowTraceImageLabelInfo[i - 1].TraceImageLabelList[j].Height > maxHeigth)
                            {
                                maxHeigth = this._lsRowTraceImageLabelInfo[i - 1].TraceImageLabelList[j].Height;
                                maxIndex = j;
                            }
                        }
                        for (int j = 0; j < this._lsRowTraceImageLabelInfo[i].TraceImageLabelList.Count; j++)
                        {
                            this._lsRowTraceImageLabelInfo[i].TraceImageLabelList[j].Location = new Point(this._lsRowTraceImageLabelInfo[i].TraceImageLabelList[j].Location.X, this._lsRowTraceImageLabelInfo[i - 1].TraceImageLabelList[maxIndex].Location.Y + maxHeigth + StateValue.RowHeigth);
                        }
                        // Skips the gap test for a row that was just pushed down.
                        continue;
                    }
                // Gap case: the row sits more than RowHeigth below column 0 of the row above, so
                // it is pulled up to that box's bottom plus RowHeigth. Rows exactly RowHeigth
                // apart match neither test and stay where they are.
                if (this._lsRowTraceImageLabelInfo[i].TraceImageLabelList[0].Location.Y - StateValue.RowHeigth > this._lsRowTraceImageLabelInfo[i - 1].TraceImageLabelList[0].Location.Y + this._lsRowTraceImageLabelInfo[i - 1].TraceImageLabelList[0].Height)
                {
                    for (int j = 0; j < this._lsRowTraceImageLabelInfo[i].TraceImageLabelList.Count; j++)
                    {
                        this._lsRowTraceImageLabelInfo[i].TraceImageLabelList[j].Location = new Point(this._lsRowTraceImageLabelInfo[i].TraceImageLabelList[j].Location.X, this._lsRowTraceImageLabelInfo[i - 1].TraceImageLabelList[0].Location.Y + this._lsRowTraceImageLabelInfo[i - 1].TraceImageLabelList[0].Height + StateValue.RowHeigth);
                    }
                }
            }
        }

        string getGuid()
        {
            // The "N" format gives 32 hex digits without hyphens, and every name made here is
            // recorded in RowsName.
            String s = Guid.NewGuid().ToString("N");
            RowsName.Add(s);
            return s;
        }
        /// <summary>
        /// 设置标签值
        /// </summary>
        public void SetAnsTag()
        {
            int C = this._lsRowTraceImageLabelInfo.Count;
            // Tags are positional: the row index picks the letter and the column number is
            // one-based, so the second box of the second row gets "B2". Tags are rewritten on
            // every call, so rows below a deleted row change letters. The 26-row cap in Add keeps
            // the index inside rowsCharName.
            for (int i = 0; i < C; i++)
            {
                int R = this._lsRowTraceImageLabelInfo[i].TraceImageLabelList.Count;
                for (int j = 0; j < R; j++)
                {
                    this._lsRowTraceImageLabelInfo[i].TraceImageLabelList[j].Tag = rowsCharName[i]+(j+1).ToString();
                }
            }
        }
    }
}
