/*
 * Holds one freehand stroke that is drawn as three stacked coloured strokes, and lets it be
 * erased, stretched, scaled, hit-tested, saved and replayed. Points are kept relative to the
 * shape's centre in two arrays: pointArray is what gets drawn and edited, and pointArray0 is the
 * baseline captured when the last edit was committed, with nWidth0/nHeight0 as the matching
 * baseline size. Loading goes FinishEleAttr → ParsePointsData → GetBoundingRect, which turns
 * absolute points into centre-relative ones. Edits such as SvgStretch rebuild pointArray from the
 * baseline. SvgEnd then copies the current state back into the baseline and writes it out as
 * string attributes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Collections;

namespace SVGLib
{
    /// <summary>
    /// The drawn stroke is the shape's point list, placed by m_nXCenter/m_nYCenter and optionally
    /// rotated about m_nXRotateCenter/m_nYRotateCenter. DrawShape assumes pointArray is not null,
    /// so a drawing needs either FinishEleAttr or ParsePointsData to have run first.
    /// </summary>
    public class SvgRedYellowBluePolyline : SvgBasicShape
    {
        /// <summary>
        /// Current points relative to the centre. Eraser hits are stored here as (0,0) entries, and
        /// DrawShape treats those entries as gaps.
        /// </summary>
        public PointF[] pointArray;
        public float nWidth;
        public float nHeight;
        /// <summary>
        /// Set once ProcessRubberOper has blanked at least one point. It switches DrawShape to
        /// drawing each unbroken run separately.
        /// </summary>
        public bool bRubber;
        /// <summary>
        /// Baseline copy of the points taken at the last SvgEnd or load. Stretch, scale-by-ratio,
        /// hit-testing and replay all read from this array rather than from pointArray.
        /// </summary>
        public PointF[] pointArray0;
        /// <summary>
        /// Baseline size that goes with pointArray0. SvgStretch and SvgStretch0 compute the new
        /// size from these values, so scale factors do not add up across repeated drag events.
        /// </summary>
        public float nWidth0;
        public float nHeight0;
        /// <summary>
        /// When true, DrawShape skips the fill on its non-erased path. DrawShape clears the flag at
        /// its end, so setting it only affects the next draw.
        /// </summary>
        public bool m_bReplayFlag = false;

        /// <summary>
        /// Stored as absolute "x,y x,y" pairs with two decimals by SvgEnd, and read back by
        /// ParsePointsData through FinishEleAttr.
        /// </summary>
        [Browsable(false), Category("(Specific)"), Description("The points that make up the polygon. All coordinate values are in the user coordinate system.")]
        public string  Points
        {
            get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Points); }
            set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Points, value); }
        }

        /// <summary>
        /// SvgEnd writes the centre's x here with two decimals, and FinishEleAttr reads it back
        /// only when it is not empty.
        /// </summary>
        [Browsable(false), Category("(Specific)"), Description("The x-axis coordinate of the center of the polyline.")]
        public string  CX
        {
            get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_CX); }
            set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_CX, value); }
        }

        [Browsable(false), Category("(Specific)"), Description("The y-axis coordinate of the center of the polyline.")]
        public string  CY
        {
            get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_CY); }
            set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_CY, value); }
        }

        /// <summary>
        /// Despite the description, the code uses RX and RY to store the rotation centre
        /// (m_nXRotateCenter/m_nYRotateCenter), written by SvgEnd and read by FinishEleAttr.
        /// </summary>
        [Browsable(false), Category("(Specific)"), Description("The x-axis coordinate of the side of the element which has the smaller x-axis coordinate value in the current user coordinate system. If the attribute is not specified, the effect is as if a value of 0 were specified.")]
        public string  RX
        {
            get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_RX); }
            set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_RX, value); }
        }

        [Browsable(false), Category("(Specific)"), Description("The y-axis coordinate of the side of the element which has the smaller y-axis coordinate value in the current user coordinate system. If the attribute is not specified, the effect is as if a value of 0 were specified.")]
        public string  RY
        {
            get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_RY); }
            set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_RY, value); }
        }

        /// <summary>
        /// The dash style is applied to all three coloured pens in DrawShape. Values that are not
        /// listed there fall back to solid.
        /// </summary>
        [Category("绘制"), DisplayName("线型"), Description("线型")]
        public SvgAttribute.SvgPenDashStyle PenDashStyle
        {
            get { return (SvgAttribute.SvgPenDashStyle)GetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_PenDashStyle); }
            set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_PenDashStyle, value); }
        }

        [Category("绘制"), DisplayName("笔头"), Description("笔头")]
        public SvgAttribute.SvgPenLineCap PenStartLineCap
        {
            get { return (SvgAttribute.SvgPenLineCap)GetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_PenStartCap); }
            set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_PenStartCap, value); }
        }

        [Category("绘制"), DisplayName("笔尾"), Description("笔尾")]
        public SvgAttribute.SvgPenLineCap PenEndLineCap
        {
            get { return (SvgAttribute.SvgPenLineCap)GetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_PenEndCap); }
            set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_PenEndCap, value); }
        }

        public SvgRedYellowBluePolyline(SvgDoc doc)
            : base(doc)
        {
            Init();
        }

        /// <summary>
        /// Only stores the point string in the attribute. pointArray and pointArray0 stay null
        /// until FinishEleAttr or ParsePointsData fills them.
        /// </summary>
        public SvgRedYellowBluePolyline(SvgDoc doc, string  sPoints)
            : base(doc)
        {
            Init();
            Points = sPoints;

            if (Transform.Length > 0)
            {
                ParseTransformData(Transform);
            }
        }

        /// <summary>
        /// Shared setup for both constructors. It resets all centres to 0, which GetBoundingRect
        /// later reads as "no centre loaded". It also registers every attribute that the properties
        /// above read, so the getters have an entry to find.
        /// </summary>
        void Init()
        {
            m_strElementName = "redyellowbluepolyline";
            m_strElementFriendName = "手写";
            m_ElementType = SvgElement.SvgElementType.typeRedYellowBluePolyline;

            pointArray = null;
            pointArray0 = null;

            bRubber = false;

            initLink();

            m_nXCenter = m_nXCenter0 = 0;
            m_nYCenter = m_nYCenter0 = 0;
            m_nXRotateCenter = m_nXRotateCenter0 = 0;
            m_nYRotateCenter = m_nYRotateCenter0 = 0;
            // Points starts as an empty string and the centre attributes start as null. The pen
            // options default to a solid line with round caps at both ends.
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Points, "");
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_CX, null);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_CY, null);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_RX, null);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_RY, null);

            AddAttr(SvgAttribute.SvgAttributeType.attrPaint_PenDashStyle, SvgAttribute.SvgPenDashStyle.solid);
            AddAttr(SvgAttribute.SvgAttributeType.attrPaint_PenStartCap, SvgAttribute.SvgPenLineCap.round);
            AddAttr(SvgAttribute.SvgAttributeType.attrPaint_PenEndCap, SvgAttribute.SvgPenLineCap.round);
        }

        #region 橡皮擦

        /// <summary>
        /// The eraser blanks every point that falls inside a square of half-side nWidth centred on
        /// pt, replacing it with Point.Empty rather than removing it. The parameter hides the
        /// nWidth field. Example: pt (100,50) with nWidth 4 is raised to 10, giving the rectangle
        /// (90,40,20,20), so a point at (95,55) is blanked.
        /// </summary>
        public void ProcessRubberOper(Point pt, int nWidth)
        {
            if (nWidth < 10)
            {
                nWidth = 10;
            }
            RectangleF rect = new RectangleF(pt.X - nWidth, pt.Y - nWidth, 2 * nWidth, 2 * nWidth);
            int nCount = pointArray.Length;
            Point point = Point.Empty;

            for (int i = 0; i < nCount; i++)
            {
                // Points that are already blank are skipped, so bRubber is only set when this call
                // actually erased something new.
                if (!pointArray[i].IsEmpty)
                {
                    if (rect.Contains(pointArray[i]))
                    {
                        pointArray[i] = Point.Empty;
                        bRubber = true;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Places the shape, works out its on-screen centre, then draws the points with a wide blue
        /// pen, a medium yellow pen and a narrow red pen on top of each other. Blank points split
        /// the line into separate runs.
        /// </summary>
        public override void  DrawShape(Graphics g)
        {
            // The three steps map a centre-relative point p to R + rotate(p + C − R), where C is
            // the centre and R the rotation centre. The stroke therefore turns about R while
            // staying placed at C. Without rotation it is a plain move to C.
            if (m_bRotated)
            {
                g.TranslateTransform(m_nXCenter - m_nXRotateCenter, m_nYCenter - m_nYRotateCenter);
                g.RotateTransform(m_nRotateAngle, MatrixOrder.Append);
                g.TranslateTransform(m_nXRotateCenter, m_nYRotateCenter, MatrixOrder.Append);
            }
            else
            {
                g.TranslateTransform(m_nXCenter, m_nYCenter);
            }

            // Passes the local origin through the full current transform, including any transform
            // the caller had already set, to record where the centre lands on the device.
            PointF[] ptArray = new PointF[1];
            ptArray[0].X = ptArray[0].Y = 0;
            using (Matrix mtx = g.Transform)
                mtx.TransformPoints(ptArray);
            m_nXRealCenter = ptArray[0].X;
            m_nYRealCenter = ptArray[0].Y;

            Color myStroke = Color.FromArgb(m_nStrokeOpacity, Stroke.R, Stroke.G, Stroke.B);
            Pen pen = new Pen(myStroke, StrokeWidth);
            pen.LineJoin = LineJoin.Round;

            // The pens are 10, 15 and 20 wide and are drawn widest first. This leaves a 10-wide
            // red core with a 2.5-wide yellow band and then a 2.5-wide blue edge on each side.
            Pen redPen = new Pen(Color.Red, 10);
            Pen yellowPen = new Pen(Color.Yellow, 15);
            Pen bluePen = new Pen(Color.Blue, 20);
            switch (PenDashStyle)
            {
                case SvgAttribute.SvgPenDashStyle.solid:
                default:
                    bluePen.DashStyle = DashStyle.Solid;
                    yellowPen.DashStyle = DashStyle.Solid;
                    redPen.DashStyle = DashStyle.Solid;
                    break;
                case SvgAttribute.SvgPenDashStyle.dot:
                    bluePen.DashStyle = DashStyle.Dot;
                    yellowPen.DashStyle = DashStyle.Dot;
                    redPen.DashStyle = DashStyle.Dot;
                    break;
                case SvgAttribute.SvgPenDashStyle.dashdotdot:
                    bluePen.DashStyle = DashStyle.DashDotDot;
                    yellowPen.DashStyle = DashStyle.DashDotDot;
                    redPen.DashStyle = DashStyle.DashDotDot;
                    break;
                case SvgAttribute.SvgPenDashStyle.dashdot:
                    bluePen.DashStyle = DashStyle.DashDot;
                    yellowPen.DashStyle = DashStyle.DashDot;
                    redPen.DashStyle = DashStyle.DashDot;
                    break;
                case SvgAttribute.SvgPenDashStyle.dash:
                    bluePen.DashStyle = DashStyle.Dash;
                    yellowPen.DashStyle = DashStyle.Dash;
                    redPen.DashStyle = DashStyle.Dash;
                    break;
            }

            // The start cap is applied to all three pens together so that their ends line up.
            // Values that are not listed fall back to round.
            switch (PenStartLineCap)
            {
                case SvgAttribute.SvgPenLineCap.round:
                default:
                    bluePen.StartCap = LineCap.Round;
                    yellowPen.StartCap = LineCap.Round;
                    redPen.StartCap = LineCap.Round;
                    break;
                case SvgAttribute.SvgPenLineCap.square:
                    bluePen.StartCap = LineCap.Square;
                    yellowPen.StartCap = LineCap.Square;
                    redPen.StartCap = LineCap.Square;
                    break;
                case SvgAttribute.SvgPenLineCap.flat:
                    bluePen.StartCap = LineCap.Flat;
                    yellowPen.StartCap = LineCap.Flat;
                    redPen.StartCap = LineCap.Flat;
                    break;
                case SvgAttribute.SvgPenLineCap.triangle:
                    bluePen.StartCap = LineCap.Triangle;
                    yellowPen.StartCap = LineCap.Triangle;
                    redPen.StartCap = LineCap.Triangle;
                    break;
                case SvgAttribute.SvgPenLineCap.noAnchor:
                    bluePen.StartCap = LineCap.NoAnchor;
                    yellowPen.StartCap = LineCap.NoAnchor;
                    redPen.StartCap = LineCap.NoAnchor;
                    break;
                case SvgAttribute.SvgPenLineCap.squareAnchor:
                    bluePen.StartCap = LineCap.SquareAnchor;
                    yellowPen.StartCap = LineCap.SquareAnchor;
                    redPen.StartCap = LineCap.SquareAnchor;
                    break;
                case SvgAttribute.SvgPenLineCap.roundAnchor:
                    bluePen.StartCap = LineCap.RoundAnchor;
                    yellowPen.StartCap = LineCap.RoundAnchor;
                    redPen.StartCap = LineCap.RoundAnchor;
                    break;
                case SvgAttribute.SvgPenLineCap.diamondAnchor:
                    bluePen.StartCap = LineCap.DiamondAnchor;
                    yellowPen.StartCap = LineCap.DiamondAnchor;
                    redPen.StartCap = LineCap.DiamondAnchor;
                    break;
                case SvgAttribute.SvgPenLineCap.arrowAnchor:
                    bluePen.StartCap = LineCap.ArrowAnchor;
                    yellowPen.StartCap = LineCap.ArrowAnchor;
                    redPen.StartCap = LineCap.ArrowAnchor;
                    break;
                case SvgAttribute.SvgPenLineCap.anchorMask:
                    bluePen.StartCap = LineCap.AnchorMask;
                    yellowPen.StartCap = LineCap.AnchorMask;
                    redPen.StartCap = LineCap.AnchorMask;
                    break;
            }

            // The end cap is set the same way as the start cap, with round as the fallback.
            switch (PenEndLineCap)
            {
                case SvgAttribute.SvgPenLineCap.round:
                default:
                    bluePen.EndCap = LineCap.Round;
                    yellowPen.EndCap = LineCap.Round;
                    redPen.EndCap = LineCap.Round;
                    break;
                case SvgAttribute.SvgPenLineCap.square:
                    bluePen.EndCap = LineCap.Square;
                    yellowPen.EndCap = LineCap.Square;
                    redPen.EndCap = LineCap.Square;
                    break;
                case SvgAttribute.SvgPenLineCap.flat:
                    bluePen.EndCap = LineCap.Flat;
                    yellowPen.EndCap = LineCap.Flat;
                    redPen.EndCap = LineCap.Flat;
                    break;
                case SvgAttribute.SvgPenLineCap.triangle:
                    bluePen.EndCap = LineCap.Triangle;
                    yellowPen.EndCap = LineCap.Triangle;
                    redPen.EndCap = LineCap.Triangle;
                    break;
                case SvgAttribute.SvgPenLineCap.noAnchor:
                    bluePen.EndCap = LineCap.NoAnchor;
                    yellowPen.EndCap = LineCap.NoAnchor;
                    redPen.EndCap = LineCap.NoAnchor;
                    break;
                case SvgAttribute.SvgPenLineCap.squareAnchor:
                    bluePen.EndCap = LineCap.SquareAnchor;
                    yellowPen.EndCap = LineCap.SquareAnchor;
                    redPen.EndCap = LineCap.SquareAnchor;
                    break;
                case SvgAttribute.SvgPenLineCap.roundAnchor:
                    bluePen.EndCap = LineCap.RoundAnchor;
                    yellowPen.EndCap = LineCap.RoundAnchor;
                    redPen.EndCap = LineCap.RoundAnchor;
                    break;
                case SvgAttribute.SvgPenLineCap.diamondAnchor:
                    bluePen.EndCap = LineCap.DiamondAnchor;
                    yellowPen.EndCap = LineCap.DiamondAnchor;
                    redPen.EndCap = LineCap.DiamondAnchor;
                    break;
                case SvgAttribute.SvgPenLineCap.arrowAnchor:
                    bluePen.EndCap = LineCap.ArrowAnchor;
                    yellowPen.EndCap = LineCap.ArrowAnchor;
                    redPen.EndCap = LineCap.ArrowAnchor;
                    break;
                case SvgAttribute.SvgPenLineCap.anchorMask:
                    bluePen.EndCap = LineCap.AnchorMask;
                    yellowPen.EndCap = LineCap.AnchorMask;
                    redPen.EndCap = LineCap.AnchorMask;
                    break;
            }

            //每次转换，不然填充获得到的颜色不对
            if (m_bHorizFlipped) g.ScaleTransform(-1F, 1F, MatrixOrder.Prepend);
            // Prepending applies each flip in the shape's own coordinates, before the move and
            // rotation above. The mirror therefore happens about the shape's centre.
            if (m_bVertFlipped) g.ScaleTransform(1F, -1F, MatrixOrder.Prepend);

            Brush brush = new SolidBrush(Color.FromArgb(m_nFillOpacity, Fill));

            // Blank points end a run. A run is only drawn when it has at least two points, because
            // DrawLines needs two. Example: [A,B,∅,C,∅,D,E,F] draws A–B, skips the lone C, and
            // draws D–E–F in the tail block below. Any real point at exactly (0,0) is also treated
            // as a gap.
            if (bRubber)
            {
                int nCount = pointArray.Length;
                PointF pt = PointF.Empty;
                int nStart = 0;
                int i;
                for (i = 0; i < nCount; i++)
                {
                    pt = pointArray[i];
                    if (pt.IsEmpty)
                    {
                        // i − nStart is the length of the run that ends just before the blank.
                        // Requiring more than one point excludes empty runs and single points.
                        if (i > nStart + 1)
                        {
                            PointF[] pointArray2 = new PointF[i - nStart];
                            for (int j = 0; j < pointArray2.Length; j++)
                            {
                                pointArray2[j] = pointArray[nStart + j];
                            }

                            if (Fill != Color.Transparent)
                            {
                                g.FillPolygon(brush, pointArray2);
                            }
                            g.DrawLines(bluePen, pointArray2);
                            g.DrawLines(yellowPen, pointArray2);
                            g.DrawLines(redPen, pointArray2);
                        }
                        // The next run starts just after the blank, so two blanks in a row produce
                        // an empty run that is skipped.
                        nStart = i + 1;
                    }
                }
                // The last run has no blank after it to close it, so it is handled here after the
                // loop ends.
                if (i > nStart + 1)
                {
                    PointF[] pointArray2 = new PointF[i - nStart];
                    for (int j = 0; j < pointArray2.Length; j++)
                    {
                        pointArray2[j] = pointArray[nStart + j];
                    }

                    if (Fill != Color.Transparent)
                    {
                        g.FillPolygon(brush, pointArray2);
                    }
                    g.DrawLines(bluePen, pointArray2);
                    g.DrawLines(yellowPen, pointArray2);
                    g.DrawLines(redPen, pointArray2);
                }
            }
            else
            {
                // The whole array is drawn as one line. Graphics.DrawLines throws unless
                // pointArray holds at least two points.
                if (Fill != Color.Transparent)
                {
                    if (!m_bReplayFlag)
                        g.FillPolygon(brush, pointArray);
                }

                g.DrawLines(bluePen, pointArray);
                g.DrawLines(yellowPen, pointArray);
                g.DrawLines(redPen, pointArray);
            }

            pen.Dispose();
            bluePen.Dispose();
            yellowPen.Dispose();
            redPen.Dispose();
            brush.Dispose();

            // An unselected shape resets the transform here, so the translate, rotate and flip
            // steps do not carry over to whatever draws next.
            if (m_bSelected)
            {
                DrawSelectedMark(g, false);
            }
            else
            {
                g.ResetTransform();
            }

            m_bReplayFlag = false;
        }


        /// <summary>
        /// Handles a drag on the bottom-right handle. The new size comes from how far the drag
        /// point lies past the baseline corner. The centre moves by half the growth so the opposite
        /// corner stays put. The baseline points are then rescaled and smoothed into a new
        /// pointArray.
        /// </summary>
        public override bool SvgStretch(PointF point)
        {
            if (!base.SvgStretch(point))
                return false;

            // A rotation centre that differs from the centre is reset before the centre moves, so
            // the two stay matched after the stretch.
            if (m_nXCenter != m_nXRotateCenter ||
                m_nYCenter != m_nYRotateCenter) 
                               ResetRotateCenter() ;

            PointF pt = TranslatePointToCenterRaw(point);
            // tnWidth is how far the drag lies past the right edge at nWidth0/2. Example: with
            // nWidth0 100 and pt.X 70, tnWidth is 20 and the new width nW is 120.
            float tnWidth = pt.X - nWidth0 / 2;
            float tnHeight = pt.Y - nHeight0 / 2;
            float nW = nWidth0 + tnWidth;
            float nH = nHeight0 + tnHeight;
            // Shrinking is refused once either new dimension would be 8 or less. Growing is never
            // refused here.
            if (tnWidth < 0 || tnHeight < 0)
            {
                if (nW <= 8 || nH <= 8)
                {
                    return false;
                }
            }
            float nSW = 0;
            float nSH = 0;
            // The growth vector is rotated by the baseline angle, so the centre shift follows the
            // rotated shape's own axes on screen.
            if (m_bRotated)
            {
                double dW = tnWidth * Math.Cos(m_nRotateAngle0 * Math.PI / 180) - tnHeight * Math.Sin(m_nRotateAngle0 * Math.PI / 180);
                double dH = tnHeight * Math.Cos(m_nRotateAngle0 * Math.PI / 180) + tnWidth * Math.Sin(m_nRotateAngle0 * Math.PI / 180);
                nSW = (float)dW;
                nSH = (float)dH;
            }
            else
            {
                nSW = tnWidth;
                nSH = tnHeight;
            }

            m_nXCenter = m_nXCenter0 + nSW / 2;
            m_nYCenter = m_nYCenter0 + nSH / 2;
            m_nXRotateCenter = m_nXRotateCenter0 + nSW / 2;
            m_nYRotateCenter = m_nYRotateCenter0 + nSH / 2;

            nWidth = nW;
            nHeight = nH;

            // The factors are taken against the baseline size and applied to pointArray0. Each
            // drag event therefore starts from the same baseline, so scaling does not pile up.
            // pointArray must be at least as long as pointArray0 for the writes below.
            float nXRef = nWidth / nWidth0;
            float nYRef = nHeight / nHeight0;
            int i = 0; int j = 1;
            double distance;
            // Each segment adds at most three points (nn is capped at 4, so t runs 1..3). Three
            // slots per point plus spare room always fits.
            PointF[] pointArray1 = new PointF[pointArray0.Length * 3 + 16];
            pointArray[0].X = pointArray1[0].X = (float)(nXRef * pointArray0[0].X);
            pointArray[0].Y = pointArray1[0].Y = (float)(nYRef * pointArray0[0].Y);


            j = 1;
            #region 计算手写线条各个点与下个点之间的距离
            for (i = 1; i < pointArray0.Length; i++)
            {

                pointArray[i].X = (float)(nXRef * pointArray0[i].X);
                pointArray[i].Y = (float)(nYRef * pointArray0[i].Y);

                //计算点与点的距离：
                distance = (pointArray[i].X - pointArray[i - 1].X) * (pointArray[i].X - pointArray[i - 1].X)
                    + (pointArray[i].Y - pointArray[i - 1].Y) * (pointArray[i].Y - pointArray[i - 1].Y);
                // The segment length is truncated, halved and clamped to the range 2..4, and nn −
                // 1 points are inserted. Example: a length of 10 gives 5, capped to 4, so points
                // go in at t = 0.25, 0.5 and 0.75. A length of 3 gives 1, raised to 2, so one
                // point goes in at t = 0.5.
                int nn = (int)Math.Sqrt(distance);
                nn = nn / 2;
                if (nn <= 1)
                {
                    nn = 2;
                }
                else if (nn > 4)
                {
                    nn = 4;
                }

                float dScale = 1f / nn;
                //计算点之间插值：
                for (int t = 1; t < nn; t++)
                {
                    // c3, c2 and c4 are the quadratic B-spline weights (1−t)²/2, −t²+t+½ and t²/2,
                    // and they always sum to 1. At t = 0.5 they are 0.125, 0.75 and 0.125. Note
                    // that pointArray1 receives only the first point and these inserted points;
                    // the other original points are not copied.
                    float tt = t * dScale;
                    float temp = tt * tt;
                    float c3 = (temp - 2 * tt + 1) / 2;
                    float c2 = tt - temp + (float)0.5;
                    float c4 = temp / 2;
                    float xx;
                    float yy;
                    // For the first segment there is no point before i−1, so point i−1 stands in
                    // for it.
                    if (i > 1)
                    {
                        xx = c3 * pointArray[i - 2].X + c2 * pointArray[i - 1].X + c4 * pointArray[i].X;
                        yy = c3 * pointArray[i - 2].Y + c2 * pointArray[i - 1].Y + c4 * pointArray[i].Y;
                    }
                    else
                    {
                        xx = c3 * pointArray[i - 1].X + c2 * pointArray[i - 1].X + c4 * pointArray[i].X;
                        yy = c3 * pointArray[i - 1].Y + c2 * pointArray[i - 1].Y + c4 * pointArray[i].Y;
                    }
                    pointArray1[j] = new PointF(xx, yy);
                    j++;
                }
            }
            // pointArray is replaced by a trimmed copy of length j. After this it can be longer
            // than pointArray0, which is why SvgEnd resizes the baseline.
            pointArray = new PointF[j];
            for (i = 0; i < j; i++)
            {
                pointArray[i] = pointArray1[i];
            }
            #endregion

            #region 矩形及坐标计算
            // The box is centred on the local origin and widened by half the stroke width.
            m_rectBounding = new RectangleF(-nWidth / 2, -nHeight / 2, nWidth, nHeight);
            m_rectBounding.Inflate(m_nStrokeWidth / 2, m_nStrokeWidth / 2);

            // The rotate handle sits above the top edge, the resize handle sits at the
            // bottom-right corner, and the link box sits at the bottom-left inside the stroke. The
            // same layout is rebuilt in SvgStretch0 and GetBoundingRect.
            float nX = -m_nRotateCircleRadius;
            float nY = -m_nRotateCircleHeight - 2 * m_nRotateCircleRadius - nHeight / 2;
            m_rectMidtop = new RectangleF(nX, nY, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
            nX = nWidth / 2;
            nY = nHeight / 2;
            m_rectRightbottom = new RectangleF(nX, nY, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
            nX = -(nWidth - m_nStrokeWidth) / 2;
            nY = (nHeight - m_nStrokeWidth) / 2;
            m_rectLink = new RectangleF(nX, nY - m_nLinkRectangleLen, m_nLinkRectangleLen, m_nLinkRectangleLen);
            #endregion
            return true;
        }

        /// <summary>
        /// Scales the stroke proportionally from its baseline without smoothing or moving the
        /// centre.
        /// </summary>
        public override bool SvgStretch0(double dXref, double dYref)
        {
            //判断新的宽度和高度是否超过最大限制(4000像素)
            if (nWidth0 * dXref > 4000 || nHeight0 * dYref > 4000)
                return false;

            

            nWidth = (float)(nWidth0 * dXref);
            nHeight = (float)(nHeight0 * dYref);
            float xx = 0, yy = 0;
            // The loop runs over pointArray but reads pointArray0 at the same index, so both
            // arrays must have the same length here.
            for (int i = 0; i < pointArray.Length; i++)
            {
                xx = (float)(dXref * pointArray0[i].X);
                yy = (float)(dYref * pointArray0[i].Y);
                pointArray[i] = new PointF(xx, yy);
            }


           
            #region 矩形及坐标计算
            m_rectBounding = new RectangleF(-nWidth / 2, -nHeight / 2, nWidth, nHeight);
            m_rectBounding.Inflate(m_nStrokeWidth / 2, m_nStrokeWidth / 2);
            float nX = -m_nRotateCircleRadius;
            float nY = -m_nRotateCircleHeight - 2 * m_nRotateCircleRadius - nHeight / 2;
            m_rectMidtop = new RectangleF(nX, nY, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
            nX = nWidth / 2;
            nY = nHeight / 2;
            m_rectRightbottom = new RectangleF(nX, nY, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
            nX = -(nWidth - m_nStrokeWidth) / 2;
            nY = (nHeight - m_nStrokeWidth) / 2;
            m_rectLink = new RectangleF(nX, nY - m_nLinkRectangleLen, m_nLinkRectangleLen, m_nLinkRectangleLen);
            #endregion
            return true;
        }

        /// <summary>
        /// Splits on spaces, commas, tabs and line breaks, then reads the tokens in x,y pairs. A
        /// leftover odd token is dropped. Example: "10,20 30 40 50" yields (10,20) and (30,40).
        /// </summary>
        public void ParsePointsData(string  sPoints)
        {
            string  s = sPoints;
            s = s.Trim();
            string[] pointList = s.Split(new char[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            ArrayList pt = new ArrayList();
            for (int n = 0; n + 1 < pointList.Length; n += 2)
            {
                string  sX = pointList[n];
                string  sY = pointList[n + 1];
                // A pair that fails to parse is reported in a message box and skipped. The
                // remaining pairs are still kept.
                try
                {
                    float fx = SvgDoc.ParseFloat(sX, localFormatProvider);
                    float fy = SvgDoc.ParseFloat(sY, localFormatProvider);
                    PointF p = new PointF(fx, fy);
                    pt.Add(p);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            int ptNum = pt.Count;
            // Both arrays get the same values, so the drawn points and the baseline start out
            // equal. Because PointF is a struct, each array holds its own copies.
            pointArray = new PointF[ptNum];
            pointArray0 = new PointF[ptNum];
            for (int i = 0; i < ptNum; i++)
            {
                pointArray[i] = (PointF)pt[i];
                pointArray0[i] = pointArray[i];
            }
        }

        /// <summary>
        /// Measures the absolute points, then moves the centre to the middle of that box and
        /// rewrites both point arrays relative to it. It does nothing on an empty array. Example:
        /// points (10,10) and (30,50) with stroke 2 give a box from (9,9) to (31,51), size 22×42
        /// and centre (20,30), and the points become (−10,−20) and (10,20).
        /// </summary>
        public void GetBoundingRect()
        {
            if (pointArray.Length > 0)
            {
                PointF pt = pointArray[0];
                m_rectBounding = new RectangleF(pt.X, pt.Y, 0, 0);
                // The box grows one point at a time, starting from a zero-size box at the first
                // point.
                for (int i = 1; i < pointArray.Length; i++)
                {
                    pt = pointArray[i];
                    m_rectBounding = RectangleF.FromLTRB(
                        Math.Min(m_rectBounding.Left, pt.X),
                        Math.Min(m_rectBounding.Top, pt.Y),
                        Math.Max(m_rectBounding.Right, pt.X),
                        Math.Max(m_rectBounding.Bottom, pt.Y));
                }
                m_rectBounding.Inflate(m_nStrokeWidth / 2, m_nStrokeWidth / 2);
                // The stored size already includes the stroke width, and it also becomes the
                // baseline size.
                this.nWidth = m_rectBounding.Width;
                this.nHeight = m_rectBounding.Height;
                this.nWidth0 = nWidth;
                this.nHeight0 = nHeight;
                m_nXRealCenter = m_rectBounding.Left + m_rectBounding.Width / 2;
                m_nYRealCenter = m_rectBounding.Top + m_rectBounding.Height / 2;

                // Every point is shifted by the box centre, even when the centre itself was loaded
                // from CX/CY below.
                for (int i = 0; i < pointArray.Length; i++)
                {
                    pointArray0[i].X = pointArray0[i].X - m_nXRealCenter;
                    pointArray0[i].Y = pointArray0[i].Y - m_nYRealCenter;
                    pointArray[i].X = pointArray[i].X - m_nXRealCenter;
                    pointArray[i].Y = pointArray[i].Y - m_nYRealCenter;
                }

                // A centre of (0,0) is read as "not loaded", and the box centre is used instead.
                // The same rule applies to the rotation centre below.
                if (m_nXCenter == 0 && m_nYCenter == 0)
                {
                    m_nXCenter = m_nXRealCenter;
                    m_nYCenter = m_nYRealCenter;
                    m_nXCenter0 = m_nXCenter;
                    m_nYCenter0 = m_nYCenter;
                }

                if (m_nXRotateCenter == 0 && m_nYRotateCenter == 0)
                {
                    m_nXRotateCenter = m_nXCenter;
                    m_nYRotateCenter = m_nYCenter;
                    m_nXRotateCenter0 = m_nXRotateCenter;
                    m_nYRotateCenter0 = m_nYRotateCenter;
                }

                m_rectBounding = RectangleF.FromLTRB(-nWidth / 2, -nHeight / 2, nWidth / 2, nHeight / 2);
                m_rectBounding.Inflate(m_nStrokeWidth / 2, m_nStrokeWidth / 2);

                float nX = -m_nRotateCircleRadius;
                float nY = -m_nRotateCircleHeight - 2 * m_nRotateCircleRadius - nHeight / 2;
                m_rectMidtop = new RectangleF(nX, nY, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
                nX = nWidth / 2;
                nY = nHeight / 2;
                m_rectRightbottom = new RectangleF(nX, nY, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
                nX = -(nWidth - m_nStrokeWidth) / 2;
                nY = (nHeight - m_nStrokeWidth) / 2;
                m_rectLink = new RectangleF(nX, nY - m_nLinkRectangleLen, m_nLinkRectangleLen, m_nLinkRectangleLen);

            }

        }


        /// <summary>
        /// Scales the centre, size and current points by the given factors, then commits through
        /// SvgEnd. The rotation centre is left unchanged.
        /// </summary>
        public override bool SvgScale(float scaleX, float scaleY)
        {
            m_nXCenter = m_nXCenter * scaleX;
            m_nYCenter = m_nYCenter * scaleY;
            nWidth = nWidth * scaleX;
            nHeight = nHeight * scaleY;
            for (int i = 0; i < pointArray.Length; i++)
            {
                pointArray[i].X = pointArray[i].X * scaleX;
                pointArray[i].Y = pointArray[i].Y * scaleY;
            }
            SvgEnd();
            return true;
        }

        /// <summary>
        /// Commits the current edit. Centres, angle, size and points are copied into their baseline
        /// fields. The points are then written back to Points as absolute coordinates, and the
        /// centre and rotation centre go to CX/CY/RX/RY.
        /// </summary>
        public override bool  SvgEnd()
        {
            m_nXCenter0 = m_nXCenter;
            m_nYCenter0 = m_nYCenter;
            m_nXRotateCenter0 = m_nXRotateCenter;
            m_nYRotateCenter0 = m_nYRotateCenter;
            m_nRotateAngle0 = m_nRotateAngle;
            nWidth0 = nWidth;
            nHeight0 = nHeight;

            // Smoothing in SvgStretch can change the point count, so the baseline array is
            // reallocated when the lengths differ.
            if (pointArray0.Length != pointArray.Length)
                pointArray0 = new PointF[pointArray.Length];

            for (int i = 0; i < pointArray.Length; i++)
            {
                pointArray0[i] = pointArray[i];
            }

            float fx = 0;
            float fy = 0;
            string  sval = "";
            // Adding the centre turns relative points back into absolute ones. Example: relative
            // (−10,−20) with centre (20,30) is written as "10.00,10.00".
            for (int i = 0; i < pointArray.Length; i++)
            {
                fx = pointArray[i].X + m_nXCenter;
                fy = pointArray[i].Y + m_nYCenter;
                sval = sval + fx.ToString("f2", localFormatProvider) + "," + fy.ToString("f2", localFormatProvider) + " ";
            }

            sval = sval.Trim();
            Points = sval;

            SetTransformData();

            CX = m_nXCenter.ToString("f2", localFormatProvider);
            CY = m_nYCenter.ToString("f2", localFormatProvider);
            RX = m_nXRotateCenter.ToString("f2", localFormatProvider);
            RY = m_nYRotateCenter.ToString("f2", localFormatProvider);

            base.SvgEnd();
            return true;
        }

        /// <summary>
        /// Rebuilds geometry from the loaded string attributes. It parses points and transform,
        /// then reads centres only from attributes that are not empty. It then rescales everything
        /// if the document root asks for conversion. Last, it calls GetBoundingRect, which must
        /// come after conversion because it needs the points still in absolute coordinates.
        /// </summary>
        public override void FinishEleAttr()
        {
            base.FinishEleAttr();

            ParsePointsData(Points);
            ParseTransformData(Transform);

            if (CX.Length > 0)
            {
                m_nXCenter = SvgDoc.ParseFloat(CX, localFormatProvider);
            }
            if (CY.Length > 0)
            {
                m_nYCenter = SvgDoc.ParseFloat(CY, localFormatProvider);
            }
            if (RX.Length > 0)
            {
                m_nXRotateCenter = SvgDoc.ParseFloat(RX, localFormatProvider);
            }
            if (RY.Length > 0)
            {
                m_nYRotateCenter = SvgDoc.ParseFloat(RY, localFormatProvider);
            }

            if (m_doc.GetSvgRoot().m_bConvert)
            {
                float nXRatio = m_doc.GetSvgRoot().m_nXRatio;
                float nYRatio = m_doc.GetSvgRoot().m_nYRatio;

                // x' = (x + m_nXDiff) × ratio − m_nXDiff, which scales x about −m_nXDiff, while y
                // is scaled about 0. Example: ratio 2, m_nXDiff 10, x 5 gives 15 × 2 − 10 = 20.
                m_nXCenter = m_nXCenter * nXRatio + (SvgElement.m_nXDiff * nXRatio - SvgElement.m_nXDiff);
                m_nYCenter = m_nYCenter * nYRatio;

                m_nXRotateCenter = m_nXRotateCenter * nXRatio + (SvgElement.m_nXDiff * nXRatio - SvgElement.m_nXDiff);
                m_nYRotateCenter = m_nYRotateCenter * nYRatio;

                nWidth = nWidth * nXRatio;
                nHeight = nHeight * nYRatio;
                for (int i = 0; i < pointArray.Length; i++)
                {
                    pointArray[i].X = pointArray[i].X * nXRatio + (SvgElement.m_nXDiff * nXRatio - SvgElement.m_nXDiff);
                    pointArray[i].Y = pointArray[i].Y * nYRatio;
                    pointArray0[i].X = pointArray0[i].X * nXRatio + (SvgElement.m_nXDiff * nXRatio - SvgElement.m_nXDiff);
                    pointArray0[i].Y = pointArray0[i].Y * nYRatio;
                }

                // The point string is rewritten from the converted coordinates. They are still
                // absolute here, since GetBoundingRect has not yet made them relative.
                float fx = 0;
                float fy = 0;
                string  sval = "";
                for (int i = 0; i < pointArray.Length; i++)
                {
                    fx = pointArray[i].X;
                    fy = pointArray[i].Y;
                    sval = sval + fx.ToString("f2", localFormatProvider) + "," + fy.ToString("f2", localFormatProvider) + " ";
                }
                sval = sval.Trim();
                Points = sval;

                // The transform data is written once after updating the rotation-centre baseline.
                // It is written again after the angle baseline is synced as well.
                m_nXRotateCenter0 = m_nXRotateCenter;
                m_nYRotateCenter0 = m_nYRotateCenter;

                //设置Transform，增加了旋转中心的radcon值
                SetTransformData();

                CX = m_nXCenter.ToString("f2", localFormatProvider);
                CY = m_nYCenter.ToString("f2", localFormatProvider);
                RX = m_nXRotateCenter.ToString("f2", localFormatProvider);
                RY = m_nYRotateCenter.ToString("f2", localFormatProvider);

                //重写更新后的transform的值
                m_nXRotateCenter0 = m_nXRotateCenter;
                m_nYRotateCenter0 = m_nYRotateCenter;
                m_nRotateAngle0 = m_nRotateAngle;
                SetTransformData();

            }

            // This call recomputes the size from the converted points, replacing the
            // nWidth/nHeight scaled above. It then makes the points relative, before the centre
            // baselines are captured.
            GetBoundingRect();
            m_nXCenter0 = m_nXCenter;
            m_nYCenter0 = m_nYCenter;
            m_nXRotateCenter0 = m_nXRotateCenter;
            m_nYRotateCenter0 = m_nYRotateCenter;

        }


        /// <summary>
        /// A selected shape is hit-tested entirely by the base class. An unselected, unfilled shape
        /// that the base misses is also selected when any baseline point lies within 8 units on
        /// both axes of the cursor, in centre-relative coordinates.
        /// </summary>
        public override SvgElement.PointPosition SearchPoint(PointF point)
        {
            if (m_bSelected)
                return base.SearchPoint(point);

            SvgElement.PointPosition ptPos = base.SearchPoint(point);

            PointF pt = TranslatePointToCenter(point);

            if (ptPos == SvgElement.PointPosition.ppUndefined && Fill == Color.Transparent)
            {
                RectangleF rect = new RectangleF(pt.X - 8, pt.Y - 8, 16, 16);
                for (int i = 0; i < pointArray0.Length; i++)
                    if (rect.Contains(pointArray0[i]))
                        return SvgElement.PointPosition.ppSelect;

                return SvgElement.PointPosition.ppUndefined;
            }

            return ptPos;
        }

        /// <summary>
        /// Packs the editable state as "transform:CX CY RX RY fill stroke width:points". The
        /// colours are ARGB integers. SetModifiableAttributes reads this same layout back.
        /// </summary>
        public override string  GetModifiableAttributes()
        {
            string  s = Transform;
            s += ":";
            s += CX + " ";
            s += CY + " ";
            s += RX + " ";
            s += RY + " ";
            s += Fill.ToArgb().ToString() + " ";
            s += Stroke.ToArgb().ToString() + " ";
            s += StrokeWidth;
            s += ":" + Points;
            return s;
        }

        /// <summary>
        /// Unpacks the string made by GetModifiableAttributes and rebuilds the shape from it
        /// through FinishEleAttr and then SvgEnd.
        /// </summary>
        public override void  SetModifiableAttributes(string  attr)
        {
            string s = attr;
            string[] segList = s.Split(':');
            // Exactly three colon-separated parts are required. Any other count leaves the shape
            // unchanged.
            if (segList.Length != 3) return;

            ParseTransformData(segList[0]);
            Transform = segList[0];

            string  sAttr = segList[1];
            string[] attrList = sAttr.Split(' ');
            // Fewer than seven space-separated values stop the call after the transform has
            // already been applied.
            if (attrList.Length < 7) return;

            CX = attrList[0];
            CY = attrList[1];
            RX = attrList[2];
            RY = attrList[3];
            Fill = Color.FromArgb(Int32.Parse(attrList[4], localFormatProvider));
            // The parsed fill is immediately replaced with Transparent, so after this call the
            // fill is always transparent.
            Fill = Color.Transparent;
            Stroke = Color.FromArgb(Int32.Parse(attrList[5], localFormatProvider));
            StrokeWidth = SvgDoc.ParseFloat(attrList[6], localFormatProvider);

            Points = segList[2];

            FinishEleAttr();
            SvgEnd();
        }

        /// <summary>
        /// Snapshot operations come straight from the base class. Create, Move, Rotate and Stretch
        /// get typed operations that record the current centre, angle or stretch point. Any other
        /// type returns the base operation.
        /// </summary>
        public override SvgOperation  GetOperation(SvgOperation.OperationType type)
        {
            SvgOperation oper = base.GetOperation(type);
            if (type == SvgOperation.OperationType.OperationType_SnapShot)
                return oper;

            switch (type)
            {
                case SvgOperation.OperationType.OperationType_Create:
                    {
                        SvgOperationCreate op = new SvgOperationCreate(type, this);
                        oper = op;
                    }
                    break;
                case SvgOperation.OperationType.OperationType_Move:
                    {
                        SvgOperationMove op = new SvgOperationMove(type, this);
                        op.m_nXCenter = m_nXCenter;
                        op.m_nYCenter = m_nYCenter;
                        oper = op;
                    }
                    break;
                case SvgOperation.OperationType.OperationType_Rotate:
                    {
                        SvgOperationRotate op = new SvgOperationRotate(type, this);
                        op.m_nRotateAngle = m_nRotateAngle;
                        oper = op;
                    }
                    break;
                case SvgOperation.OperationType.OperationType_Stretch:
                    {
                        SvgOperationStretch op = new SvgOperationStretch(type, this, 0, 0);
                        op.point = m_ptStretchCurrent;
                        oper = op;
                    }
                    break;
            }
            return oper;
        }

        /// <summary>
        /// Create replays the stroke as an animation. pointArray is set to baseline prefixes of 2
        /// to n points, and the panel is refreshed after a 20 ms pause each time. Example: with 4
        /// points there are three frames, totalling about 60 ms on the calling thread. The full
        /// baseline is copied back afterwards. Other operation types go to the base class.
        /// </summary>
        public override void  Replay(Panel panel, SvgOperation oper)
        {
            m_bReplayFlag = true;
            if (oper.operationtype == SvgOperation.OperationType.OperationType_Create)
            {
                Graphics g = panel.CreateGraphics();

                // The frame count comes from the current pointArray but the frames read from
                // pointArray0, so pointArray must not be longer than the baseline.
                int length = pointArray.Length;
                for (int i = 1; i < length; i++)
                {

                    PointF[] points = new PointF[i + 1];
                    for (int j = 0; j <= i; j++)
                    {
                        points[j] = pointArray0[j];
                    }

                    pointArray = points;
                    Thread.Sleep(20);
                    panel.Refresh();
                }
                g.Dispose();
                // The full point list is restored as a fresh copy, so later edits to pointArray
                // leave the baseline untouched.
                pointArray = new PointF[pointArray0.Length];
                for (int i = 0; i < pointArray0.Length; i++)
                    pointArray[i] = pointArray0[i];
            }
            else
            {
                base.Replay(panel, oper);
            }
        }
    }
}
