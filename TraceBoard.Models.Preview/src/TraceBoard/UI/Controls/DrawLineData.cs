/*
 * Holds the two controls a connector line joins, the container it belongs to and the line colour.
 * X and Y give the line's end points: X is the middle of the left control's right edge, and Y is
 * the middle of the right control's left edge.
 */
using System.Windows.Forms;
using System.Drawing;

namespace TraceBoard.UI.Controls
{
    /// <summary>
    /// 绘制线条需要的数据结构
    /// </summary>
    public class DrawLineData
    {
        /// <summary>
        /// 顶层容器面板
        /// </summary>
        public Control ConParent { get; private set; }
        /// <summary>
        /// 左侧元素
        /// </summary>
        public Control ConLeft { get; private set; }
        /// <summary>
        /// 右侧元素
        /// </summary>
        public Control ConRight { get; private set; }
        /// <summary>
        /// 连线的颜色
        /// </summary>
        public Color LineColor { get; private set; }

        /// <summary>
        /// 左侧元素的起始坐标
        /// </summary>
        public System.Drawing.Point X
        {
            get
            {
                // Uses Location, so the point is in the left control's parent coordinates. A left
                // control at (10, 20) of size 100 by 41 gives (110, 40) with integer halving, and
                // a null control gives (0, 0).
                return ConLeft == null ? new
                    Point() :
                    new Point(
                        ConLeft.Location.X + ConLeft.Width,
                        ConLeft.Location.Y + ConLeft.Height / 2
                    );
            }
        }
        
        /// <summary> 
        /// 右侧元素终点坐标
        /// </summary>
        public System.Drawing.Point Y
        {
            get
            {
                // Same rule on the right control's left edge: at (200, 30) with height 40 it gives
                // (200, 50).
                return ConRight == null ? new
                    Point() :
                    new Point(
                        ConRight.Location.X,
                        ConRight.Location.Y + ConRight.Height / 2
                    );
            }
        }
       
        /// <summary> 
        ///绘制连线需要的数据
        /// </summary>
        /// <param name="conParent">顶层容器面板</param>
        /// <param name="conLeft">左侧元素</param>
        /// <param name="conRight">右侧元素</param>
        public DrawLineData(Control conParent, Control conLeft, Control conRight)
        {
            ConParent = conParent;
            ConLeft = conLeft;
            ConRight = conRight;
            // Red is the colour used when none is given.
            LineColor = Color.Red;
        }
      
        /// <summary>
        ///绘制连线需要的数据
        /// </summary>
        /// <param name="conParent">顶层容器面板</param> 
        /// <param name="conLeft">左侧元素</param> 
        /// <param name="conRight">右侧元素</param> 
        /// <param name="lineColor">连线颜色</param> 
        public DrawLineData(Control conParent, Control conLeft, Control conRight,Color lineColor)
        {
            ConParent = conParent;
            ConLeft = conLeft;
            ConRight = conRight;
            LineColor = lineColor;
        }
    }
}
