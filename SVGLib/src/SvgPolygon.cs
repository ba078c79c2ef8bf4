/*
 * Models an editable polygon whose vertices are kept as offsets from a center point (m_nXCenter,
 * m_nYCenter) in pointArray, with pointArray0 holding the offsets as they were at the start of the
 * current edit. Parsing the points attribute fills both arrays with absolute coordinates, and
 * GetBoundingRect then moves the center to the middle of the vertices' box and rewrites both
 * arrays relative to it. Stretch methods rebuild pointArray from pointArray0, scaled by the ratio
 * of the new size to the starting size. SvgEnd commits an edit by copying current values into the
 * starting ones and writing absolute coordinates back to Points, RX and RY. DrawShape and
 * SearchPoint both work in the same center-relative space, and a hot-point edit passes the chosen
 * vertex index through a static field set by SearchPoint.
 */
namespace SVGLib
{
    #region 使用的命名空间

    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    #endregion

    /// <summary>
    /// 多边形
    /// </summary> 
    public class SvgPolygon : SvgBasicShape
    {
        #region 公有的属性

        /// <summary>
        /// 构造多边形所有点的坐标
        /// </summary>
        [Description("The points that make up the polygon. All coordinate values are in the user coordinate system.")]
        [Category("(Specific)")]
        [Browsable(false)]
        public string Points
        {
            get
            {
                // Returns the raw attribute text. After SvgEnd it holds absolute "x,y" pairs
                // separated by spaces, but ParsePointsData also accepts tabs, line breaks and any
                // mix of spaces and commas.
                return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Points);
            }
            set
            {
                // Only stores the string. pointArray is not rebuilt until ParsePointsData or
                // FinishEleAttr runs.
                SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Points, value);
            }
        }

        /// <summary>
        /// 水平半径
        /// </summary>
        [Browsable(false)]
        [Description("The x-axis radius of the ellipse.")]
        [Category("(Specific)")]
        public string RX
        {
            get
            {
                // In this class RX holds the X coordinate of the rotation center as text. SvgEnd
                // and FinishEleAttr write it with two decimals, and FinishEleAttr reads it back
                // when it is not empty.
                return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_RX);
            }
            set
            {
                SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_RX, value);
            }
        }

        /// <summary>
        /// 垂直半径
        /// </summary>
        [Category("(Specific)")]
        [Description("The y-axis radius of the ellipse.")]
        [Browsable(false)]
        public string RY
        {
            get
            {
                // Holds the Y coordinate of the rotation center as text, written and read in the
                // same places as RX.
                return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_RY);
            }
            set
            {
                SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_RY, value);
            }
        }


        #endregion

        #region 公有的成员变量

        /// <summary>
        /// 当前点的集合
        /// </summary>
        public PointF[] pointArray;

        /// <summary>
        /// 多边形一半的宽度
        /// </summary>
        public float nWidth;

        /// <summary>
        /// 多边形一半的高度
        /// </summary>
        public float nHeight;

        /// <summary>
        /// 拉伸时的起始的点集合
        /// </summary>
        public PointF[] pointArray0;

        /// <summary>
        /// 拉伸时的起始的宽度
        /// </summary>
        public float nWidth0;

        /// <summary>
        /// 拉伸时的起始的高度
        /// </summary>
        public float nHeight0;

        /// <summary>
        /// 用于填充的坐标集合
        /// </summary>
        public PointF[] pointFillArray;

        /// <summary>
        /// 多边形实际的路径，用于鼠标选中的判断
        /// </summary>
        public GraphicsPath m_gpConcretePath = new GraphicsPath();
        #endregion

        #region 常量

        /// <summary>
        /// Half the side of each vertex square drawn by DrawSelectedMark, which is 8 units wide.
        /// SearchPoint uses twice this as the half-size of a vertex hit box (16 units) and this
        /// value itself as the distance tolerance for edges.
        /// </summary>
        public const float DragSize = 4.0f;

        /// <summary>
        /// Static, so every polygon instance shares it. SearchPoint sets it when a vertex is hit;
        /// SvgMoveHotPoint, GetOperation and Replay index pointArray with it, so it must be a valid
        /// index for whichever polygon uses it next.
        /// </summary>
        public static int m_iHotPtIndex;
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="doc"></param>
        public SvgPolygon(SvgDoc doc)
            : base(doc)
        {
            // Only sets names and empty attributes. pointArray stays null until a parse, so
            // drawing, searching and stretching need ParsePointsData to have run first.
            Init();
        }

        public SvgPolygon(SvgDoc doc, string sPoints)
            : base(doc)
        {
            Init();
            // Sets the anchor that SvgStretchInit measures the creation drag from to the origin.
            m_nInitXPos = 0;
            m_nInitYPos = 0;
            // Stores the text and then parses it, so the arrays hold absolute coordinates at this
            // point.
            this.Points = sPoints;
            this.ParsePointsData(this.Points);
            // The transform is parsed only when the Transform attribute is not empty.
            if (Transform.Length > 0)
            {
                this.ParseTransformData(this.Transform);
            }
            // Must follow the parse: it derives the center from the absolute coordinates and turns
            // the arrays into center-relative offsets, which drawing and hit testing rely on.
            this.GetBoundingRect();
        }

        private void Init()
        {
            m_strElementName = "polygon";
            m_strElementFriendName = "多边形";
            m_ElementType = SvgElementType.typePolygon;
            pointArray = null;
            pointArray0 = null;
            pointFillArray = null;
            initLink();
            // The three attributes start as empty strings, so FinishEleAttr can use RX.Length and
            // RY.Length to tell an unset rotation center from a loaded one.
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Points, "");
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_RX, "");
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_RY, "");
        }

        #endregion

        #region 公有的方法

        /// <summary>
        /// 多边形的绘图函数
        /// </summary>
        /// <param name="g"></param>
        public override void DrawShape(Graphics g)
        {
            // When rotated, the origin is first shifted by center minus pivot, rotated about the
            // origin, then moved to the pivot, so the shape turns about the pivot and not its own
            // center. Example: center (100,50), pivot (80,50), angle 90: the local origin goes to
            // (20,0), is rotated to (0,20), and lands at (80,70).
            if (m_bRotated)
            {
                g.TranslateTransform(this.m_nXCenter - this.m_nXRotateCenter,
                    this.m_nYCenter - this.m_nYRotateCenter);
                g.RotateTransform(m_nRotateAngle, MatrixOrder.Append);
                g.TranslateTransform(m_nXRotateCenter, m_nYRotateCenter, MatrixOrder.Append);
            }
            else
            {
                // Without rotation, the local origin (vertex offset 0,0) maps straight to the
                // center.
                g.TranslateTransform(this.m_nXCenter, this.m_nYCenter);
            }

            // Transforms the local origin through the current matrix to record where the shape's
            // center lands on screen. Graphics.Transform returns a copy, so disposing it leaves g
            // unchanged.
            PointF[] ppp = new PointF[1];
            ppp[0].X = ppp[0].Y = 0;
            using (Matrix mtx = g.Transform)
                mtx.TransformPoints(ppp);
            m_nXRealCenter = ppp[0].X;
            m_nYRealCenter = ppp[0].Y;
            // Flips are prepended so they mirror in local coordinates before the rotation and
            // translation. A mirror leaves the origin in place, so the real center recorded above
            // does not change.
            if (m_bHorizFlipped)
                g.ScaleTransform(-1.0f, 1.0f, MatrixOrder.Prepend);
            if (m_bVertFlipped)
                g.ScaleTransform(1.0f, -1.0f, MatrixOrder.Prepend);
            // The path is rebuilt on every draw from the current offsets. SearchPoint's interior
            // test reuses this path, so the test reflects the last drawn shape.
            this.SetConcreteShapePath();
            // A transparent fill means only the outline is drawn.
            if (Fill == Color.Transparent)
            {
                // The stroke opacity is written into the alpha of the Stroke color itself before
                // the pen is made.
                Stroke = Color.FromArgb(m_nStrokeOpacity, Stroke);
                Pen pen = new Pen(this.Stroke, m_nStrokeWidth);
                g.DrawPath(pen, m_gpConcretePath);
                pen.Dispose();
            }
            else
            {
                // The fill is painted first and the outline after, so the outline sits on top of
                // the fill.
                Fill = Color.FromArgb(m_nFillOpacity, Fill);
                Brush brush = new SolidBrush(this.Fill);
                g.FillPath(brush, m_gpConcretePath);
                brush.Dispose();
                Stroke = Color.FromArgb(m_nStrokeOpacity, Stroke);
                Pen pen = new Pen(this.Stroke, m_nStrokeWidth);
                g.DrawPath(pen, m_gpConcretePath);
                pen.Dispose();
            }

            // When selected, the marks are drawn with bTransform false so they reuse the transform
            // already set, and DrawSelectedMark resets it. Otherwise the reset happens here, so
            // the next shape starts from identity.
            if (m_bSelected)
            {
                this.DrawSelectedMark(g, false);
            }
            else
            {
                g.ResetTransform();
            }
        }

        /// <summary>
        /// 绘制选中标记
        /// </summary>
        /// <param name="g"></param>
        /// <param name="bTransform"></param>
        public override void DrawSelectedMark(Graphics g, bool bTransform)
        {
                // The base marks are drawn first. The vertex squares below are drawn only while
                // selected.
                base.DrawSelectedMark(g, bTransform);
                if (m_bSelected)
                {
                    // With bTransform true, the same pivot and center transform as DrawShape is
                    // rebuilt. Any pending translation distance is appended after it, so the marks
                    // follow a move that is still in progress.
                    if (bTransform)
                    {
                        if (m_bRotated)
                        {
                            g.TranslateTransform(m_nXCenter - this.m_nXRotateCenter, m_nYCenter - this.m_nYRotateCenter);
                            g.RotateTransform(m_nRotateAngle, MatrixOrder.Append);
                            g.TranslateTransform(m_nXRotateCenter, m_nYRotateCenter, MatrixOrder.Append);
                        }
                        else
                        {
                            g.TranslateTransform(m_nXCenter, m_nYCenter);
                        }
                        if (m_bTranslated)
                        {
                            g.TranslateTransform(m_nXTranslateDist, m_nYTranslateDist, MatrixOrder.Append);
                        }
                    }   
                    // Each vertex gets a blue square of side 2*DragSize centered on it. The offset
                    // is negated on each flipped axis before drawing.
                    Brush bush = Brushes.Blue;
                    for (int i = 0; i < pointArray.Length; i++)
                    {
                        PointF pio = pointArray[i];
                        if (m_bHorizFlipped)
                            pio.X = -pio.X;
                        if (m_bVertFlipped)
                            pio.Y = -pio.Y;
                        g.FillRectangle(bush, pio.X - DragSize, pio.Y - DragSize, 2 * DragSize, 2 * DragSize);
                    }
                }
                // The transform is always reset on exit, whether or not anything was drawn.
                g.ResetTransform();
        }
        /// <summary>
        /// 设置多边形实际路径
        /// </summary>
        protected virtual void SetConcreteShapePath()
        {
            // Clears the previous figure. An empty vertex array leaves the path empty.
            m_gpConcretePath.Reset();
            if (pointArray.Length == 0)
                return;
            // Copies the vertices and repeats the first one at the end, so AddLines draws a closed
            // outline. For example, 3 vertices give 4 points and 3 edges.
            PointF[] pins = new PointF[pointArray.Length + 1];
            for (int i = 0; i < pointArray.Length; i++)
            {
                pins[i] = pointArray[i];
            }
            pins[pointArray.Length] = pointArray[0];
            m_gpConcretePath.AddLines(pins);
        }

        /// <summary>
        /// 点到线段的距离
        /// </summary>
        private static float SegmentDistance(PointF p, PointF a, PointF b)
        {
            // Projects p onto the line through a and b with parameter t, clamped to 0..1 so the
            // nearest point stays on the segment. A zero-length segment uses t = 0, giving the
            // distance to a. Example: a (0,0), b (10,0), p (15,3): t = 1.5 is clamped to 1, the
            // nearest point is (10,0), and the result is sqrt(34), about 5.83.
            float dx = b.X - a.X, dy = b.Y - a.Y;
            float lenSq = dx * dx + dy * dy;
            float t = lenSq == 0 ? 0 : ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / lenSq;
            t = Math.Max(0, Math.Min(1, t));
            float ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y;
            return (float)Math.Sqrt(ex * ex + ey * ey);
        }


        /// <summary>
        /// 处理多边形的热点移动
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public override bool SvgMoveHotPoint(PointF point, bool bNeedTranslate)
        {
                // With bNeedTranslate false the point goes through TranslatePointToCenter. With
                // true it is used as a center-relative offset already, which is what Replay passes
                // from a recorded operation.
                PointF pPoint = point;

                if (!bNeedTranslate)
                    pPoint = TranslatePointToCenter(point);
                // pointArray holds unflipped offsets and drawing mirrors them, so a pointer on a
                // flipped axis is negated back before it is stored.
                if (IsHorizFliped)
                    pPoint.X = -pPoint.X;
                if (IsVertFliped)
                    pPoint.Y = -pPoint.Y;
                // Overwrites the vertex chosen by the last SearchPoint hit or by Replay through
                // the static index.
                pointArray[m_iHotPtIndex].X = pPoint.X;
                pointArray[m_iHotPtIndex].Y = pPoint.Y;

                base.SvgMoveHotPoint(point, bNeedTranslate);
                // Recenters at once, so every move call leaves the center at the middle of the new
                // vertex box and commits the sizes.
                SvgReleaseHotPoint();
                return true;
        }
        /// <summary>
        /// 处理多边形的热点移动
        /// </summary>
        /// <returns></returns>
        public override bool SvgReleaseHotPoint()
        {
                // Builds the box of the center-relative offsets, starting from a zero-size box at
                // the first vertex. The array must not be empty.
                PointF tmpPointF = pointArray[0];
                m_rectBounding = new RectangleF(tmpPointF.X, tmpPointF.Y, 0, 0);
                for (int i = 1; i < pointArray.Length; i++)
                {
                    tmpPointF = pointArray[i];
                    //求出多边形的包围矩形
                    m_rectBounding = RectangleF.FromLTRB(Math.Min(m_rectBounding.Left, tmpPointF.X),
                                                        Math.Min(m_rectBounding.Top, tmpPointF.Y),
                                                        Math.Max(m_rectBounding.Right, tmpPointF.X),
                                                        Math.Max(m_rectBounding.Bottom, tmpPointF.Y));
                }
                //再加上线型宽度
                m_rectBounding.Inflate(m_nStrokeWidth / 2, m_nStrokeWidth / 2);
                // 宽度和高度
                nWidth = m_rectBounding.Width;
                // The box was inflated by half the stroke width on each side before this, so these
                // sizes include the stroke. They also become the starting sizes for the next
                // stretch.
                nHeight = m_rectBounding.Height;
                nWidth0 = nWidth;
                nHeight0 = nHeight;
                PointF ptTmp = new PointF();
                // ptTmp is the middle of the box, which is the offset from the old center to where
                // the new center belongs.
                if (m_bRotated)
                {
                    ptTmp.X = m_rectBounding.Left + m_rectBounding.Width / 2;
                    ptTmp.Y = m_rectBounding.Top + m_rectBounding.Height / 2;
                }
                else
                {
                    ptTmp.X = m_rectBounding.Left + m_rectBounding.Width / 2;
                    ptTmp.Y = m_rectBounding.Top + m_rectBounding.Height / 2;
                }
                // The center moves by that offset in absolute coordinates.
                m_nXRealCenter += ptTmp.X;
                m_nYRealCenter += ptTmp.Y;
                m_nXCenter += ptTmp.X;
                m_nYCenter += ptTmp.Y;
                float delta_x, delta_y;
                // delta is how far the center moved from its committed value, and is negated on
                // flipped axes. When the committed center equalled the current one, this is
                // exactly ptTmp.
                delta_x = m_nXCenter - m_nXCenter0;
                delta_y = m_nYCenter - m_nYCenter0;
                if (IsHorizFliped)
                    delta_x = -delta_x;
                if (IsVertFliped)
                    delta_y = -delta_y;
                // Commits the new center and puts the pivot on it, so moving a vertex resets the
                // rotation pivot to the shape's center.
                m_nXCenter0 = m_nXCenter;
                m_nYCenter0 = m_nYCenter;
                m_nXRotateCenter = m_nXCenter;
                m_nYRotateCenter = m_nYCenter;
                m_nXRotateCenter0 = m_nXCenter;
                m_nYRotateCenter0 = m_nYCenter;

                // Every offset in both arrays is shifted by minus delta, so vertices keep their
                // absolute positions while the center moves. Example: offsets (-10,0) and (30,0)
                // with no stroke give a middle of (10,0). The center moves 10 right and the
                // offsets become (-20,0) and (20,0).
                for (int i = 0; i < pointArray.Length; i++)
                {

                    pointArray0[i].X -= delta_x;
                    pointArray0[i].Y -= delta_y;
                    pointArray[i].X -= delta_x;
                    pointArray[i].Y -= delta_y;

                }
                // The bounding and handle rectangles are rebuilt around the origin using the new
                // sizes, in the same layout as in GetBoundingRect.
                m_rectBounding = new RectangleF(-nWidth / 2, -nHeight / 2, nWidth, nHeight);
                m_rectBounding.Inflate(m_nStrokeWidth / 2, m_nStrokeWidth / 2);
                float rectLeft = -m_nRotateCircleRadius;
                float rectTop = -m_nRotateCircleHeight - 2 * m_nRotateCircleRadius - (nHeight + m_nStrokeWidth + m_nSelPenWidth) / 2;
                m_rectMidtop = new RectangleF(rectLeft, rectTop, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
                rectLeft = (nWidth + m_nStrokeWidth + m_nSelPenWidth) / 2;
                rectTop = (nHeight + m_nStrokeWidth + m_nSelPenWidth) / 2;
                m_rectRightbottom = new RectangleF(rectLeft, rectTop, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
                rectLeft = nWidth / 2;
                rectTop = nHeight / 2;
                m_rectLink = new RectangleF(-rectLeft, rectTop - m_nLinkRectangleLen,
                    m_nLinkRectangleLen, m_nLinkRectangleLen);
                return base.SvgReleaseHotPoint();
        }
        /// <summary>
        /// 拉伸初始化
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public override bool SvgStretchInit(PointF point)
        {
                // Stores the drag point so GetOperation can record it for a Create operation and
                // Replay can rerun this.
                m_ptInitStretchCurrent = point;
                PointF pPoint = point;
                // The size is the distance from the anchor m_nInitXPos and m_nInitYPos to the
                // pointer. A drag of less than 1 unit on either axis is rejected and leaves the
                // shape unchanged.
                float width = Math.Abs(pPoint.X - m_nInitXPos);
                float height = Math.Abs(pPoint.Y - m_nInitYPos);
                if (Math.Abs(width) < 1 || Math.Abs(height) < 1)
                {
                    return false;
                }

                // The center sits midway between the anchor and the pointer, and the pivot is
                // placed on it.
                m_nXCenter = (pPoint.X + m_nInitXPos) / 2;
                m_nYCenter = (pPoint.Y + m_nInitYPos) / 2;
                m_nXRotateCenter = m_nXCenter;
                m_nYRotateCenter = m_nYCenter;
                nWidth = width;
                nHeight = height;

                // Ratios are taken against the starting size from GetBoundingRect or SvgEnd.
                // Example: a starting width of 50 and a drag width of 100 give ratex 2, so an
                // offset of -25 becomes -50.
                float ratex = nWidth / nWidth0;
                float ratey = nHeight / nHeight0;
                float newx = 0, newy = 0;
                for (int i = 0; i < pointArray.Length; i++)
                {
                    newx = (float)(ratex * pointArray0[i].X);
                    newy = (float)(ratey * pointArray0[i].Y);
                    pointArray[i] = new PointF(newx, newy);
                }
                // The bounding box and handle rectangles follow the new size, in the same layout
                // as in GetBoundingRect.
                m_rectBounding = new RectangleF(-nWidth / 2, -nHeight / 2, nWidth, nHeight);
                m_rectBounding.Inflate(m_nStrokeWidth / 2, m_nStrokeWidth / 2);
                float rectLeft = -m_nRotateCircleRadius;
                float rectTop = -m_nRotateCircleHeight - 2 * m_nRotateCircleRadius - (nHeight + m_nStrokeWidth + m_nSelPenWidth) / 2;
                m_rectMidtop = new RectangleF(rectLeft, rectTop, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
                rectLeft = (nWidth + m_nStrokeWidth + m_nSelPenWidth) / 2;
                rectTop = (nHeight + m_nStrokeWidth + m_nSelPenWidth) / 2;
                m_rectRightbottom = new RectangleF(rectLeft, rectTop, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
                rectLeft = -nWidth / 2;
                rectTop = nHeight / 2;
                m_rectLink = new RectangleF(rectLeft, rectTop - m_nLinkRectangleLen,
                                m_nLinkRectangleLen, m_nLinkRectangleLen);
                return true;
        }

        /// <summary>
        /// 北南方向拉伸
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public override bool SvgNSStretch(PointF point)
        {
                // If the pivot has drifted from the center, ResetRotateCenter is called before
                // measuring.
                if (m_nXCenter != m_nXRotateCenter || m_nYCenter != m_nYRotateCenter)
                    ResetRotateCenter();
                PointF pPoint = TranslatePointToCenter(point);

                // distance is how far the pointer is below the committed bottom edge at
                // nHeight0/2. Example: nHeight0 60 with the pointer at y = 40 gives distance 10
                // and a new height of 70.
                float distance = pPoint.Y - nHeight0 / 2;
                float nNewHeight = nHeight0 + distance;
                // A pointer above the committed top edge is rejected.
                if (pPoint.Y < -nHeight0 / 2)
                {
                    return false;
                }
                float fx = 0, fy = 0;
                // When rotated, the growth runs along the shape's own downward axis turned by the
                // committed angle, which is the vector (-sin, cos) times distance.
                if (m_bRotated)
                {
                    double dx = -distance * Math.Sin(m_nRotateAngle0 * Math.PI / 180);
                    double dy = distance * Math.Cos(m_nRotateAngle0 * Math.PI / 180);
                    fx = (float)dx;
                    fy = (float)dy;
                }
                else
                {
                    fy = distance;
                }

                // The center and pivot move by half the growth from their committed values, so the
                // top edge stays put. In the example the center moves 5 down, and the top stays at
                // -35 + 5 = -30.
                m_nXCenter = m_nXCenter0 + fx / 2;
                m_nYCenter = m_nYCenter0 + fy / 2;
                m_nXRotateCenter = m_nXRotateCenter0 + fx / 2;
                m_nYRotateCenter = m_nYRotateCenter0 + fy / 2;
                nHeight = nNewHeight;
                // Only the Y offsets are scaled, and always from pointArray0, so repeated calls
                // during one drag do not compound.
                float ratex = 1, ratey = nHeight / nHeight0;
                float newx = 0, newy = 0;
                for (int i = 0; i < pointArray.Length; i++)
                {
                    newx = (float)(ratex * pointArray0[i].X);
                    newy = (float)(ratey * pointArray0[i].Y);
                    pointArray[i] = new PointF(newx, newy);
                }
                // The rectangles follow the new height, in the same layout as in GetBoundingRect.
                m_rectBounding = new RectangleF(-nWidth / 2, -nHeight / 2, nWidth, nHeight);
                m_rectBounding.Inflate(m_nStrokeWidth / 2, m_nStrokeWidth / 2);
                float rectLeft = -m_nRotateCircleRadius;
                float rectTop = -m_nRotateCircleHeight - 2 * m_nRotateCircleRadius - (nHeight + m_nStrokeWidth + m_nSelPenWidth) / 2;
                m_rectMidtop = new RectangleF(rectLeft, rectTop, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
                rectLeft = (nWidth + m_nStrokeWidth + m_nSelPenWidth) / 2;
                rectTop = (nHeight + m_nStrokeWidth + m_nSelPenWidth) / 2;
                m_rectRightbottom = new RectangleF(rectLeft, rectTop, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
                rectLeft = -nWidth / 2;
                rectTop = nHeight / 2;
                m_rectLink = new RectangleF(rectLeft, rectTop - m_nLinkRectangleLen,
                                m_nLinkRectangleLen, m_nLinkRectangleLen);
                return true;
        }

        /// <summary>
        /// 东西方向拉伸
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public override bool SvgWEStretch(PointF point)
        {
                // If the pivot has drifted from the center, ResetRotateCenter is called before
                // measuring.
                if (m_nXCenter != m_nXRotateCenter || m_nYCenter != m_nYRotateCenter)
                    ResetRotateCenter();
                PointF pPoint = TranslatePointToCenter(point);

                // distance is how far the pointer is past the committed right edge. Example:
                // nWidth0 80 with the pointer at x = 50 gives distance 10 and a new width of 90.
                float distance = pPoint.X - nWidth0 / 2;
                float nNewWidth = nWidth0 + distance;
                // A pointer left of the committed left edge is rejected.
                if (pPoint.X < -nWidth0 / 2)
                {
                    return false;
                }
                float fx = 0, fy = 0;
                // When rotated, the growth runs along the shape's own X axis turned by the
                // committed angle, which is the vector (cos, sin) times distance.
                if (m_bRotated)
                {
                    double dx = distance * Math.Cos(m_nRotateAngle0 * Math.PI / 180);
                    double dy = distance * Math.Sin(m_nRotateAngle0 * Math.PI / 180);
                    fx = (float)dx;
                    fy = (float)dy;
                }
                else
                {
                    fx = distance;
                }

                // Moving the center and pivot by half the growth keeps the left edge fixed.
                m_nXCenter = m_nXCenter0 + fx / 2;
                m_nYCenter = m_nYCenter0 + fy / 2;

                m_nXRotateCenter = m_nXRotateCenter0 + fx / 2;
                m_nYRotateCenter = m_nYRotateCenter0 + fy / 2;
                nWidth = nNewWidth;
                // Only the X offsets are scaled, and always from the starting offsets.
                float ratex = nWidth / nWidth0, ratey = 1;
                float newx = 0, newy = 0;
                for (int i = 0; i < pointArray.Length; i++)
                {
                    newx = (float)(ratex * pointArray0[i].X);
                    newy = (float)(ratey * pointArray0[i].Y);
                    pointArray[i] = new PointF(newx, newy);
                }
                // The rectangles follow the new width, in the same layout as in GetBoundingRect.
                m_rectBounding = new RectangleF(-nWidth / 2, -nHeight / 2, nWidth, nHeight);
                m_rectBounding.Inflate(m_nStrokeWidth / 2, m_nStrokeWidth / 2);
                float rectLeft = -m_nRotateCircleRadius;
                float rectTop = -m_nRotateCircleHeight - 2 * m_nRotateCircleRadius - (nHeight + m_nStrokeWidth + m_nSelPenWidth) / 2;
                m_rectMidtop = new RectangleF(rectLeft, rectTop, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
                rectLeft = (nWidth + m_nStrokeWidth + m_nSelPenWidth) / 2;
                rectTop = (nHeight + m_nStrokeWidth + m_nSelPenWidth) / 2;
                m_rectRightbottom = new RectangleF(rectLeft, rectTop, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
                rectLeft = -nWidth / 2;
                rectTop = nHeight / 2;
                m_rectLink = new RectangleF(rectLeft, rectTop - m_nLinkRectangleLen,
                                m_nLinkRectangleLen, m_nLinkRectangleLen);
                return true;
        }

        /// <summary>
        /// 对当前点进行拉伸操作
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public override bool SvgStretch(PointF point)
        {
                // The base class must accept the stretch first. A false from it stops everything
                // here.
                if (!base.SvgStretch(point))
                    return false;
                // If the pivot has drifted from the center, ResetRotateCenter is called before
                // measuring.
                if (m_nXCenter != m_nXRotateCenter || m_nYCenter != m_nYRotateCenter)
                    ResetRotateCenter();
                // The pointer is made center-relative. The call is rejected if either coordinate
                // is below 25, so the dragged corner cannot come within 25 units of the center on
                // either axis.
                PointF pPoint = TranslatePointToCenter(point);
                if (pPoint.X < 25 || pPoint.Y < 25)
                    return false;

                // Both distances are measured past the committed bottom-right corner. Example: 80
                // by 40 with the pointer at (50,30) gives distances (10,10) and a new size of 90
                // by 50.
                float distancex = pPoint.X - nWidth0 / 2;
                float distancey = pPoint.Y - nHeight0 / 2;
                float nNewWidth = nWidth0 + distancex;
                float nNewHeight = nHeight0 + distancey;
                if (pPoint.X < -nWidth0 / 2 + 1 || pPoint.Y < -nHeight0 / 2 + 1)
                {
                    return false;
                }

                float fx = 0, fy = 0;
                // When rotated, the growth vector (distancex, distancey) is turned by the
                // committed angle with the standard rotation formula.
                if (m_bRotated)
                {
                    double dx = distancex * Math.Cos(m_nRotateAngle0 * Math.PI / 180) - distancey * Math.Sin(m_nRotateAngle0 * Math.PI / 180);
                    double dy = distancey * Math.Cos(m_nRotateAngle0 * Math.PI / 180) + distancex * Math.Sin(m_nRotateAngle0 * Math.PI / 180);
                    fx = (float)dx;
                    fy = (float)dy;
                }
                else
                {
                    fx = distancex;
                    fy = distancey;
                }

                // The center moves half the growth, so the top-left corner stays fixed.
                float newCenterX = m_nXCenter0 + fx / 2;
                float newCenterY = m_nYCenter0 + fy / 2;
                float newCenterX_rc = 0, newCenterY_rc = 0;
                // When rotated, the pivot moves by the same half vector from its committed value.
                // Without rotation it simply follows the center.
                if (m_bRotated)
                {
                    newCenterX_rc = m_nXRotateCenter0 + fx / 2;
                    newCenterY_rc = m_nYRotateCenter0 + fy / 2;
                }
                else
                {
                    newCenterX_rc = newCenterX;
                    newCenterY_rc = newCenterY;
                }

                m_nXCenter = newCenterX;
                m_nYCenter = newCenterY;
                m_nXRotateCenter = newCenterX_rc;
                m_nYRotateCenter = newCenterY_rc;
                nWidth = nNewWidth;
                nHeight = nNewHeight;

                // Both axes are rescaled from the starting offsets.
                float ratex = nWidth / nWidth0, ratey = nHeight / nHeight0;
                float newx = 0, newy = 0;
                for (int i = 0; i < pointArray.Length; i++)
                {
                    newx = (float)(ratex * pointArray0[i].X);
                    newy = (float)(ratey * pointArray0[i].Y);
                    pointArray[i] = new PointF(newx, newy);
                }
                m_rectBounding = new RectangleF(-nWidth / 2, -nHeight / 2, nWidth, nHeight);
                m_rectBounding.Inflate(m_nStrokeWidth / 2, m_nStrokeWidth / 2);
                float rectLeft = -m_nRotateCircleRadius;
                float rectTop = -m_nRotateCircleHeight - 2 * m_nRotateCircleRadius - (nHeight + m_nStrokeWidth + m_nSelPenWidth) / 2;
                m_rectMidtop = new RectangleF(rectLeft, rectTop, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
                rectLeft = (nWidth + m_nStrokeWidth + m_nSelPenWidth) / 2;
                rectTop = (nHeight + m_nStrokeWidth + m_nSelPenWidth) / 2;
                m_rectRightbottom = new RectangleF(rectLeft, rectTop, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
                rectLeft = -nWidth / 2;
                rectTop = nHeight / 2;
                m_rectLink = new RectangleF(rectLeft, rectTop - m_nLinkRectangleLen,
                                m_nLinkRectangleLen, m_nLinkRectangleLen);
                // Commits at once, so the next call measures its distances from the size just
                // reached rather than from the start of the drag.
                SvgEnd();
                return true;
        }

        /// <summary>
        /// 按着指定的长度进行拉伸操作
        /// </summary>
        /// <param name="dXref"></param>
        /// <param name="dYref"></param>
        /// <returns></returns>
        public override bool SvgStretch0(double dXref, double dYref)
        {
                // The call is rejected if either target size would exceed 4000.
                if (nWidth0 * dXref > 4000 || nHeight0 * dYref > 4000)
                    return false;
                nWidth = (float)(nWidth0 * dXref);
                nHeight = (float)(nHeight0 * dYref);
                
                // Each size is kept at no less than 2 plus the stroke width. This limit applies to
                // nWidth and nHeight and the rectangles only; the vertices below are scaled by the
                // raw factors.
                if (nWidth < 2 + m_nStrokeWidth)
                    nWidth = 2 + m_nStrokeWidth;
                if (nHeight < 2 + m_nStrokeWidth)
                    nHeight = 2 + m_nStrokeWidth;
                float newx = 0, newy = 0;
                // Offsets are scaled from pointArray0 by the given factors. SvgEnd is not called,
                // so pointArray0 and nWidth0 keep their old values and repeated calls scale from
                // the same base.
                for (int i = 0; i < pointArray.Length; i++)
                {
                    newx = (float)(dXref * pointArray0[i].X);
                    newy = (float)(dYref * pointArray0[i].Y);
                    pointArray[i] = new PointF(newx, newy);
                }
                // The rectangles follow the new size, in the same layout as in GetBoundingRect.
                m_rectBounding = new RectangleF(-nWidth / 2, -nHeight / 2, nWidth, nHeight);
                m_rectBounding.Inflate(m_nStrokeWidth / 2, m_nStrokeWidth / 2);
                float rectLeft = -m_nRotateCircleRadius;
                float rectTop = -m_nRotateCircleHeight - 2 * m_nRotateCircleRadius - (nHeight + m_nStrokeWidth + m_nSelPenWidth) / 2;
                m_rectMidtop = new RectangleF(rectLeft, rectTop, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
                rectLeft = (nWidth + m_nStrokeWidth + m_nSelPenWidth) / 2;
                rectTop = (nHeight + m_nStrokeWidth + m_nSelPenWidth) / 2;
                m_rectRightbottom = new RectangleF(rectLeft, rectTop, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
                rectLeft = -nWidth / 2;
                rectTop = nHeight / 2;
                m_rectLink = new RectangleF(rectLeft, rectTop - m_nLinkRectangleLen,
                    m_nLinkRectangleLen, m_nLinkRectangleLen);
                return true;
        }


        /// <summary>
        /// 解析多边形的自己的数据
        /// </summary>
        /// <param name="sPoints"></param>
        public void ParsePointsData(string sPoints)
        {
            string strCoord = sPoints;
            strCoord = strCoord.Trim();
            // Splits on spaces, commas, tabs and line breaks and drops empty pieces, so "10,20
            // 30,40" and "10 20,30 40" give the same two points.
            string[] strSplit = strCoord.Split(new char[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            ArrayList pointList = new ArrayList();
            // Consumes numbers two at a time, and a trailing odd number is ignored. Example: "1,2
            // 3" gives the single point (1,2).
            for (int j = 0; j + 1 < strSplit.Length; j += 2)
            {
                string strX = strSplit[j];
                string strY = strSplit[j + 1];
                float xPos = SvgDoc.ParseFloat(strX, localFormatProvider);
                float yPos = SvgDoc.ParseFloat(strY, localFormatProvider);
                PointF point = new PointF(xPos, yPos);
                pointList.Add(point);
            }

            // All three arrays get the parsed count, and pointFillArray is only allocated. An
            // empty string gives zero-length arrays, and both arrays hold absolute coordinates
            // afterwards.
            int vaildPoint = pointList.Count;
            pointArray = new PointF[vaildPoint];
            pointArray0 = new PointF[vaildPoint];
            pointFillArray = new PointF[vaildPoint];
            for (int i = 0; i < vaildPoint; i++)
            {
                pointArray[i] = (PointF)pointList[i];
                pointArray0[i] = pointArray[i];
            }
        }

        /// <summary>
        /// 获取复位的包围矩形，都已求精确
        /// </summary>
        public void GetBoundingRect()
        {
            // Expects the absolute coordinates left by ParsePointsData, since the center is
            // derived from them. With no vertices the method returns and changes nothing.
            if (pointArray.Length <= 0)
                return;
            // Grows a box from a zero-size rectangle at the first vertex to cover every vertex.
            PointF tmpPointF = pointArray[0];
            m_rectBounding = new RectangleF(tmpPointF.X, tmpPointF.Y, 0, 0);
            for (int i = 1; i < pointArray.Length; i++)
            {
                tmpPointF = pointArray[i];
                m_rectBounding = RectangleF.FromLTRB(Math.Min(m_rectBounding.Left, tmpPointF.X),
                                                     Math.Min(m_rectBounding.Top, tmpPointF.Y),
                                                     Math.Max(m_rectBounding.Right, tmpPointF.X),
                                                     Math.Max(m_rectBounding.Bottom, tmpPointF.Y));
            }

            // 求出宽度和高度

            nWidth = m_rectBounding.Width;
            // These sizes exclude the stroke width and also become the starting sizes for
            // stretching.
            nHeight = m_rectBounding.Height;
            nWidth0 = nWidth;
            nHeight0 = nHeight;

            // 求中心点的位置
            // 求出新的中心点
            m_nXCenter = m_rectBounding.Left + m_rectBounding.Width / 2;
            // The center is the box middle, and both arrays are shifted by it to become offsets.
            // Example: (10,10), (50,10), (30,40) give a 40 by 30 box, center (30,25), and offsets
            // (-20,-15), (20,-15), (0,15).
            m_nYCenter = m_rectBounding.Top + m_rectBounding.Height / 2;
            m_nXCenter0 = m_nXCenter;
            m_nYCenter0 = m_nYCenter;
            for (int i = 0; i < pointArray.Length; i++)
            {
                pointArray0[i].X = pointArray0[i].X - m_nXCenter0;
                pointArray0[i].Y = pointArray0[i].Y - m_nYCenter0;
                pointArray[i].X = pointArray[i].X - m_nXCenter;
                pointArray[i].Y = pointArray[i].Y - m_nYCenter;
            }
            // The pivot defaults to the center only while it is still (0,0), so a pivot already
            // read from RX and RY is kept.
            if (m_nXRotateCenter == 0 && m_nYRotateCenter == 0)
            {
                m_nXRotateCenter = m_nXCenter;
                m_nYRotateCenter = m_nYCenter;
                m_nXRotateCenter0 = m_nXRotateCenter;
                m_nYRotateCenter0 = m_nYRotateCenter;
            }
            //辅助直线和选择矩形
            m_rectBounding = new RectangleF(-nWidth / 2, -nHeight / 2, nWidth, nHeight);
            m_rectBounding.Inflate(m_nStrokeWidth / 2, m_nStrokeWidth / 2);
            // m_rectMidtop is a square of side twice m_nRotateCircleRadius, centered on X = 0. It
            // sits above the top edge by m_nRotateCircleHeight plus its own size, counting half
            // the stroke and selection pen widths. Example: height 40, stroke 2, pen 1, radius 5,
            // circle height 20 give a top of -20 - 10 - 21.5 = -51.5.
            float rectLeft = -m_nRotateCircleRadius;
            float rectTop = -m_nRotateCircleHeight - 2 * m_nRotateCircleRadius - (nHeight + m_nStrokeWidth + m_nSelPenWidth) / 2;
            m_rectMidtop = new RectangleF(rectLeft, rectTop, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
            // m_rectRightbottom has the same size and starts just outside the bottom-right corner,
            // past half the stroke and pen widths.
            rectLeft = (nWidth + m_nStrokeWidth + m_nSelPenWidth) / 2;
            rectTop = (nHeight + m_nStrokeWidth + m_nSelPenWidth) / 2;
            m_rectRightbottom = new RectangleF(rectLeft, rectTop, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
            // m_rectLink is a square of side m_nLinkRectangleLen inside the box, in its
            // bottom-left corner.
            rectLeft = nWidth / 2;
            rectTop = nHeight / 2;
            m_rectLink = new RectangleF(-rectLeft, rectTop - m_nLinkRectangleLen,
                m_nLinkRectangleLen, m_nLinkRectangleLen);
        }


        /// <summary>
        /// 按着指定的尺度进行拉伸操作
        /// </summary>
        /// <param name="scaleX"></param>
        /// <param name="scaleY"></param>
        /// <returns></returns>
        public override bool SvgScale(float scaleX, float scaleY)
        {
                // The center is scaled about the absolute origin, so the position changes too.
                // Example: center (100,50) at scale 2 becomes (200,100), and the offsets, width
                // and height scale with it.
                m_nXCenter *= scaleX;
                m_nYCenter *= scaleY;
                nWidth *= scaleX;
                nHeight *= scaleY;
                for (int i = 0; i < pointArray.Length; i++)
                {
                    pointArray[i].X *= scaleX;
                    pointArray[i].Y *= scaleY;
                }
                // Commits the scale so Points and the starting values follow it.
                SvgEnd();
                return true;
        }

        /// <summary>
        /// 完成一次编辑操作，记录本次的内容
        /// </summary>
        /// <returns></returns>
        public override bool SvgEnd()
        {
                // 中心坐标能表示平移
                m_nXCenter0 = m_nXCenter;
                // Current center, pivot, angle and sizes become the starting values that the next
                // stretch or move measures from.
                m_nYCenter0 = m_nYCenter;
                // 旋转是围绕中心坐标和当前轴坐标的点进行的
                m_nXRotateCenter0 = m_nXRotateCenter;
                m_nYRotateCenter0 = m_nYRotateCenter;
                // 旋转角
                m_nRotateAngle0 = m_nRotateAngle;
                // 尺度
                nWidth0 = nWidth;
                nHeight0 = nHeight;
                // The pivot is stored as two-decimal text through localFormatProvider, which
                // FinishEleAttr parses back.
                RX = m_nXRotateCenter.ToString("f2", localFormatProvider);
                RY = m_nYRotateCenter.ToString("f2", localFormatProvider);
                // 各点
                for (int i = 0; i < pointArray.Length; i++)
                {
                    // 作为备份
                    pointArray0[i] = pointArray[i];
                }
                // Points is rebuilt as absolute coordinates by adding the center to each offset,
                // as "x,y" pairs separated by spaces with the trailing space trimmed. Example:
                // offset (-20,-15) with center (30,25) gives "10.00,10.00".
                float nx, ny;
                string strPoints = "";
                for (int i = 0; i < pointArray.Length; i++)
                {
                    nx = pointArray[i].X + m_nXCenter;
                    ny = pointArray[i].Y + m_nYCenter;
                    strPoints = strPoints + nx.ToString("f2", localFormatProvider) + "," + ny.ToString("f2", localFormatProvider) + " ";
                }
                strPoints = strPoints.Trim();
                Points = strPoints;
                // The transform attribute is refreshed before the base commit runs.
                SetTransformData();
                base.SvgEnd();
                return true;
        }

        public override void FinishEleAttr()
        {
            // Runs after the attributes are loaded. It parses the points as absolute coordinates
            // and the transform, and reads the pivot from RX and RY only when they are not empty.
            base.FinishEleAttr();
            this.ParsePointsData(this.Points);
            this.ParseTransformData(this.Transform);
            if (RX.Length > 0)
            {
                m_nXRotateCenter = SvgDoc.ParseFloat(RX, localFormatProvider);
            }
            if (RY.Length > 0)
            {
                m_nYRotateCenter = SvgDoc.ParseFloat(RY, localFormatProvider);
            }
            // When the root requests conversion, X values map to x*xratio + m_nXDiff*(xratio - 1)
            // and Y values are multiplied by yratio. Example: xratio 2 and m_nXDiff 10 turn x = 5
            // into 20.
            if (m_doc.GetSvgRoot().m_bConvert)
            {
                float xratio = m_doc.GetSvgRoot().m_nXRatio;
                float yratio = m_doc.GetSvgRoot().m_nYRatio;
                m_nXRotateCenter = m_nXRotateCenter * xratio + (m_nXDiff * xratio - m_nXDiff);
                m_nYRotateCenter *= yratio;
                for (int i = 0; i < pointArray.Length; i++)
                {
                    pointArray[i].X = pointArray[i].X * xratio + (m_nXDiff * xratio - m_nXDiff);
                    pointArray[i].Y *= yratio;
                    pointArray0[i].X = pointArray0[i].X * xratio + (m_nXDiff * xratio - m_nXDiff);
                    pointArray0[i].Y *= yratio;
                }
                // The converted pivot and points are written back to the attributes. The points
                // are still absolute here, so no center is added, unlike in SvgEnd.
                RX = m_nXRotateCenter.ToString("f2", localFormatProvider);
                RY = m_nYRotateCenter.ToString("f2", localFormatProvider);
                for (int i = 0; i < pointArray.Length; i++)
                {
                    // 作为备份
                    pointArray0[i] = pointArray[i];
                }
                float nx, ny;
                string strPoints = "";
                for (int i = 0; i < pointArray.Length; i++)
                {
                    nx = pointArray[i].X;
                    ny = pointArray[i].Y;
                    strPoints = strPoints + nx.ToString("f2", localFormatProvider) + "," + ny.ToString("f2", localFormatProvider) + " ";
                }
                strPoints = strPoints.Trim();
                Points = strPoints;
                // 旋转是围绕中心坐标和当前轴坐标的点进行的
                m_nXRotateCenter0 = m_nXRotateCenter;
                m_nYRotateCenter0 = m_nYRotateCenter;
                m_nRotateAngle0 = m_nRotateAngle;
                SetTransformData();
            }
            // Turns the absolute points into center-relative offsets and sets the center.
            GetBoundingRect();
            // With no pivot loaded, the pivot is the center and is written to RX and RY so later
            // loads find it.
            if (RX.Length == 0 && RY.Length == 0)
            {
                m_nXRotateCenter = m_nXCenter;
                m_nYRotateCenter = m_nYCenter;
                RX = m_nXRotateCenter.ToString("f2", localFormatProvider);
                RY = m_nYRotateCenter.ToString("f2", localFormatProvider);
            }

        }

        /// <summary>
        /// 查看多边形所在的位置
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public override SvgElement.PointPosition SearchPoint(PointF point)
        {
            // While selected, vertex hits come first. Each vertex gets a 4*DragSize square in
            // center-relative space, mirrored on flipped axes, and the first match in array order
            // wins and is stored in the static index.
            if (m_bSelected)
            {
                PointF pPoint = TranslatePointToCenter(point);
                for (int i = 0; i < pointArray.Length; i++)
                {
                    PointF lPointF = pointArray[i];
                    if (m_bHorizFlipped)
                        lPointF.X = -lPointF.X;
                    if (m_bVertFlipped)
                        lPointF.Y = -lPointF.Y;
                    RectangleF r = new RectangleF(lPointF.X - 2 * DragSize, lPointF.Y - 2 * DragSize, 4 * DragSize, 4 * DragSize);
                    if (r.Contains(pPoint))
                    {
                        m_iHotPtIndex = i;
                        return SvgElement.PointPosition.ppHotPoints;
                    }
                }

                // With no vertex hit, the base class decides.
                return base.SearchPoint(point);
            }
            // 不是当前选中状态的
            SvgElement.PointPosition pos = base.SearchPoint(point);
            if (pos != SvgElement.PointPosition.ppUndefined || Fill != Color.Transparent)
            {
                return pos;
            }
            PointF pPoint0 = TranslatePointToCenter(point);
            // An edge from vertex i to i+1 counts as a hit when the pointer is within DragSize of
            // it. Zero-length edges are skipped.
            for (int i = 0; i < pointArray.Length - 1; i++)
            {
                float k, k0, delta;
                k = pointArray[i + 1].X - pointArray[i].X;
                k0 = pointArray[i + 1].Y - pointArray[i].Y;
                if (k == 0 && k0 == 0)
                    continue;
                delta = SegmentDistance(pPoint0, pointArray[i], pointArray[i + 1]);
                if (Math.Abs(delta) < DragSize)
                    return SvgElement.PointPosition.ppSelect;
            }
            // No vertices means no hit.
            int len = pointArray.Length;
            if (len == 0)
                return SvgElement.PointPosition.ppUndefined;
            float delta0;
            // Checks the closing edge from the last vertex back to the first. A point inside the
            // path from the last DrawShape also counts, and both use center-relative coordinates.
            delta0 = SegmentDistance(pPoint0, pointArray[len - 1], pointArray[0]);
            if (Math.Abs(delta0) < DragSize || m_gpConcretePath.IsVisible(pPoint0))
                return SvgElement.PointPosition.ppSelect;
            return SvgElement.PointPosition.ppUndefined;
        }
        /// <summary>
        /// The result has the form "Transform:Points:RX RY fill stroke width". Fill is the
        /// Transparent color name or an ARGB integer, and stroke is always an ARGB integer, so
        /// SetModifiableAttributes can read it back.
        /// </summary>
        public override string GetModifiableAttributes()
        {
            string attrs = this.Transform;
            attrs += ":";
            attrs += this.Points;
            attrs += ":";
            attrs += this.RX;
            attrs += " ";
            attrs += this.RY;
            attrs += " ";
            if (this.Fill == System.Drawing.Color.Transparent)
            {
                attrs += System.Drawing.Color.Transparent.Name;
                attrs += " ";
            }
            else
            {
                attrs += this.Fill.ToArgb().ToString();
                attrs += " ";
            }
            attrs += this.Stroke.ToArgb().ToString();
            attrs += " ";
            attrs += this.StrokeWidth;
            return attrs;
        }
        public override void SetModifiableAttributes(string attr)
        {
                char cSep;
                cSep = ':';
                // Input that does not split into exactly three colon-separated parts is ignored.
                string[] parts = attr.Split(cSep);
                if (parts.Length != 3)
                    return;
                this.ParseTransformData(parts[0]);
                Transform = parts[0];
                Points = parts[1];
                cSep = ' ';
                // The last part is split on single spaces and needs at least five values.
                // Returning here leaves Transform and Points already assigned but not reparsed.
                string[] values = parts[2].Split(cSep);
                if (values.Length < 5)
                    return;

                this.RX = values[0];
                this.RY = values[1];
                // Fill is transparent when the value starts with the Transparent color name, and
                // otherwise is parsed as an ARGB integer. int.Parse throws on text that is not a
                // number.
                if (values[2].StartsWith(System.Drawing.Color.Transparent.Name))
                    this.Fill = System.Drawing.Color.Transparent;
                else
                    this.Fill = System.Drawing.Color.FromArgb(int.Parse(values[2]));
                this.Stroke = System.Drawing.Color.FromArgb(int.Parse(values[3]));
                this.StrokeWidth = SvgDoc.ParseFloat(values[4], localFormatProvider);
                // Reparses points, transform and pivot so the arrays and center match the new
                // strings.
                FinishEleAttr();
        }
        public override SvgOperation GetOperation(SvgOperation.OperationType type)
        {
            // A snapshot comes back unchanged from the base class. Other types are replaced below
            // by records holding what Replay needs, and unlisted types keep the base record.
            SvgOperation oper = base.GetOperation(type);
            if (type == SvgOperation.OperationType.OperationType_SnapShot)
                return oper;
            switch (type)
            {
                case SvgOperation.OperationType.OperationType_Create:
                    SvgOperationCreate svgoper = new SvgOperationCreate(type, this);
                    svgoper.ptInitStretch = m_ptInitStretchCurrent;
                    oper = svgoper;
                    break;
                case SvgOperation.OperationType.OperationType_Move:
                    SvgOperationMove moveoper = new SvgOperationMove(type, this);
                    moveoper.m_nXCenter = m_nXCenter;
                    moveoper.m_nYCenter = m_nYCenter;
                    oper = moveoper;
                    break;
                case SvgOperation.OperationType.OperationType_Rotate:
                    SvgOperationRotate rotateoper = new SvgOperationRotate(type, this);
                    rotateoper.m_nRotateAngle = m_nRotateAngle;
                    oper = rotateoper;
                    break;
                case SvgOperation.OperationType.OperationType_Stretch:
                    SvgOperationStretch stretchoper = new SvgOperationStretch(type, this, 0, 0);
                    stretchoper.point = m_ptStretchCurrent;
                    oper = stretchoper;
                    break;
                // Records the shared index and that vertex's current center-relative offset.
                // Replay passes the offset back with bNeedTranslate true.
                case SvgOperation.OperationType.OperationType_HotpointMove:
                    SvgOperationHotpointMove hotpointmoveoper = new SvgOperationHotpointMove(type, this);
                    hotpointmoveoper.m_nIndexOfPoint = m_iHotPtIndex;
                    hotpointmoveoper.m_ptHotpoint = pointArray[m_iHotPtIndex];
                    oper = hotpointmoveoper;
                    break;
            }
            return oper;
        }
        public override void Replay(Panel panel, SvgOperation oper)
        {
            switch (oper.operationtype)
            {
                case SvgOperation.OperationType.OperationType_Create:
                    // Replays creation by rerunning SvgStretchInit with the recorded drag point
                    // and committing with SvgEnd.
                    base.Replay(panel, oper);
                    // 编辑操作的回显 //
                    SvgOperationCreate createoper = (SvgOperationCreate)oper;
                    m_ptInitStretchCurrent = createoper.ptInitStretch;
                    SvgStretchInit(m_ptInitStretchCurrent);
                    this.SvgEnd();
                    break;
                case SvgOperation.OperationType.OperationType_HotpointMove:
                    SvgOperationHotpointMove hotpointmoveoper = (SvgOperationHotpointMove)oper;
                    // Restores the shared index before the move, since SvgMoveHotPoint reads it.
                    // The recorded point is already center-relative, so true skips the screen
                    // conversion.
                    m_iHotPtIndex = hotpointmoveoper.m_nIndexOfPoint;
                    this.SvgMoveHotPoint(hotpointmoveoper.m_ptHotpoint, true);
                    break;
                default:
                    base.Replay(panel, oper);
                    break;
            }
        }
        #endregion
    }
}
