/*
 * Static helpers for drawing connection lines between label boxes on a parent control. Mouse
 * positions arrive relative to the box where the drag began, and each helper shifts them into the
 * parent's coordinates by adding that box's Location. GetTruePoint tells whether the pointer has
 * left the start box. GetMouseUpPoint snaps the release point onto a target box. The DrawLine
 * overloads paint straight onto the parent's surface, and one shared Random picks pen colours.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TraceBoard.UI.Controls
{
    public class DrawLineTools
    {
        /// <summary>
        /// Shared by every GetColor call, so colours come from one running sequence and no
        /// generator is created per call.
        /// </summary>
        private static Random random = new Random();
       /// <summary>
       /// 绘制线--指定位置绘制线时得到位置
       /// </summary>
       /// <param name="conParent"></param>
       /// <param name="conLeft"></param>
       /// <param name="mouseUpPoint"></param>
       /// <param name="p2"></param>
       /// <param name="conRight"></param>
       /// <returns></returns>
        public static bool GetMouseUpPoint(Control conParent, Control conLeft, Point mouseUpPoint, out Point p2, out Control conRight)
        {
            // Shifts the point into parent coordinates. Example: a box at (30,10) and a mouse at
            // (420,20) give (450,30).
            int x1 = mouseUpPoint.X+conLeft.Location.X;
            int y1 = mouseUpPoint.Y + conLeft.Location.Y;
            int C = conParent.Controls.Count;

            // Tolerance in pixels. Each candidate box's bounds are widened by this much on every
            // side, and all comparisons are strict.
            int M=5;//调节范围
            // The first TraceImageLabel in the parent's Controls order that contains the point
            // wins, and p2 becomes the middle of that box's left edge. With a box at (450,10)
            // sized 248x54, the point (450,30) passes 445<450<703 and 5<30<69, which gives p2 =
            // (450,37).
            for (int i = 0; i < C; i++)
            {
                if (conParent.Controls[i] is TraceImageLabel)
                {
                    Control conTemp=conParent.Controls[i] as TraceImageLabel;
                    if (x1 > conTemp.Location.X-M)
                    {
                        if (x1 < conTemp.Location.X + conTemp.Width + M)
                        {
                            if (y1 > conTemp.Location.Y-M)
                            {
                                if (y1 < conTemp.Location.Y + conTemp.Height+M)
                                {
                                    p2 = new Point(conTemp.Location.X,conTemp.Location.Y+conTemp.Height/2);
                                    conRight = conTemp;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            // When no box is hit, p2 is the raw shifted point and conRight falls back to conLeft,
            // so callers must check the return value.
            p2 = new Point(x1, y1);
            conRight = conLeft;
            return false;
        }

        /// <summary>
        /// 得到真正的线的结束点
        /// </summary>
        /// <param name="conLeft"></param>
        /// <param name="mousemovePoint"></param>
        /// <returns></returns>
        public static bool GetTruePoint(Control conLeft,Point mousemovePoint)
        {
            // Returns false while the shifted pointer is strictly inside conLeft's bounds, and
            // true once it is on or past an edge. conLeft must be a TraceImageLabel for the cast
            // to work.
            int x1 = mousemovePoint.X + conLeft.Location.X;
            int y1 = mousemovePoint.Y + conLeft.Location.Y;
            TraceImageLabel t = conLeft as TraceImageLabel;
            if (x1 > t.Location.X)
            {
                if (x1 < t.Location.X + t.Width)
                {
                    if (y1 > t.Location.Y)
                    {
                        if (y1 < t.Location.Y + t.Height)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        //计算移动距离
        public static Point GetPoint(Control conLeft, Point mouseMoveP2)
        {
            // Uses the same shift into the parent's coordinates as the other helpers, with no hit
            // test.
            int x1 = mouseMoveP2.X + conLeft.Location.X;
            int y1 = mouseMoveP2.Y + conLeft.Location.Y;
            Point temp= new Point(x1, y1);
            return temp;
        }
        /// <summary>
        /// 绘制线
        /// </summary>
        /// <param name="x">连线起始点位置</param>
        /// <param name="y">连线起始点位置</param>
        /// <param name="x1">线结束位置</param>
        /// <param name="y2">线结束位置</param>
        public static void DrawLine(Control conParent, int x, int y, int x1, int y2)
        {
            // Paints directly on the parent's surface, outside the control's own Paint handling,
            // so a repaint of the parent erases the line.
            using (Graphics g = conParent.CreateGraphics())
            using (Pen p = new Pen(Color.Red, 3))
                g.DrawLine(p, x, y, x1, y2);
        }
        public static void DrawLine(Control conParent, int x, int y, int x1, int y2,Pen p)
        {
            using (Graphics g = conParent.CreateGraphics())
                g.DrawLine(p, x, y, x1, y2);
        }
        /// <summary>
        /// The pen colour comes from GetColor and is picked again on each call; penWidth sets the
        /// thickness.
        /// </summary>
        public static void DrawLine(Control conParent, int x, int y, int x1, int y2,bool autoPen=true,int penWidth=3)
        {
            using (Graphics g = conParent.CreateGraphics())
            using (Pen p = new Pen(GetColor(), penWidth))
                g.DrawLine(p, x, y, x1, y2);
        }

        public static Color GetColor()
        {
            // Next(2, 11) yields 2 to 10 inclusive, so each call picks one of the nine listed
            // colours with equal chance.
            int t = random.Next(2, 11);
            switch (t)
            {
                case 2:
                    return Color.Black;
                case 3:
                    return Color.SkyBlue;
                case 4:
                    return Color.Aqua;
                case 5:
                    return Color.Bisque;
                case 6:
                    return Color.Blue;
                case 7:
                    return Color.Brown;
                case 8:
                    return Color.Coral;
                case 9:
                    return Color.Cyan;
                case 10:
                    return Color.DarkOrange;

                default:
                    return Color.YellowGreen;
            }
        }
    }
}
