/*
 * Holds the editing state for one matching question and the layout values shared by every box. The
 * static fields are shared by all instances, and every constructor call resets them, so the
 * template size and row gap in force are those of the latest instance. GetAns ties the two lists
 * together: it checks the line count against the row count, tags the boxes, and then reads those
 * tags from the drawn lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace TraceBoard.UI.Controls
{
    /// <summary>
    /// 状态值
    /// </summary>
    public class StateValue
    {
        /// <summary>
        /// Template box whose Size is read whenever new boxes are made. The constructor sets it to
        /// 248x54.
        /// </summary>
        public static  TraceImageLabel CurRich = new TraceImageLabel();
        /// <summary>
        /// Vertical gap in pixels between rows, used by every layout pass.
        /// </summary>
        public static  int RowHeigth = 10;
        public static int TraceImageLabelMaxHeigth = 100;
        public static List<TraceImageLabel> CurRichList;
        /// <summary>
        /// 是否画线状态
        /// </summary>
        public bool IsDraw { get; set; }
        /// <summary>
        /// 是否编辑状态
        /// </summary>
        public bool IsEdit { get; set; }
        /// <summary>
        /// 是否是移动状态
        /// </summary>
        public bool IsMove { get; set; }
        /// <summary>
        /// 用于链接连线
        /// </summary>
        public DrawLineDataList LsDrawLines { get; private set; }
        /// <summary>
        /// 用于链接文字块
        /// </summary>
        public TraceImageLabelInfoList LsTraceImageLabelInfo { get; private set; }
        
        
        /// <summary>
        /// 用于设置控件位置的时候使用，
        /// 主要是用于填写试题的时候和批改答案的时候
        /// 用于启动时候的界面调整的时候
        /// 这是在连接：试题、考试、物理实验等用的状态值
        /// </summary>
        public static bool isSetLocationIng = false; 
        public StateValue()
        {
            this.IsEdit = true;
            // Resets the shared statics for all instances.
            CurRich.Size = new Size(248, 54);
            RowHeigth = 10;
            TraceImageLabelMaxHeigth = 60;
            LsDrawLines = new DrawLineDataList();
            LsTraceImageLabelInfo = new TraceImageLabelInfoList();
        }
        /// <summary>
        /// 得到标准答案
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public String GetAns(out string message)
        {
            String ans = string.Empty;
            // One line per row is expected. Any other count returns an empty answer with an error
            // message.
            if (LsDrawLines.CurDrawLineData.Count != LsTraceImageLabelInfo.LsRowTraceImageLabelInfo.Count)
            {
                message = "The Lines did not complete";
                return ans;
            }
            // Must run before GetAns on the lines, because that call reads these tags. Without it,
            // boxes keep their C1/C2 tags or have none, and an unset left tag empties the answer.
            this.LsTraceImageLabelInfo.SetAnsTag();
            ans = this.LsDrawLines.GetAns();
            message = "ok";
            return ans;
        }
        /// <summary>
        /// 克隆一个Rich
        /// </summary>
        /// <param name="temp"></param>
        /// <returns></returns>
        public static TraceImageLabel Clone(TraceImageLabel temp)
        {
            // Copies content, size, tag and name only. The clone keeps a default location and is
            // not added to any parent.
            TraceImageLabel t = new TraceImageLabel();
            t.ObjContent = temp.ObjContent;
            t.Size = temp.Size;
            t.Tag = temp.Tag;
            t.Name = temp.Name;
            return t;
        }
    }
}
