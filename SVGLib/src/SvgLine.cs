/*
 * Models an SVG line as a center point plus an unsigned width and height, with the line running
 * along one diagonal of that box. The X1/Y1/X2/Y2/CX/CY/RX/RY strings live in the base attribute
 * table. FinishEleAttr parses them into the float fields, derives the center and size, and lays
 * out the handle rectangles. Interactive edits (SvgStretchInit while creating, SvgStretch,
 * SvgStretch0, SvgScale) change only center and size against the baselines whose names end in 0.
 * SvgEnd then writes the result back into endpoints, baselines and strings. The sign of (nX20 -
 * nX10) * (nY20 - nY10) picks the diagonal in DrawShape, SearchPoint and SvgEnd, so those snapshot
 * fields must move together with the endpoints.
 */
namespace SVGLib
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class SvgLine : SvgBasicShape
    {
        /// <summary>
        /// Current unsigned vertical extent. nHeight0 below is its value at the last commit, and
        /// SvgStretch and SvgStretch0 scale from that.
        /// </summary>
        public float nHeight;
        public float nHeight0;
        /// <summary>
        /// Current unsigned horizontal extent. Together with nHeight it fixes where DrawShape puts
        /// the two ends: at plus or minus half of each around the center. nWidth0 is its committed
        /// baseline.
        /// </summary>
        public float nWidth;
        public float nWidth0;
        /// <summary>
        /// Endpoints parsed from X1/Y1/X2/Y2. Each field ending in 0 is the copy taken at the last
        /// parse, creation or commit.
        /// </summary>
        public float nX1;
        /// <summary>
        /// The endpoint copies ending in 0 are read only for the sign of (nX20 - nX10) * (nY20 -
        /// nY10) and for which point has the larger x. They keep the line's orientation while
        /// center and size are being edited.
        /// </summary>
        public float nX10;
        public float nX2;
        public float nX20;
        public float nY1;
        public float nY10;
        public float nY2;
        public float nY20;
        public bool typeImage = true;

        /// <summary>
        /// Leaves every coordinate at zero and every string attribute empty. Values arrive later
        /// through the attribute setters and FinishEleAttr.
        /// </summary>
        public SvgLine(SvgDoc doc) : base(doc)
        {
            this.Init();
        }

        /// <summary>
        /// Stores the endpoint strings, parses the non-empty ones and snapshots them. Center, size
        /// and handle rectangles are not derived here; that is left to FinishEleAttr. The color
        /// goes to Fill, not Stroke, and any non-transparent Fill makes SearchPoint select anywhere
        /// inside the padded box.
        /// </summary>
        public SvgLine(SvgDoc doc, string sX1, string sY1, string sX2, string sY2, Color col) : base(doc)
        {
            this.Init();
            this.X1 = sX1;
            this.Y1 = sY1;
            this.X2 = sX2;
            this.Y2 = sY2;
            this.Fill = col;
            // Empty strings are skipped, so a missing coordinate keeps the zero set by Init.
            if (this.X1.Length > 0)
            {
                this.nX1 = SvgDoc.ParseFloat(this.X1, SvgElement.localFormatProvider);
            }
            if (this.Y1.Length > 0)
            {
                this.nY1 = SvgDoc.ParseFloat(this.Y1, SvgElement.localFormatProvider);
            }
            if (this.X2.Length > 0)
            {
                this.nX2 = SvgDoc.ParseFloat(this.X2, SvgElement.localFormatProvider);
            }
            if (this.Y2.Length > 0)
            {
                this.nY2 = SvgDoc.ParseFloat(this.Y2, SvgElement.localFormatProvider);
            }
            this.nX10 = this.nX1;
            this.nY10 = this.nY1;
            this.nX20 = this.nX2;
            this.nY20 = this.nY2;
        }

        /// <summary>
        /// Packs the editable state as Transform, a colon, then ten space-separated values: the
        /// eight coordinate strings, the stroke as a signed ARGB integer, and the stroke width.
        /// SetModifiableAttributes reads the same layout, so the order must match in both. Example:
        /// Transform T, endpoints (10,20)-(30,60), center and rotate center (20,40), and an opaque
        /// black stroke of width 2 give T:10 20 30 60 20 40 20 40 -16777216 2.
        /// </summary>
        public override string GetModifiableAttributes()
        {
            string attrs = this.Transform + ":";
            attrs = attrs + this.X1 + " ";
            attrs = attrs + this.Y1 + " ";
            attrs = attrs + this.X2 + " ";
            attrs = attrs + this.Y2 + " ";
            attrs = attrs + this.CX + " ";
            attrs = attrs + this.CY + " ";
            attrs = attrs + this.RX + " ";
            attrs = attrs + this.RY + " ";
            attrs = attrs + this.Stroke.ToArgb().ToString() + " ";
            return (attrs + this.StrokeWidth);
        }

        /// <summary>
        /// Builds the record for an edit. Snapshot and any type not handled below return the base
        /// record unchanged. Each of the four handled types gets a record of its own that copies
        /// what that edit needs: the stretch start point for Create, the center for Move, the angle
        /// for Rotate, and the current stretch point for Stretch.
        /// </summary>
        public override SvgOperation GetOperation(SvgOperation.OperationType type)
        {
            SvgOperation operation = base.GetOperation(type);
            if (type != SvgOperation.OperationType.OperationType_SnapShot)
            {
                switch (type)
                {
                    case SvgOperation.OperationType.OperationType_Create:
                    {
                        SvgOperationCreate create = new SvgOperationCreate(type, this)
                        {
                            ptInitStretch = this.m_ptInitStretchCurrent
                        };
                        return create;
                    }
                    case SvgOperation.OperationType.OperationType_Move:
                    {
                        SvgOperationMove move = new SvgOperationMove(type, this)
                        {
                            m_nXCenter = this.m_nXCenter,
                            m_nYCenter = this.m_nYCenter
                        };
                        return move;
                    }
                    case SvgOperation.OperationType.OperationType_Rotate:
                    {
                        SvgOperationRotate rotate = new SvgOperationRotate(type, this)
                        {
                            m_nRotateAngle = this.m_nRotateAngle
                        };
                        return rotate;
                    }
                    case SvgOperation.OperationType.OperationType_Stretch:
                    {
                        SvgOperationStretch stretch = new SvgOperationStretch(type, this, 0, 0)
                        {
                            point = this.m_ptStretchCurrent
                        };
                        return stretch;
                    }
                }
            }
            return operation;
        }

        /// <summary>
        /// Sets the element's name and type and registers this shape's attributes. The coordinate
        /// strings start empty, which FinishEleAttr and the string constructor read as unset and
        /// skip. Both arrows start unset and the line style starts solid.
        /// </summary>
        private void Init()
        {
            this.m_strElementName = "line";
            this.m_strElementFriendName = "直线";
            this.m_ElementType = SvgElement.SvgElementType.typeLine;
            this.nX1 = 0f;
            this.nY1 = 0f;
            this.nX2 = 0f;
            this.nY2 = 0f;
            this.nX10 = this.nX1;
            this.nY10 = this.nY1;
            this.nX20 = this.nX2;
            this.nY20 = this.nY2;
            this.m_nInitXPos = 0f;
            this.m_nInitYPos = 0f;
            this.initLink();
            base.AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_X1, "");
            base.AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Y1, "");
            base.AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_X2, "");
            base.AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Y2, "");
            base.AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_CX, "");
            base.AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_CY, "");
            base.AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_RX, "");
            base.AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_RY, "");
            base.AddAttr(SvgAttribute.SvgAttributeType.attrLine_StartArrow, SvgAttribute.SvgLineArrowType.attribute_not_set);
            base.AddAttr(SvgAttribute.SvgAttributeType.attrLine_EndArrow, SvgAttribute.SvgLineArrowType.attribute_not_set);
            base.AddAttr(SvgAttribute.SvgAttributeType.attrPaint_LineStyle, SvgAttribute.SvgLineStyle.solid);
        }

        /// <summary>
        /// Draws in a frame whose origin is the line's center. The line always runs from x =
        /// -nWidth/2 to +nWidth/2, and the orientation snapshot decides whether y goes from
        /// -nHeight/2 to +nHeight/2 (falling) or the reverse (rising). The transforms set here stay
        /// on g while the selection mark is drawn and are reset only when the line is not selected.
        /// </summary>
        public override void DrawShape(Graphics g)
        {
            // When rotated: translate so the rotate center sits at the origin, rotate, then
            // translate out to the rotate center. This turns the line about RX/RY rather than
            // about its own center. Example: center (20,40) and rotate center (20,0) give a first
            // translation of (0,40), so the center swings on a radius of 40 around (20,0).
            if (this.m_bRotated)
            {
                g.TranslateTransform(this.m_nXCenter - this.m_nXRotateCenter, this.m_nYCenter - this.m_nYRotateCenter);
                g.RotateTransform(this.m_nRotateAngle, MatrixOrder.Append);
                g.TranslateTransform(this.m_nXRotateCenter, this.m_nYRotateCenter, MatrixOrder.Append);
            }
            else
            {
                g.TranslateTransform(this.m_nXCenter, this.m_nYCenter);
            }
            // Maps the local origin through the full transform to record where the center lands on
            // the canvas.
            PointF[] points = new PointF[1];
            points[0].X = points[0].Y = 0f;
            using (Matrix mtx = g.Transform)
                mtx.TransformPoints(points);
            this.m_nXRealCenter = points[0].X;
            this.m_nYRealCenter = points[0].Y;
            // Folds the opacity into the alpha of the stored Stroke, so Stroke itself is
            // reassigned on every draw.
            this.Stroke = Color.FromArgb(this.m_nStrokeOpacity, this.Stroke);
            Pen pen = new Pen(this.Stroke, this.m_nStrokeWidth);
            new Font("Times New Roman", 15f, FontStyle.Regular);
            // Flips are prepended, so they act in the line's own frame before rotation and
            // translation.
            if (this.m_bHorizFlipped)
            {
                g.ScaleTransform(-1f, 1f, MatrixOrder.Prepend);
            }
            if (this.m_bVertFlipped)
            {
                g.ScaleTransform(1f, -1f, MatrixOrder.Prepend);
            }
            // A non-negative product means both snapshot deltas share a sign or one is zero, so
            // the line ran down-right or up-left. A negative product means the other diagonal.
            // Example: (10,20)-(30,60) gives 20*40 = 800, falling; (10,60)-(30,20) gives 20*-40 =
            // -800, rising.
            float dxTimesDy = (this.nX20 - this.nX10) * (this.nY20 - this.nY10);
            if ((this.LineStyle == SvgAttribute.SvgLineStyle.solid) || (this.LineStyle == SvgAttribute.SvgLineStyle.dot))
            {
                if (this.LineStyle == SvgAttribute.SvgLineStyle.dot)
                {
                    pen.DashStyle = DashStyle.Dot;
                }
                // One cap object serves both start and end; only an arrow set to normal receives
                // it.
                AdjustableArrowCap cap = new AdjustableArrowCap(2f, 4f, true)
                {
                    WidthScale = 1.5f
                };
                // DrawLine always starts at the left end. When the snapshot's second point is not
                // to the right of its first, the start and end arrows are swapped so each stays on
                // the end it belongs to. Example: snapshot (30,60)-(10,20) has X2 < X1, so
                // StartArrow is drawn at the right end.
                if (dxTimesDy >= 0f)
                {
                    if (this.nX20 > this.nX10)
                    {
                        if (this.StartArrow == SvgAttribute.SvgLineArrowType.normal)
                        {
                            pen.CustomStartCap = cap;
                        }
                        if (this.EndArrow == SvgAttribute.SvgLineArrowType.normal)
                        {
                            pen.CustomEndCap = cap;
                        }
                    }
                    else
                    {
                        if (this.StartArrow == SvgAttribute.SvgLineArrowType.normal)
                        {
                            pen.CustomEndCap = cap;
                        }
                        if (this.EndArrow == SvgAttribute.SvgLineArrowType.normal)
                        {
                            pen.CustomStartCap = cap;
                        }
                    }
                    g.DrawLine(pen, -this.nWidth / 2f, -this.nHeight / 2f, this.nWidth / 2f, this.nHeight / 2f);
                }
                else
                {
                    // Same arrow swap as above, for the rising diagonal.
                    if (this.nX20 > this.nX10)
                    {
                        if (this.StartArrow == SvgAttribute.SvgLineArrowType.normal)
                        {
                            pen.CustomStartCap = cap;
                        }
                        if (this.EndArrow == SvgAttribute.SvgLineArrowType.normal)
                        {
                            pen.CustomEndCap = cap;
                        }
                    }
                    else
                    {
                        if (this.StartArrow == SvgAttribute.SvgLineArrowType.normal)
                        {
                            pen.CustomEndCap = cap;
                        }
                        if (this.EndArrow == SvgAttribute.SvgLineArrowType.normal)
                        {
                            pen.CustomStartCap = cap;
                        }
                    }
                    g.DrawLine(pen, -this.nWidth / 2f, this.nHeight / 2f, this.nWidth / 2f, -this.nHeight / 2f);
                }
            }
            else if (this.LineStyle == SvgAttribute.SvgLineStyle.arrow)
            {
                // Arrow style places a single arrowhead on the end where the current (not
                // snapshot) X2 lies and does not consult StartArrow or EndArrow. In this branch a
                // zero product draws the rising direction, while the solid, dot and hatched
                // branches draw the falling one.
                AdjustableArrowCap arrowCap = new AdjustableArrowCap(2f, 4f, true)
                {
                    WidthScale = 1.5f
                };
                if (this.nX2 > this.nX1)
                {
                    pen.CustomEndCap = arrowCap;
                }
                else
                {
                    pen.CustomStartCap = arrowCap;
                }
                if (dxTimesDy > 0f)
                {
                    g.DrawLine(pen, -this.nWidth / 2f, -this.nHeight / 2f, this.nWidth / 2f, this.nHeight / 2f);
                }
                else
                {
                    g.DrawLine(pen, -this.nWidth / 2f, this.nHeight / 2f, this.nWidth / 2f, -this.nHeight / 2f);
                }
            }
            else
            {
                // Any other style fills the outline of the stroked segment with a two-color
                // checkerboard hatch instead of stroking it. Widen turns the one-segment path into
                // the area the pen would cover.
                GraphicsPath path = new GraphicsPath();
                if (dxTimesDy >= 0f)
                {
                    path.AddLine(-this.nWidth / 2f, -this.nHeight / 2f, this.nWidth / 2f, this.nHeight / 2f);
                }
                else
                {
                    path.AddLine(-this.nWidth / 2f, this.nHeight / 2f, this.nWidth / 2f, -this.nHeight / 2f);
                }
                path.Widen(pen);
                HatchBrush brush = new HatchBrush(HatchStyle.SmallCheckerBoard, Color.FromArgb(0xff, 0xff, 0, 0), Color.FromArgb(0xff, 0, 0, 0xff));
                g.FillPath(brush, path);
                brush.Dispose();
                path.Dispose();
            }
            pen.Dispose();
            // The selected branch passes g still in the line's frame so the mark lines up with the
            // line. Otherwise the transform is cleared.
            if (this.m_bSelected)
            {
                base.DrawSelectedMark(g, false);
            }
            else
            {
                g.ResetTransform();
            }
        }

        /// <summary>
        /// Turns the attribute strings into geometry. It parses the non-empty coordinates, reads
        /// the transform, optionally rescales everything for the document root, snapshots the
        /// endpoints, fills in a missing center, and computes size and handle rectangles.
        /// SetModifiableAttributes calls it again after reassigning the strings.
        /// </summary>
        public override void FinishEleAttr()
        {
            base.FinishEleAttr();
            if (this.X1.Length > 0)
            {
                this.nX1 = SvgDoc.ParseFloat(this.X1, SvgElement.localFormatProvider);
            }
            if (this.Y1.Length > 0)
            {
                this.nY1 = SvgDoc.ParseFloat(this.Y1, SvgElement.localFormatProvider);
            }
            if (this.X2.Length > 0)
            {
                this.nX2 = SvgDoc.ParseFloat(this.X2, SvgElement.localFormatProvider);
            }
            if (this.Y2.Length > 0)
            {
                this.nY2 = SvgDoc.ParseFloat(this.Y2, SvgElement.localFormatProvider);
            }
            // CX/CY hold the drawing center and RX/RY the rotate center. Empty ones leave the
            // current fields as they are.
            if (this.CX.Length > 0)
            {
                this.m_nXCenter = SvgDoc.ParseFloat(this.CX, SvgElement.localFormatProvider);
            }
            if (this.CY.Length > 0)
            {
                this.m_nYCenter = SvgDoc.ParseFloat(this.CY, SvgElement.localFormatProvider);
            }
            if (this.RX.Length > 0)
            {
                this.m_nXRotateCenter = SvgDoc.ParseFloat(this.RX, SvgElement.localFormatProvider);
            }
            if (this.RY.Length > 0)
            {
                this.m_nYRotateCenter = SvgDoc.ParseFloat(this.RY, SvgElement.localFormatProvider);
            }
            this.ParseTransformData(this.Transform);
            // With the root's convert flag set, x maps to x*xRatio + (m_nXDiff*xRatio - m_nXDiff),
            // which equals (x + m_nXDiff)*xRatio - m_nXDiff: a scale about -m_nXDiff. y is only
            // multiplied by yRatio. Example: xRatio 2, m_nXDiff 10 and x 5 give 10 + 10 = 20.
            if (this.m_doc.GetSvgRoot().m_bConvert)
            {
                float xRatio = this.m_doc.GetSvgRoot().m_nXRatio;
                float yRatio = this.m_doc.GetSvgRoot().m_nYRatio;
                this.m_nXCenter = (this.m_nXCenter * xRatio) + ((SvgElement.m_nXDiff * xRatio) - SvgElement.m_nXDiff);
                this.m_nYCenter *= yRatio;
                this.m_nXRotateCenter = (this.m_nXRotateCenter * xRatio) + ((SvgElement.m_nXDiff * xRatio) - SvgElement.m_nXDiff);
                this.m_nYRotateCenter *= yRatio;
                this.nX1 = (this.nX1 * xRatio) + ((SvgElement.m_nXDiff * xRatio) - SvgElement.m_nXDiff);
                this.nY1 *= yRatio;
                this.nX2 = (this.nX2 * xRatio) + ((SvgElement.m_nXDiff * xRatio) - SvgElement.m_nXDiff);
                this.nY2 *= yRatio;
                // The converted values are written back as two-decimal strings, and the rotate
                // baseline and transform are refreshed, so the strings and transform match the
                // converted fields.
                this.X1 = this.nX1.ToString("f2", SvgElement.localFormatProvider);
                this.Y1 = this.nY1.ToString("f2", SvgElement.localFormatProvider);
                this.X2 = this.nX2.ToString("f2", SvgElement.localFormatProvider);
                this.Y2 = this.nY2.ToString("f2", SvgElement.localFormatProvider);
                this.CX = this.m_nXCenter.ToString("f2", SvgElement.localFormatProvider);
                this.CY = this.m_nYCenter.ToString("f2", SvgElement.localFormatProvider);
                this.RX = this.m_nXRotateCenter.ToString("f2", SvgElement.localFormatProvider);
                this.RY = this.m_nYRotateCenter.ToString("f2", SvgElement.localFormatProvider);
                this.m_nXRotateCenter0 = this.m_nXRotateCenter;
                this.m_nYRotateCenter0 = this.m_nYRotateCenter;
                this.m_nRotateAngle0 = this.m_nRotateAngle;
                this.SetTransformData();
            }
            // The orientation snapshot is taken after any conversion, from the final endpoints.
            this.nX10 = this.nX1;
            this.nY10 = this.nY1;
            this.nX20 = this.nX2;
            this.nY20 = this.nY2;
            // A center of exactly (0,0) counts as not given and is replaced by the midpoint of the
            // endpoints. That midpoint also becomes the rotate center and both baselines. Example:
            // (10,20)-(30,60) gives center and rotate center (20,40).
            if ((this.m_nXCenter == 0f) && (this.m_nYCenter == 0f))
            {
                this.m_nXCenter = (this.nX1 + this.nX2) / 2f;
                this.m_nYCenter = (this.nY1 + this.nY2) / 2f;
                this.m_nXCenter0 = this.m_nXCenter;
                this.m_nYCenter0 = this.m_nYCenter;
                this.m_nXRotateCenter = this.m_nXCenter;
                this.m_nYRotateCenter = this.m_nYCenter;
                this.m_nXRotateCenter0 = this.m_nXRotateCenter;
                this.m_nYRotateCenter0 = this.m_nYRotateCenter;
            }
            else
            {
                // An explicit center keeps its rotate center; only the baselines are copied.
                this.m_nXRotateCenter0 = this.m_nXRotateCenter;
                this.m_nYRotateCenter0 = this.m_nYRotateCenter;
                this.m_nXCenter0 = this.m_nXCenter;
                this.m_nYCenter0 = this.m_nYCenter;
            }
            // Example: (10,20)-(30,60) gives width 20, height 40, and a bounding box starting at
            // (-10,-20) of size 20 by 40 around the center.
            this.nWidth = Math.Abs(this.nX2 - this.nX1);
            this.nHeight = Math.Abs(this.nY2 - this.nY1);
            this.nWidth0 = this.nWidth;
            this.nHeight0 = this.nHeight;
            this.m_rectBounding = new RectangleF(-this.nWidth / 2f, -this.nHeight / 2f, this.nWidth, this.nHeight);
            // Handle rectangles, all in the center frame. A rotate circle sits
            // m_nRotateCircleHeight above the top edge, centered on x = 0. A square of the same
            // size has its corner at the bottom-right of the box. A link square of side
            // m_nLinkRectangleLen sits inside the bottom-left corner. SvgStretch, SvgStretch0 and
            // SvgStretchInit rebuild the same rectangles whenever the size changes.
            float x = -this.m_nRotateCircleRadius;
            float y = (-this.m_nRotateCircleHeight - (2f * this.m_nRotateCircleRadius)) - (this.nHeight / 2f);
            this.m_rectMidtop = new RectangleF(x, y, 2f * this.m_nRotateCircleRadius, 2f * this.m_nRotateCircleRadius);
            x = this.nWidth / 2f;
            y = this.nHeight / 2f;
            this.m_rectRightbottom = new RectangleF(x, y, 2f * this.m_nRotateCircleRadius, 2f * this.m_nRotateCircleRadius);
            x = -this.nWidth / 2f;
            y = this.nHeight / 2f;
            this.m_rectLink = new RectangleF(x, y - this.m_nLinkRectangleLen, this.m_nLinkRectangleLen, this.m_nLinkRectangleLen);
        }

        /// <summary>
        /// Replaying a create only clears both flip flags; every other operation goes to the base
        /// replay.
        /// </summary>
        public override void Replay(Panel panel, SvgOperation oper)
        {
            if (oper.operationtype == SvgOperation.OperationType.OperationType_Create)
            {
                this.IsHorizFliped = false;
                this.IsVertFliped = false;
            }
            else
            {
                base.Replay(panel, oper);
            }
        }

        /// <summary>
        /// A selected line leaves hit-testing to the base class. An unselected line is tested in
        /// the center frame: the point must lie inside the bounding box grown by 5 on every side,
        /// and then near the line.
        /// </summary>
        public override SvgElement.PointPosition SearchPoint(PointF point)
        {
            if (this.m_bSelected)
            {
                return base.SearchPoint(point);
            }
            PointF pt = this.TranslatePointToCenter(point);
            RectangleF hitRect = new RectangleF(this.m_rectBounding.X - 5f, this.m_rectBounding.Y - 5f, this.m_rectBounding.Width + 10f, this.m_rectBounding.Height + 10f);
            if (hitRect.Contains(pt))
            {
                // A non-transparent Fill selects anywhere in the padded box.
                if (this.Fill != Color.Transparent)
                {
                    return SvgElement.PointPosition.ppSelect;
                }
                // A zero product means the snapshot was vertical or horizontal. Then only the
                // distance from the matching center axis counts, with a tolerance under 5.
                float dxTimesDy = (this.nX20 - this.nX10) * (this.nY20 - this.nY10);
                if (dxTimesDy == 0f)
                {
                    if (this.nX20 == this.nX10)
                    {
                        if (Math.Abs(pt.X) < 5f)
                        {
                            return SvgElement.PointPosition.ppSelect;
                        }
                        return SvgElement.PointPosition.ppUndefined;
                    }
                    if (this.nY20 == this.nY10)
                    {
                        if (Math.Abs(pt.Y) < 5f)
                        {
                            return SvgElement.PointPosition.ppSelect;
                        }
                        return SvgElement.PointPosition.ppUndefined;
                    }
                    return SvgElement.PointPosition.ppUndefined;
                }
                // For a slanted line, a point within 5 of either center axis is accepted before
                // the exact distance check.
                if ((Math.Abs(pt.X) < 5f) || (Math.Abs(pt.Y) < 5f))
                {
                    return SvgElement.PointPosition.ppSelect;
                }
                // Positive product: the line passes through the origin along (nWidth, nHeight). (x
                // - y*w/h) * sin(atan(h/w)) equals (x*h - y*w) / sqrt(w*w + h*h), the
                // perpendicular distance, which is accepted under 4. Example: w 30, h 40; point
                // (9,12) gives 0 and is selected, while (15,10) gives 7.5 * 0.8 = 6 and is not.
                if (dxTimesDy > 0f)
                {
                    double fallingLineDistance = (pt.X - ((pt.Y * this.nWidth) / this.nHeight)) * Math.Sin(Math.Atan(this.nHeight / this.nWidth));
                    if (Math.Abs(fallingLineDistance) < 4.0)
                    {
                        return SvgElement.PointPosition.ppSelect;
                    }
                    return SvgElement.PointPosition.ppUndefined;
                }
                // Negative product: the line runs along (nWidth, -nHeight), so the y term changes
                // sign; the threshold is the same. Example: w 30, h 40, point (9,-12) gives (9 -
                // 9) * 0.8 = 0 and is selected.
                double risingLineDistance = (pt.X + ((pt.Y * this.nWidth) / this.nHeight)) * Math.Sin(Math.Atan(this.nHeight / this.nWidth));
                if (Math.Abs(risingLineDistance) < 4.0)
                {
                    return SvgElement.PointPosition.ppSelect;
                }
                return SvgElement.PointPosition.ppUndefined;
            }
            return SvgElement.PointPosition.ppUndefined;
        }

        /// <summary>
        /// Reverses GetModifiableAttributes. Input without exactly one colon, or with fewer than
        /// ten values after it, is ignored without error. The transform is applied first; once all
        /// ten values are stored, FinishEleAttr rebuilds the geometry from them.
        /// </summary>
        public override void SetModifiableAttributes(string attr)
        {
            char[] separator = new char[] { ':' };
            string[] parts = attr.Split(separator);
            if (parts.Length == 2)
            {
                this.ParseTransformData(parts[0]);
                this.Transform = parts[0];
                string[] values = parts[1].Split(new char[] { ' ' });
                if (values.Length >= 10)
                {
                    this.X1 = values[0];
                    this.Y1 = values[1];
                    this.X2 = values[2];
                    this.Y2 = values[3];
                    this.CX = values[4];
                    this.CY = values[5];
                    this.RX = values[6];
                    this.RY = values[7];
                    // The color is the signed ARGB integer written by GetModifiableAttributes;
                    // int.Parse throws if it is not a number.
                    this.Stroke = Color.FromArgb(int.Parse(values[8]));
                    this.StrokeWidth = SvgDoc.ParseFloat(values[9], SvgElement.localFormatProvider);
                    this.FinishEleAttr();
                }
            }
        }

        /// <summary>
        /// Commits the edited center and size. It copies them and the rotate state into the
        /// baselines, then rebuilds the endpoints from center and size on the diagonal chosen by
        /// the orientation snapshot. It re-snapshots the endpoints and rewrites every coordinate
        /// string to two decimals before the transform and the base commit.
        /// </summary>
        public override bool SvgEnd()
        {
            this.m_nXCenter0 = this.m_nXCenter;
            this.m_nYCenter0 = this.m_nYCenter;
            this.m_nXRotateCenter0 = this.m_nXRotateCenter;
            this.m_nYRotateCenter0 = this.m_nYRotateCenter;
            this.m_nRotateAngle0 = this.m_nRotateAngle;
            this.nWidth0 = this.nWidth;
            this.nHeight0 = this.nHeight;
            float dxTimesDy = (this.nX20 - this.nX10) * (this.nY20 - this.nY10);
            // Example: center (20,40), width 20 and height 40 give (10,20)-(30,60) for a
            // non-negative product and (10,60)-(30,20) for a negative one. With a non-negative
            // width, X1 ends up as the left end whatever order the endpoints had before.
            if (dxTimesDy >= 0f)
            {
                this.nX1 = this.m_nXCenter - (this.nWidth / 2f);
                this.nY1 = this.m_nYCenter - (this.nHeight / 2f);
                this.nX2 = this.m_nXCenter + (this.nWidth / 2f);
                this.nY2 = this.m_nYCenter + (this.nHeight / 2f);
            }
            else
            {
                this.nX1 = this.m_nXCenter - (this.nWidth / 2f);
                this.nY1 = this.m_nYCenter + (this.nHeight / 2f);
                this.nX2 = this.m_nXCenter + (this.nWidth / 2f);
                this.nY2 = this.m_nYCenter - (this.nHeight / 2f);
            }
            this.nX10 = this.nX1;
            this.nY10 = this.nY1;
            this.nX20 = this.nX2;
            this.nY20 = this.nY2;
            this.X1 = this.nX1.ToString("f2", SvgElement.localFormatProvider);
            this.Y1 = this.nY1.ToString("f2", SvgElement.localFormatProvider);
            this.X2 = this.nX2.ToString("f2", SvgElement.localFormatProvider);
            this.Y2 = this.nY2.ToString("f2", SvgElement.localFormatProvider);
            this.CX = this.m_nXCenter.ToString("f2", SvgElement.localFormatProvider);
            this.CY = this.m_nYCenter.ToString("f2", SvgElement.localFormatProvider);
            this.RX = this.m_nXRotateCenter.ToString("f2", SvgElement.localFormatProvider);
            this.RY = this.m_nYRotateCenter.ToString("f2", SvgElement.localFormatProvider);
            this.SetTransformData();
            base.SvgEnd();
            return true;
        }

        /// <summary>
        /// Scales center and size but not the rotate center, then commits through SvgEnd. Example:
        /// factors 2 and 2 turn center (20,40) with size 20 by 40 into center (40,80) with size 40
        /// by 80.
        /// </summary>
        public override bool SvgScale(float scaleX, float scaleY)
        {
            this.m_nXCenter *= scaleX;
            this.m_nYCenter *= scaleY;
            this.nWidth *= scaleX;
            this.nHeight *= scaleY;
            this.SvgEnd();
            return true;
        }

        /// <summary>
        /// Drags the bottom-right corner while the top-left corner stays in place in the shape's
        /// frame. It works from nWidth0, nHeight0, m_nXCenter0, m_nYCenter0 and m_nRotateAngle0, so
        /// each call recomputes from the committed shape rather than adding to the previous drag.
        /// SvgEnd makes the result the new baseline.
        /// </summary>
        public override bool SvgStretch(PointF point)
        {
            if (!base.SvgStretch(point))
            {
                return false;
            }
            if ((this.m_nXCenter != this.m_nXRotateCenter) || (this.m_nYCenter != this.m_nYRotateCenter))
            {
                this.ResetRotateCenter();
            }
            PointF pt = this.TranslatePointToCenterRaw(point);
            // dx and dy are how far the pointer sits beyond the committed bottom-right corner
            // (nWidth0/2, nHeight0/2), and the new size grows by exactly that amount.
            float dx = pt.X - (this.nWidth0 / 2f);
            float dy = pt.Y - (this.nHeight0 / 2f);
            float newWidth = this.nWidth0 + dx;
            float newHeight = this.nHeight0 + dy;
            // Rejects points within one unit of, or beyond, the committed left or top edge. Since
            // the new width is nWidth0/2 + pt.X, this keeps width and height at 1 or more.
            if ((pt.X < ((-this.nWidth0 / 2f) + 1f)) || (pt.Y < ((-this.nHeight0 / 2f) + 1f)))
            {
                return false;
            }
            float centerDx = 0f;
            float centerDy = 0f;
            // When rotated, the growth vector is rotated by the committed angle into canvas space,
            // so the center moves along the shape's own axes.
            if (this.m_bRotated)
            {
                centerDx = (float) ((dx * Math.Cos((this.m_nRotateAngle0 * Math.PI) / 180.0)) - (dy * Math.Sin((this.m_nRotateAngle0 * Math.PI) / 180.0)));
                centerDy = (float) ((dy * Math.Cos((this.m_nRotateAngle0 * Math.PI) / 180.0)) + (dx * Math.Sin((this.m_nRotateAngle0 * Math.PI) / 180.0)));
            }
            else
            {
                centerDx = dx;
                centerDy = dy;
            }
            // Center and rotate center move by half the growth, which keeps the opposite corner
            // fixed. Example, unrotated: nWidth0 20, nHeight0 40 and point (15,25) give dx 5, dy
            // 5, a size of 25 by 45 and a center shift of (2.5,2.5). The left edge stays at the
            // old center minus 10.
            this.m_nXCenter = this.m_nXCenter0 + (centerDx / 2f);
            this.m_nYCenter = this.m_nYCenter0 + (centerDy / 2f);
            this.m_nXRotateCenter = this.m_nXRotateCenter0 + (centerDx / 2f);
            this.m_nYRotateCenter = this.m_nYRotateCenter0 + (centerDy / 2f);
            this.nWidth = newWidth;
            this.nHeight = newHeight;
            this.m_rectBounding = new RectangleF(-this.nWidth / 2f, -this.nHeight / 2f, this.nWidth, this.nHeight);
            float x = -this.m_nRotateCircleRadius;
            float y = (-this.m_nRotateCircleHeight - (2f * this.m_nRotateCircleRadius)) - (this.nHeight / 2f);
            this.m_rectMidtop = new RectangleF(x, y, 2f * this.m_nRotateCircleRadius, 2f * this.m_nRotateCircleRadius);
            x = this.nWidth / 2f;
            y = this.nHeight / 2f;
            this.m_rectRightbottom = new RectangleF(x, y, 2f * this.m_nRotateCircleRadius, 2f * this.m_nRotateCircleRadius);
            x = -this.nWidth / 2f;
            y = this.nHeight / 2f;
            this.m_rectLink = new RectangleF(x, y - this.m_nLinkRectangleLen, this.m_nLinkRectangleLen, this.m_nLinkRectangleLen);
            return true;
        }

        /// <summary>
        /// Resizes from the committed size by two factors and leaves the center where it is, so the
        /// line grows about its center. If either result exceeds 4000, the whole call is rejected
        /// with no change. Example: nWidth0 20 with factor 1.5 gives width 30.
        /// </summary>
        public override bool SvgStretch0(double dXref, double dYref)
        {
            if (((this.nWidth0 * dXref) > 4000.0) || ((this.nHeight0 * dYref) > 4000.0))
            {
                return false;
            }
            this.nWidth = (float) (this.nWidth0 * dXref);
            this.nHeight = (float) (this.nHeight0 * dYref);
            this.m_rectBounding = new RectangleF(-this.nWidth / 2f, -this.nHeight / 2f, this.nWidth, this.nHeight);
            float x = -this.m_nRotateCircleRadius;
            float y = (-this.m_nRotateCircleHeight - (2f * this.m_nRotateCircleRadius)) - (this.nHeight / 2f);
            this.m_rectMidtop = new RectangleF(x, y, 2f * this.m_nRotateCircleRadius, 2f * this.m_nRotateCircleRadius);
            x = this.nWidth / 2f;
            y = this.nHeight / 2f;
            this.m_rectRightbottom = new RectangleF(x, y, 2f * this.m_nRotateCircleRadius, 2f * this.m_nRotateCircleRadius);
            x = -this.nWidth / 2f;
            y = this.nHeight / 2f;
            this.m_rectLink = new RectangleF(x, y - this.m_nLinkRectangleLen, this.m_nLinkRectangleLen, this.m_nLinkRectangleLen);
            return true;
        }

        /// <summary>
        /// Runs while the line is first being drawn. The anchor m_nInitXPos/m_nInitYPos becomes the
        /// first endpoint and the pointer becomes the second. A pointer less than one unit from the
        /// anchor on both axes is rejected, changing only the stored stretch point, which
        /// GetOperation copies into a create record.
        /// </summary>
        public override bool SvgStretchInit(PointF point)
        {
            this.m_ptInitStretchCurrent = point;
            float dx = Math.Abs(point.X - this.m_nInitXPos);
            float dy = Math.Abs(point.Y - this.m_nInitYPos);
            if ((Math.Abs(dx) < 1f) && (Math.Abs(dy) < 1f))
            {
                return false;
            }
            this.nX1 = this.m_nInitXPos;
            this.nY1 = this.m_nInitYPos;
            this.nX2 = point.X;
            this.nY2 = point.Y;
            this.nX10 = this.nX1;
            this.nY10 = this.nY1;
            this.nX20 = this.nX2;
            this.nY20 = this.nY2;
            // Center, rotate center and the size baselines all start from the midpoint and extent
            // of the new segment; the handle rectangles follow the same layout as in
            // FinishEleAttr.
            this.m_nXCenter = (this.nX1 + this.nX2) / 2f;
            this.m_nYCenter = (this.nY1 + this.nY2) / 2f;
            this.m_nXCenter0 = this.m_nXCenter;
            this.m_nYCenter0 = this.m_nYCenter;
            this.m_nXRotateCenter = this.m_nXCenter;
            this.m_nYRotateCenter = this.m_nYCenter;
            this.nWidth = Math.Abs(this.nX2 - this.nX1);
            this.nHeight = Math.Abs(this.nY2 - this.nY1);
            this.nWidth0 = this.nWidth;
            this.nHeight0 = this.nHeight;
            this.m_rectBounding = new RectangleF(-this.nWidth / 2f, -this.nHeight / 2f, this.nWidth, this.nHeight);
            float x = -this.m_nRotateCircleRadius;
            float y = (-this.m_nRotateCircleHeight - (2f * this.m_nRotateCircleRadius)) - (this.nHeight / 2f);
            this.m_rectMidtop = new RectangleF(x, y, 2f * this.m_nRotateCircleRadius, 2f * this.m_nRotateCircleRadius);
            x = this.nWidth / 2f;
            y = this.nHeight / 2f;
            this.m_rectRightbottom = new RectangleF(x, y, 2f * this.m_nRotateCircleRadius, 2f * this.m_nRotateCircleRadius);
            x = -this.nWidth / 2f;
            y = this.nHeight / 2f;
            this.m_rectLink = new RectangleF(x, y - this.m_nLinkRectangleLen, this.m_nLinkRectangleLen, this.m_nLinkRectangleLen);
            return true;
        }

        /// <summary>
        /// Line style read by DrawShape. Solid and dot stroke the line with optional arrowheads.
        /// Arrow puts one arrowhead on the X2 side. Any other value fills a hatched outline.
        /// </summary>
        [DisplayName("线类型"), Category("绘制"), Description("线类型")]
        public SvgAttribute.SvgLineStyle LineStyle
        {
            get
            {
                return (SvgAttribute.SvgLineStyle) this.GetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_LineStyle);
            }
            set
            {
                this.SetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_LineStyle, value);
            }
        }

        /// <summary>
        /// The CX/CY/RX/RY strings are the stored form of the center and rotate center. They are
        /// hidden from the property grid, and FinishEleAttr and SvgEnd keep them in step with the
        /// float fields.
        /// </summary>
        [Category("(Specific)"), Description("Center-Y."), Browsable(false)]
        public string CY
        {
            get
            {
                return this.GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_CY);
            }
            set
            {
                this.SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_CY, value);
            }
        }

        [Category("(Specific)"), Description("RotateCenter-Y."), Browsable(false)]
        public string RY
        {
            get
            {
                return this.GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_RY);
            }
            set
            {
                this.SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_RY, value);
            }
        }

        [Description(" RotateCenter  X."), Category("(Specific)"), Browsable(false)]
        public string RX
        {
            get
            {
                return this.GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_RX);
            }
            set
            {
                this.SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_RX, value);
            }
        }

        [Description(" Center  X."), Category("(Specific)"), Browsable(false)]
        public string CX
        {
            get
            {
                return this.GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_CX);
            }
            set
            {
                this.SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_CX, value);
            }
        }

        /// <summary>
        /// Only the normal value adds an arrowhead in DrawShape, and only for the solid and dot
        /// styles.
        /// </summary>
        [Description("The y-axis coordinate of the end point of the line."), Category("(Specific)"), Browsable(false)]
        public SvgAttribute.SvgLineArrowType EndArrow
        {
            get
            {
                return (SvgAttribute.SvgLineArrowType) this.GetAttributeValue(SvgAttribute.SvgAttributeType.attrLine_EndArrow);
            }
            set
            {
                this.SetAttributeValue(SvgAttribute.SvgAttributeType.attrLine_EndArrow, value);
            }
        }

        /// <summary>
        /// Same rule as EndArrow. DrawShape may put this arrowhead on either drawn end, depending
        /// on the direction of the snapshot.
        /// </summary>
        [Category("(Specific)"), Description("The y-axis coordinate of the end point of the line."), Browsable(false)]
        public SvgAttribute.SvgLineArrowType StartArrow
        {
            get
            {
                return (SvgAttribute.SvgLineArrowType) this.GetAttributeValue(SvgAttribute.SvgAttributeType.attrLine_StartArrow);
            }
            set
            {
                this.SetAttributeValue(SvgAttribute.SvgAttributeType.attrLine_StartArrow, value);
            }
        }

        /// <summary>
        /// Endpoint strings live in the base attribute table. Setting one does not change nX2 or
        /// any other float field until FinishEleAttr runs.
        /// </summary>
        [Category("(Specific)"), Description("The x-axis coordinate of the end point of the line."), Browsable(false)]
        public string X2
        {
            get
            {
                return this.GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_X2);
            }
            set
            {
                this.SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_X2, value);
            }
        }

        [Category("(Specific)"), Description("The y-axis coordinate of the end point of the line."), Browsable(false)]
        public string Y2
        {
            get
            {
                return this.GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Y2);
            }
            set
            {
                this.SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Y2, value);
            }
        }

        /// <summary>
        /// An empty string means unset; parsing skips it and the previous float value stays.
        /// </summary>
        [Category("(Specific)"), Description("The x-axis coordinate of the start point of the line."), Browsable(false)]
        public string X1
        {
            get
            {
                return this.GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_X1);
            }
            set
            {
                this.SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_X1, value);
            }
        }

        [Category("(Specific)"), Browsable(false), Description("The y-axis coordinate of the start point of the line.")]
        public string Y1
        {
            get
            {
                return this.GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Y1);
            }
            set
            {
                this.SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Y1, value);
            }
        }
    }
}
