/*
 * The matching question's view: one row of two label boxes per pair (left item, right item), laid
 * out by TraceImageLabelInfoList. Dragging from a left box onto a right box draws a line between
 * them (DrawLineTools finds the box under the pointer, DrawLineDataList keeps one line per box);
 * after each new line AnswerEvent reports every line as left box name -> right box name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TraceBoard.UI.Controls
{
    /// <summary>
    /// 连线题控件
    /// </summary>
    public class UControlDrawLines : UserControl
    {
        private readonly StateValue state = new StateValue();
        private TraceImageLabel dragFrom;

        /// <summary>
        /// 连线改变：左侧编号 -> 右侧编号
        /// </summary>
        public event Action<Dictionary<string, string>> AnswerEvent;

        public UControlDrawLines()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.AutoScroll = true;
            this.BackColor = Color.Transparent;
        }

        /// <summary>
        /// 添加一行：左侧与右侧的内容（文字和图片），fitContent 时各行按内容高度重新排列
        /// </summary>
        public void AddRow(string leftNo, List<object> leftObjs, string rightNo, List<object> rightObjs, bool fitContent)
        {
            RowTraceImageLabelInfo row = state.LsTraceImageLabelInfo.Add(this, leftNo, rightNo);
            if (row == null)
            {
                return;
            }
            TraceImageLabel left = row.TraceImageLabelList[0];
            TraceImageLabel right = row.TraceImageLabelList[1];
            left.ObjContent = leftObjs;
            right.ObjContent = rightObjs;
            left.Cursor = Cursors.Hand;
            left.MouseDown += Left_MouseDown;
            left.MouseMove += Left_MouseMove;
            left.MouseUp += Left_MouseUp;
            if (fitContent)
            {
                state.LsTraceImageLabelInfo.ReSetControlLoctionToBrowse();
            }
            this.Invalidate();
        }

        /// <summary>
        /// 重新排列各行并重绘连线
        /// </summary>
        public void RefreshControl()
        {
            if (state.LsTraceImageLabelInfo.LsRowTraceImageLabelInfo.Count > 0)
            {
                state.LsTraceImageLabelInfo.ReSetControlLoctionToBrowse();
            }
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (DrawLineData line in state.LsDrawLines.CurDrawLineData)
            {
                using (Pen pen = new Pen(line.LineColor, 3))
                {
                    e.Graphics.DrawLine(pen, line.X, line.Y);
                }
            }
        }

        private void Left_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                dragFrom = (TraceImageLabel)sender;
                state.IsDraw = true;
            }
        }

        private void Left_MouseMove(object sender, MouseEventArgs e)
        {
            if (!state.IsDraw || sender != dragFrom || !DrawLineTools.GetTruePoint(dragFrom, e.Location))
            {
                return;
            }
            // The line follows the pointer until the button is released.
            this.Refresh();
            Point end = DrawLineTools.GetPoint(dragFrom, e.Location);
            DrawLineTools.DrawLine(this, dragFrom.Right, dragFrom.Top + dragFrom.Height / 2, end.X, end.Y);
        }

        private void Left_MouseUp(object sender, MouseEventArgs e)
        {
            if (!state.IsDraw || sender != dragFrom)
            {
                return;
            }
            state.IsDraw = false;
            Point end;
            Control target;
            // Only a right-hand box ends a line.
            if (DrawLineTools.GetMouseUpPoint(this, dragFrom, e.Location, out end, out target)
                && state.LsTraceImageLabelInfo.LsRowTraceImageLabelInfo.Any(r => r.TraceImageLabelList[1] == target))
            {
                state.LsDrawLines.Add(new DrawLineData(this, dragFrom, target, DrawLineTools.GetColor()));
                if (AnswerEvent != null)
                {
                    AnswerEvent(state.LsDrawLines.CurDrawLineData.ToDictionary(l => l.ConLeft.Name, l => l.ConRight.Name));
                }
            }
            dragFrom = null;
            this.Invalidate();
        }
    }
}
