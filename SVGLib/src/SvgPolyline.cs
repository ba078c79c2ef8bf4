/*
 * Models a freehand polyline shape that keeps its vertices relative to a center point and draws,
 * erases, stretches, scales and serializes them. FinishEleAttr parses the points attribute into
 * pointArray and pointArray0 and applies an optional ratio conversion. GetBoundingRect then shifts
 * both arrays so the bounding box center is the origin, and lays out the handle rectangles.
 * pointArray holds the live shape, while pointArray0 is the baseline that SvgStretch, SvgStretch0
 * and GetPoints scale or offset from. SvgEnd copies the live array back into the baseline and
 * rewrites the Points, CX, CY, RX and RY attributes as absolute two-decimal text. Erasing replaces
 * vertices with empty points and sets bRubber, which makes DrawShape break the line at those gaps,
 * and recorded erase and create operations can be replayed onto a panel.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Threading;
using System.Collections;
using System.ComponentModel;
using SVGLib;

namespace SVGLib
{
	/// <summary>
	/// 带多个折点的曲线
	/// </summary>
	public class SvgPolyline : SvgBasicShape
	{
		/// <summary>
		/// 折点数组
		/// </summary>
		public PointF[] pointArray;
		/// <summary>
		/// Polygon宽度
		/// </summary>
		public float nWidth;
		/// <summary>
		/// Polygon高度
		/// </summary>
		public float nHeight;
		/// <summary>
		/// 是否擦拭过
		/// </summary>
		public bool bRubber;
		/// <summary>
		/// 折点数组0
		/// </summary>
		public PointF[] pointArray0;
		/// <summary>
		/// Polygon宽度0
		/// </summary>
		public float nWidth0;
		/// <summary>
		/// Polygon高度0
		/// </summary>
		public float nHeight0;

		/// <summary>
		/// 构造函数
		/// </summary>
		public SvgPolyline(SvgDoc doc)
			: base(doc)
		{
			// Shared setup sets the element name, type and default attributes; both vertex arrays
			// stay null until ParsePointsData fills them.
			Init();
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public SvgPolyline(SvgDoc doc, string sPoints)
			: base(doc)
		{
			// Init runs first so the points attribute exists before Points stores the raw text;
			// the text is parsed into vertices later by FinishEleAttr, not here.
			Init();
			Points = sPoints;
			// Transform comes from the base attributes; an empty string means there is no
			// transform to parse.
			if (Transform.Length > 0)
			{
				ParseTransformData(Transform);
			}
		}

		/// <summary>
		/// 初始化
		/// </summary>
		private void Init()
		{
			m_strElementName = "polyline";
			m_strElementFriendName = "手写";
			m_ElementType = SvgElementType.typePolygline;

			// Both vertex arrays stay null until ParsePointsData fills them.
			pointArray = null;
			pointArray0 = null;
			bRubber = false;

			initLink();

			// Zero centers act as a marker: GetBoundingRect adopts the bounding box center only
			// when both values are still 0.
			m_nXCenter0 = m_nXCenter = 0.0f;
			m_nYCenter0 = m_nYCenter = 0.0f;
			m_nXRotateCenter0 = m_nXRotateCenter = 0.0f;
			m_nYRotateCenter0 = m_nYRotateCenter = 0.0f;

			// CX, CY, RX and RY start as null; FinishEleAttr parses them only when their string
			// has length, and SvgEnd fills them with two-decimal text.
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Points, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_CX, null);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_CY, null);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_RX, null);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_RY, null);

			// Defaults read by DrawShape: solid dash and round caps at both ends.
			AddAttr(SvgAttribute.SvgAttributeType.attrPaint_PenDashStyle, SvgAttribute.SvgPenDashStyle.solid);
			AddAttr(SvgAttribute.SvgAttributeType.attrPaint_PenStartCap, SvgAttribute.SvgPenLineCap.round);
			AddAttr(SvgAttribute.SvgAttributeType.attrPaint_PenEndCap, SvgAttribute.SvgPenLineCap.round);
		}

		#region "attr"

		/// <summary>
		/// The points that make up the polygon. All coordinate values are in the user coordinate system.
		/// </summary>
		[CategoryAttribute("(Specific)")]
		[Description("The points that make up the polygon. All coordinate values are in the user coordinate system.")]
		[Browsable(false)]
		public string Points
		{
			get
			{
				// Raw attribute text: space-separated x,y pairs in absolute coordinates, as
				// written by SvgEnd.
				return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Points);
			}
			set
			{

				// Setting this only stores the text; ParsePointsData must be called, as
				// FinishEleAttr does, to update the vertex arrays.
				SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Points, value);
			}
		}

		/// <summary>
		/// The x-axis coordinate of the center of the polyline.
		/// </summary>
		[Browsable(false)]
		[CategoryAttribute("(Specific)")]
		[Description("The x-axis coordinate of the center of the polyline.")]
		public string CX
		{
			get
			{
				// Holds m_nXCenter as text; SvgEnd writes it and FinishEleAttr reads it back.
				return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_CX);
			}
			set
			{

				SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_CX, value);
			}
		}

		/// <summary>
		/// The y-axis coordinate of the center of the polyline.
		/// </summary>
		[Browsable(false)]
		[CategoryAttribute("(Specific)")]
		[Description("The y-axis coordinate of the center of the polyline.")]
		public string CY
		{
			get
			{
				// Holds m_nYCenter as text, written by SvgEnd and read back by FinishEleAttr.
				return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_CY);
			}
			set
			{

				SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_CY, value);
			}
		}

		/// <summary>
		/// The x-axis coordinate of the side of the element which has the smaller x-axis coordinate value in the current user coordinate system. If the attribute is not specified, the effect is as if a value of 0 were specified.
		/// </summary>
		[Browsable(false)]
		[CategoryAttribute("(Specific)")]
		[Description("The x-axis coordinate of the side of the element which has the smaller x-axis coordinate value in the current user coordinate system. If the attribute is not specified, the effect is as if a value of 0 were specified.")]
		public string RX
		{
			get
			{
				// Despite the description, SvgEnd and FinishEleAttr use this attribute to store
				// and restore the rotation center m_nXRotateCenter.
				return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_RX);
			}
			set
			{

				SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_RX, value);
			}
		}

		/// <summary>
		/// The y-axis coordinate of the side of the element which has the smaller y-axis coordinate value in the current user coordinate system. If the attribute is not specified, the effect is as if a value of 0 were specified.
		/// </summary>
		[Browsable(false)]
		[CategoryAttribute("(Specific)")]
		[Description("The y-axis coordinate of the side of the element which has the smaller y-axis coordinate value in the current user coordinate system. If the attribute is not specified, the effect is as if a value of 0 were specified.")]
		public string RY
		{
			get
			{
				// Stores m_nYRotateCenter in the same way that RX stores the x coordinate.
				return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_RY);
			}
			set
			{

				SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_RY, value);
			}
		}

		/// <summary>
		/// 线型
		/// </summary>
		[CategoryAttribute("绘制")]
		[Description("线型")]
		[DisplayName("线型")]
		public SvgAttribute.SvgPenDashStyle PenDashStyle
		{
			get
			{
				// Cast back from the stored attribute object; Init stores solid as the default.
				SvgAttribute.SvgPenDashStyle eValue = (SvgAttribute.SvgPenDashStyle)GetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_PenDashStyle);
				return eValue;

			}
			set
			{

				SetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_PenDashStyle, value);
			}
		}

		/// <summary>
		/// 笔头
		/// </summary>
		[CategoryAttribute("绘制")]
		[Description("笔头")]
		[DisplayName("笔头")]
		public SvgAttribute.SvgPenLineCap PenStartLineCap
		{
			get
			{
				// Read by DrawShape on each draw and mapped onto the GDI+ LineCap of the same
				// name.
				SvgAttribute.SvgPenLineCap eValue = (SvgAttribute.SvgPenLineCap)GetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_PenStartCap);
				return eValue;

			}
			set
			{

				SetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_PenStartCap, value);
			}
		}

		/// <summary>
		/// 笔尾
		/// </summary>
		[CategoryAttribute("绘制")]
		[Description("笔尾")]
		[DisplayName("笔尾")]
		public SvgAttribute.SvgPenLineCap PenEndLineCap
		{
			get
			{
				SvgAttribute.SvgPenLineCap eValue = (SvgAttribute.SvgPenLineCap)GetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_PenEndCap);
				return eValue;

			}
			set
			{

				SetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_PenEndCap, value);
			}
		}

		#endregion "attr"

		#region GetinfoFun

		/// <summary>
		/// 获得折点显示数组
		/// </summary>
		public Point[] GetPoints()
		{
			// The output length comes from pointArray while the values come from pointArray0,
			// giving the baseline shape in absolute integer coordinates. Example: baseline vertex
			// (3.7, -2.2) with center (100.9, 50.5) gives (3 + 100, -2 + 50) = (103, 48), since
			// each part is truncated before adding.
			Point[] outPoints = new Point[pointArray.Length];
			int xCenter = (int)m_nXCenter0;
			int yCenter = (int)m_nYCenter0;
			int j = 0;
			for (int i = 0; i < outPoints.Length; i++)
			{
				outPoints[j] = new Point((int)pointArray0[i].X + xCenter, (int)pointArray0[i].Y + yCenter);
				j++;
			}
			return outPoints;
		}
		#endregion

		#region Modify
		/// <summary>
		/// 擦拭
		/// </summary>
		public void ProcessRubberOper(GraphicsPath gp)
		{
			// pf aliases pointArray, so changes are made in place. Each vertex is moved to
			// absolute coordinates for the hit test against the eraser path and moved back
			// afterwards.
			PointF[] pf = pointArray;
			for (int i = 0; i < pf.Length; i++)
			{
				pf[i].X = pf[i].X + m_nXCenter;
				pf[i].Y = pf[i].Y + m_nYCenter;
				if (gp.IsVisible(pf[i]))
				{
					// An erased vertex becomes (0,0), which DrawShape treats as a break; the check
					// below then leaves it at (0,0) instead of shifting it back.
					pf[i] = Point.Empty;
					bRubber = true;
				}
				if (pf[i] != Point.Empty)
				{
					pf[i].X = pf[i].X - m_nXCenter;
					pf[i].Y = pf[i].Y - m_nYCenter;
				}
			}
		}

		/// <summary>
		/// 擦拭
		/// </summary>
		public void ProcessRubberOper(PointF pt, int nWidth)
		{
			// The eraser point is compared directly with the center-relative vertices in
			// pointArray.
			PointF[] pf = pointArray;
			int nCount = pf.Length;

			// A flipped shape is mirrored at draw time, so the eraser point is mirrored the same
			// way to reach the vertex that appears under it.
			if (m_bHorizFlipped)
				pt.X = (float)(-pt.X);

			if (m_bVertFlipped)
				pt.Y = (float)(-pt.Y);

			bool bChanged = false;
			for (int i = 0; i < nCount; i++)
			{
				float fSubX = pf[i].X - pt.X;
				float fSubY = pf[i].Y - pt.Y;
				// nWidth / 2 is integer division: a width of 15 gives a radius of 7, so a vertex
				// at distance 7.0 is erased but one at 7.5 is not.
				if (Math.Sqrt(fSubX * fSubX + fSubY * fSubY) <= nWidth / 2)
				{
					pf[i] = Point.Empty;
					bChanged = true;
					bRubber = true;
				}
			}

			if (bChanged)
			{
				// During replay the erase is being reapplied from a recorded operation, so no new
				// record is pushed; the record keeps the eraser point after any flip negation.
				if (!SvgOperation.m_bReplaying)
				{
					SvgOperationErase eraseOper = new SvgOperationErase(SvgOperation.OperationType.OperationType_Erase, this);
					eraseOper.m_ptEraser = pt;
					eraseOper.m_nEraserWidth = nWidth;
					SvgOperation.Push(eraseOper);
				}
			}
		}
		#endregion Modify

		#region DrawFun
		/// <summary>
		/// Applies the shape's translation, optional rotation and flips to g. It then draws the
		/// vertices with a pen built from the stroke attributes, and leaves the transform on g only
		/// when the selection mark must be drawn.
		/// </summary>
		public override void DrawShape(Graphics g)
		{
			if (m_bRotated)
			{//translate,rotate and reset
				// Translating by the center's offset from the rotation center, then rotating, then
				// translating to the rotation center makes the shape turn about the rotation
				// center rather than its own origin. Example: center (110,50), rotation center
				// (100,50) and angle 90 put the local origin at (100,60).
				g.TranslateTransform(m_nXCenter - m_nXRotateCenter, m_nYCenter - m_nYRotateCenter);
				g.RotateTransform(m_nRotateAngle, MatrixOrder.Append);
				g.TranslateTransform(m_nXRotateCenter, m_nYRotateCenter, MatrixOrder.Append);
			}
			else
			{
				g.TranslateTransform(m_nXCenter, m_nYCenter);
			}

			PointF[] aCenter = new PointF[1];
			aCenter[0].X = aCenter[0].Y = 0;
			// g.Transform returns a copy of the matrix, which is disposed here; mapping the local
			// origin gives the device-space center stored in m_nXRealCenter and m_nYRealCenter.
			using (Matrix mtx = g.Transform)
				mtx.TransformPoints(aCenter);
			m_nXRealCenter = aCenter[0].X;
			m_nYRealCenter = aCenter[0].Y;

			// The stroke color keeps its RGB but takes its alpha from m_nStrokeOpacity.
			Color colorPen = Color.FromArgb(m_nStrokeOpacity, Stroke.R, Stroke.G, Stroke.B);
			Pen pen = new Pen(colorPen, StrokeWidth);

			// Unknown values fall back to solid dash and round caps, matching the defaults set in
			// Init.
			switch (PenDashStyle)
			{
				case SvgAttribute.SvgPenDashStyle.solid:
					pen.DashStyle = DashStyle.Solid;
					break;
				case SvgAttribute.SvgPenDashStyle.dot:
					pen.DashStyle = DashStyle.Dot;
					break;
				case SvgAttribute.SvgPenDashStyle.dashdotdot:
					pen.DashStyle = DashStyle.DashDotDot;
					break;
				case SvgAttribute.SvgPenDashStyle.dashdot:
					pen.DashStyle = DashStyle.DashDot;
					break;
				case SvgAttribute.SvgPenDashStyle.dash:
					pen.DashStyle = DashStyle.Dash;
					break;
				default:
					pen.DashStyle = DashStyle.Solid;
					break;
			}

			switch (PenStartLineCap)
			{
				case SvgAttribute.SvgPenLineCap.round:
					pen.StartCap = LineCap.Round;
					break;
				case SvgAttribute.SvgPenLineCap.square:
					pen.StartCap = LineCap.Square;
					break;
				case SvgAttribute.SvgPenLineCap.flat:
					pen.StartCap = LineCap.Flat;
					break;
				case SvgAttribute.SvgPenLineCap.triangle:
					pen.StartCap = LineCap.Triangle;
					break;
				case SvgAttribute.SvgPenLineCap.noAnchor:
					pen.StartCap = LineCap.NoAnchor;
					break;
				case SvgAttribute.SvgPenLineCap.squareAnchor:
					pen.StartCap = LineCap.SquareAnchor;
					break;
				case SvgAttribute.SvgPenLineCap.roundAnchor:
					pen.StartCap = LineCap.RoundAnchor;
					break;
				case SvgAttribute.SvgPenLineCap.diamondAnchor:
					pen.StartCap = LineCap.DiamondAnchor;
					break;
				case SvgAttribute.SvgPenLineCap.arrowAnchor:
					pen.StartCap = LineCap.ArrowAnchor;
					break;
				case SvgAttribute.SvgPenLineCap.anchorMask:
					pen.StartCap = LineCap.AnchorMask;
					break;
				default:
					pen.StartCap = LineCap.Round;
					break;
			}

			switch (PenEndLineCap)
			{
				case SvgAttribute.SvgPenLineCap.round:
					pen.EndCap = LineCap.Round;
					break;
				case SvgAttribute.SvgPenLineCap.square:
					pen.EndCap = LineCap.Square;
					break;
				case SvgAttribute.SvgPenLineCap.flat:
					pen.EndCap = LineCap.Flat;
					break;
				case SvgAttribute.SvgPenLineCap.triangle:
					pen.EndCap = LineCap.Triangle;
					break;
				case SvgAttribute.SvgPenLineCap.noAnchor:
					pen.EndCap = LineCap.NoAnchor;
					break;
				case SvgAttribute.SvgPenLineCap.squareAnchor:
					pen.EndCap = LineCap.SquareAnchor;
					break;
				case SvgAttribute.SvgPenLineCap.roundAnchor:
					pen.EndCap = LineCap.RoundAnchor;
					break;
				case SvgAttribute.SvgPenLineCap.diamondAnchor:
					pen.EndCap = LineCap.DiamondAnchor;
					break;
				case SvgAttribute.SvgPenLineCap.arrowAnchor:
					pen.EndCap = LineCap.ArrowAnchor;
					break;
				case SvgAttribute.SvgPenLineCap.anchorMask:
					pen.EndCap = LineCap.AnchorMask;
					break;
				default:
					pen.EndCap = LineCap.Round;
					break;
			}

			pen.LineJoin = LineJoin.Round;

			// The fill alpha comes from m_nFillOpacity; the brush is used only when Fill is not
			// Color.Transparent.
			Brush brush = new SolidBrush(Color.FromArgb(m_nFillOpacity, Fill));

			// Prepend makes the mirror act in the shape's local space, about its center, before
			// the translation and rotation.
			if (m_bHorizFlipped)
				g.ScaleTransform(-1.0f, 1.0f, MatrixOrder.Prepend);
			if (m_bVertFlipped)
				g.ScaleTransform(1.0f, -1.0f, MatrixOrder.Prepend);

			// After erasing, vertices equal to (0,0) split the line into separate runs, and runs
			// with fewer than two vertices are skipped. Example: P1, P2, gap, P3, gap, P4, P5, P6
			// draws P1-P2 and P4-P5-P6 and drops the lone P3.
			if (bRubber)
			{
				int len = pointArray.Length;
				PointF pt = PointF.Empty;
				int first = 0, i = 0;
				//遇根2-D曲线中的DEL将会碰到折线断开
				for (; i < len; i++)
				{
					pt = pointArray[i];
					if (pt.IsEmpty)
					{
						if (i > first + 1)
						{
							PointF[] pfs = new PointF[i - first];
							for (int j = 0; j < pfs.Length; j++)
							{
								pfs[j] = pointArray[first + j];
							}
							if (Fill != Color.Transparent)
							{
								g.FillPolygon(brush, pfs);
							}
							g.DrawLines(pen, pfs);
						}

						first = i + 1;
					}
				}

				// The last run has no closing gap, so it is drawn after the loop using the same
				// two-vertex rule.
				if (i > first + 1)
				{
					PointF[] pfs = new PointF[i - first];
					for (int j = 0; j < pfs.Length; j++)
					{
						pfs[j] = pointArray[first + j];
					}
					if (Fill != Color.Transparent)
					{
						g.FillPolygon(brush, pfs);
					}
					g.DrawLines(pen, pfs);
				}

			}
			else
			{
				// With no erasures, the whole array is filled (when Fill is set) and stroked as
				// one line.
				if (Fill != Color.Transparent)
				{
					g.FillPolygon(brush, pointArray);
				}
				g.DrawLines(pen, pointArray);
			}
			// The pen and brush are created on each draw and released here.
			pen.Dispose();
			brush.Dispose();

			if (m_bSelected)
			{
				//下面语句必须在m_bRotated变换之外进行
				DrawSelectedMark(g, false);
			}
			else
			{
				// Resetting returns g to identity for whatever draws next; when the shape is
				// selected, DrawSelectedMark receives g with the shape's transform still applied.
				g.ResetTransform();
			}
		}
		#endregion
		#region Stretch
		/// <summary>
		/// 拖拉变形
		/// </summary>
		public override bool SvgStretch(PointF point)
		{
			// The base class decides whether a stretch may proceed; a false result leaves the
			// shape unchanged.
			if (base.SvgStretch(point) == false) return false;

			//ResetRotateCenter
			if (m_nXCenter != m_nXRotateCenter || m_nYCenter != m_nYRotateCenter) ResetRotateCenter();

			//TranslatePointToCenterRaw
			PointF pf = TranslatePointToCenterRaw(point);

			// The dragged point, relative to the center, is compared with the baseline half size,
			// so the offset is how far it lies beyond the bottom-right corner. Example: nWidth0
			// 100 and pf.X 70 give XOffset 20 and a new width of 120.
			float XOffset = (float)(pf.X - nWidth0 / 2);
			float YOffset = (float)(pf.Y - nHeight0 / 2);
			float nTempWidth = nWidth0 + XOffset;
			float nTempHeight = nHeight0 + YOffset;
			// Shrinking is refused once either new dimension would be 8 or less; growth is not
			// refused here.
			if (XOffset < 0 || YOffset < 0)
			{
				if (nTempWidth <= 8 || nTempHeight <= 8)
				{
					return false;
				}
			}

			float XChange = 0;
			float YChange = 0;
			// For a rotated shape, the local offset is rotated by the baseline angle
			// m_nRotateAngle0 so the center moves along the rotated axes.
			if (m_bRotated)
			{
				//taransform offset coordinate
				double X = XOffset * Math.Cos(m_nRotateAngle0 * Math.PI / 180) -
					YOffset * Math.Sin(m_nRotateAngle0 * Math.PI / 180);
				double Y = YOffset * Math.Cos(m_nRotateAngle0 * Math.PI / 180) +
					XOffset * Math.Sin(m_nRotateAngle0 * Math.PI / 180);
				XChange = (float)X;
				YChange = (float)Y;
			}
			else
			{
				XChange = XOffset;
				YChange = YOffset;
			}

			//set Center
			m_nXCenter = m_nXCenter0 + XChange / 2;
			m_nYCenter = m_nYCenter0 + YChange / 2;
			// The center and the rotation center both move by half the change, because only the
			// far edge follows the drag: in the example the center shifts 10 right and the left
			// edge stays where it was.
			m_nXRotateCenter = m_nXRotateCenter0 + XChange / 2;
			m_nYRotateCenter = m_nYRotateCenter0 + YChange / 2;
			nWidth = nTempWidth;
			nHeight = nTempHeight;

			// Scale factors are measured against the baseline, so repeated calls during one drag
			// do not compound.
			float ScaleX = nWidth / nWidth0;
			float ScaleY = nHeight / nHeight0;

			// Each segment adds at most three points, so this buffer always fits the first point
			// plus three per segment.
			PointF[] outPoints = new PointF[pointArray0.Length * 3 + 16];


			{
				// The first scaled vertex is kept as is; the output after it holds only blended
				// points.
				outPoints[0].X = (float)(ScaleX * pointArray0[0].X);
				pointArray[0].X = (float)(ScaleX * pointArray0[0].X);
				outPoints[0].Y = (float)(ScaleY * pointArray0[0].Y);
				pointArray[0].Y = (float)(ScaleY * pointArray0[0].Y);
			}

			int j = 1;
			double k;
			for (int i = 1; i < pointArray0.Length; i++)
			{
				// pointArray is scaled in place first so the blending below can read scaled
				// neighbours; it is replaced by the output afterwards.
				pointArray[i].X = (float)(ScaleX * pointArray0[i].X);
				pointArray[i].Y = (float)(ScaleY * pointArray0[i].Y);

				{
					k = (pointArray[i].X - pointArray[i - 1].X) *
						(pointArray[i].X - pointArray[i - 1].X)
						+ (pointArray[i].Y - pointArray[i - 1].Y) *
						(pointArray[i].Y - pointArray[i - 1].Y);
					// The number of inserted points per segment is half the segment length,
					// clamped to 2..4, giving 1 to 3 new points. Example: length 10 gives 5,
					// clamped to 4, so t = 0.25, 0.5 and 0.75; length 3 gives 1, raised to 2, so
					// only t = 0.5.
					int segmentCount = (int)Math.Sqrt(k);
					segmentCount /= 2;
					if (!(segmentCount > 1))
						segmentCount = 2;

					if (segmentCount > 4)
						segmentCount = 4;
					float Dt = 1f / segmentCount;

					for (int n = 1; n < segmentCount; n++)
					{
						float t = n * Dt;
						float t2 = t * t;
						// S, A and B are uniform quadratic B-spline weights that always sum to 1
						// (0.125, 0.75 and 0.125 at t = 0.5), blending the two previous vertices
						// with the current one.
						float S = (t2 - 2 * t + 1) / 2;
						float A = t - t2 + 0.5f;
						float B = t2 / 2;
						PointF InsertPoint = new PointF();
						// The first segment has no vertex before i - 1, so that vertex is used
						// twice.
						if (i <= 1)
						{
							InsertPoint.X = S * pointArray[i - 1].X + A * pointArray[i - 1].X + B * pointArray[i].X;
							InsertPoint.Y = S * pointArray[i - 1].Y + A * pointArray[i - 1].Y + B * pointArray[i].Y;
						}
						else
						{
							InsertPoint.X = S * pointArray[i - 2].X + A * pointArray[i - 1].X + B * pointArray[i].X;
							InsertPoint.Y = S * pointArray[i - 2].Y + A * pointArray[i - 1].Y + B * pointArray[i].Y;
						}
						outPoints[j] = InsertPoint;
						j++;
					}
				}
			}

			// The shape now holds the first point plus the blended points, j in all; pointArray0
			// stays untouched until SvgEnd.
			pointArray = new PointF[j];
			for (int i = 0; i < j; i++)
			{
				pointArray[i] = outPoints[i];
			}

			//Change rectangle
			m_rectBounding = new RectangleF(-nWidth / 2, -nHeight / 2, nWidth, nHeight);
			// The bounding box is centered on the origin and grows by half the stroke width on
			// each side.
			m_rectBounding.Inflate(m_nStrokeWidth / 2, m_nStrokeWidth / 2);

			//see SvgBasicShape.DrawSelectedMark()
			/// 1--------2--------3
			/// |		 | 		 |
			/// 8		 0  	 4
			/// |		 |		 |
			/// 7--------6--------5
			float rectX = -m_nRotateCircleRadius;
			// Handle rectangles follow the new size: the rotate handle sits m_nRotateCircleHeight
			// above the top edge, the resize handle at the bottom-right corner, and the link box
			// at the bottom-left, inset by half the stroke.
			float rectY = -m_nRotateCircleHeight - 2 * m_nRotateCircleRadius - nHeight / 2;
			m_rectMidtop = new RectangleF(rectX, rectY,
				2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
			rectX = nWidth / 2;
			rectY = nHeight / 2;
			m_rectRightbottom = new RectangleF(rectX, rectY,
				2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
			rectX = -(float)(nWidth - m_nStrokeWidth) / 2;
			rectY = (float)(nHeight - m_nStrokeWidth) / 2;
			m_rectLink = new RectangleF(rectX, rectY - m_nLinkRectangleLen,
				m_nLinkRectangleLen, m_nLinkRectangleLen);

			return true;
		}

		#endregion Stretch

		#region Set0
		/// <summary>
		/// 拖拉基本变形
		/// </summary>
		public override bool SvgStretch0(double dXref, double dYref)
		{
			// Scales from the baseline by fixed factors, and refuses with no change any result
			// wider or taller than 4000. Example: nWidth0 500 and dXref 9 give 4500, so the call
			// returns false.
			if (nWidth0 * dXref > 4000 || nHeight0 * dYref > 4000) return false;

			nWidth = (float)(nWidth0 * dXref);
			nHeight = (float)(nHeight0 * dYref);

			float x = 0;
			float y = 0;

			// Each vertex is rebuilt from pointArray0, so the factors are absolute rather than
			// cumulative; unlike SvgStretch, no points are inserted and the center does not move.
			for (int i = 0; i < pointArray.Length; i++)
			{
				x = (float)(dXref * pointArray0[i].X);
				y = (float)(dYref * pointArray0[i].Y);

				pointArray[i] = new PointF(x, y);
			}

			m_rectBounding = new RectangleF(-nWidth / 2, -nHeight / 2, nWidth, nHeight);
			m_rectBounding.Inflate(m_nStrokeWidth / 2, m_nStrokeWidth / 2);

			//see SvgBasicShape.DrawSelectedMark()
			/// 1--------2--------3
			/// |		 | 		 |
			/// 8		 0  	 4
			/// |		 |		 |
			/// 7--------6--------5
			float rectX = -m_nRotateCircleRadius;
			// The handle rectangles are laid out as in SvgStretch.
			float rectY = -m_nRotateCircleHeight - 2 * m_nRotateCircleRadius - nHeight / 2;
			m_rectMidtop = new RectangleF(rectX, rectY,
				2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
			rectX = nWidth / 2;
			rectY = nHeight / 2;
			m_rectRightbottom = new RectangleF(rectX, rectY,
				2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
			rectX = -(float)(nWidth - m_nStrokeWidth) / 2;
			rectY = (float)(nHeight - m_nStrokeWidth) / 2;
			m_rectLink = new RectangleF(rectX, rectY - m_nLinkRectangleLen,
				m_nLinkRectangleLen, m_nLinkRectangleLen);

			return true;
		}
		#endregion Set0

		#region Parse_Get
		/// <summary>
		/// 从Points属性获得正确设值
		/// </summary>
		public void ParsePointsData(string sPoints)
		{
			string sOut = sPoints;
			sOut = sOut.Trim();

			// Commas and whitespace are both separators, so "1,2 3,4" and "1 2 3 4" both yield
			// (1,2) and (3,4); an odd trailing number is dropped.
			string[] points = sOut.Split(new char[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			ArrayList list = new ArrayList();
			for (int n = 0; n + 1 < points.Length; n += 2)
			{
				string strX = points[n];
				string strY = points[n + 1];

				// Parsed with the same localFormatProvider that SvgEnd uses to write the values.
				float nX = SvgDoc.ParseFloat(strX, localFormatProvider);
				float nY = SvgDoc.ParseFloat(strY, localFormatProvider);

				PointF pt = new PointF(nX, nY);
				list.Add(pt);
			}

			int len = list.Count;
			pointArray = new PointF[len];
			// Both arrays receive the same absolute values; PointF is a struct, so each array
			// holds its own copies.
			pointArray0 = new PointF[len];
			for (int i = 0; i < len; i++)
			{
				pointArray[i] = (PointF)list[i];
				pointArray0[i] = pointArray[i];
			}
		}
		#endregion Parse_Get

		//设置属性
		#region Set_Fun
		/// <summary>
		/// 从折点值计算并设置属性
		/// </summary>
		public void GetBoundingRect()
		{
			// An empty array leaves every field unchanged.
			if (pointArray.Length <= 0) return;
			PointF pt = pointArray[0];

			// The box starts as a zero-size rectangle at the first vertex and is widened to cover
			// each later one.
			m_rectBounding = new RectangleF(pt.X, pt.Y, 0, 0);

			for (int i = 1; i < pointArray.Length; i++)
			{
				pt = pointArray[i];
				m_rectBounding = RectangleF.FromLTRB(
					Math.Min(m_rectBounding.Left, pt.X),
					Math.Min(m_rectBounding.Top, pt.Y),
					Math.Max(m_rectBounding.Right, pt.X),
					Math.Max(m_rectBounding.Bottom, pt.Y));
			}

			// Width and height include half the stroke on each side; they become both the current
			// and the baseline sizes.
			m_rectBounding.Inflate(m_nStrokeWidth / 2, m_nStrokeWidth / 2);

			nWidth = m_rectBounding.Width;
			nHeight = m_rectBounding.Height;
			nWidth0 = nWidth;
			nHeight0 = nHeight;

			// The box center becomes the origin for both arrays, so after the loop below every
			// vertex is center-relative.
			m_nXRealCenter = m_rectBounding.Left + m_rectBounding.Width / 2;
			m_nYRealCenter = m_rectBounding.Top + m_rectBounding.Height / 2;

			for (int i = 0; i < pointArray.Length; i++)
			{
				pointArray0[i].X = pointArray0[i].X - m_nXRealCenter;
				pointArray0[i].Y = pointArray0[i].Y - m_nYRealCenter;
				pointArray[i].X = pointArray[i].X - m_nXRealCenter;
				pointArray[i].Y = pointArray[i].Y - m_nYRealCenter;
			}

			// Centers left at 0 by Init are treated as unset and take the box center; a center
			// already read from CX and CY is kept.
			if (m_nXCenter == 0 && m_nYCenter == 0)
			{
				m_nXCenter = m_nXRealCenter;
				m_nYCenter = m_nYRealCenter;
				m_nXCenter0 = m_nXCenter; //stretch need
				m_nYCenter0 = m_nYCenter;
			}
			if (m_nXRotateCenter == 0 && m_nYRotateCenter == 0)
			{
				m_nXRotateCenter = m_nXCenter;
				m_nYRotateCenter = m_nYCenter;
				m_nXRotateCenter0 = m_nXRotateCenter; //stretch need
				m_nYRotateCenter0 = m_nYRotateCenter;
			}

			// With the vertices now centered, the box is rebuilt around the origin from the stored
			// size and inflated by the stroke.
			m_rectBounding = RectangleF.FromLTRB(-nWidth / 2, -nHeight / 2,
				nWidth / 2, nHeight / 2);
			m_rectBounding.Inflate(m_nStrokeWidth / 2, m_nStrokeWidth / 2);


			/// 1--------2--------3
			/// |		 | 		 |
			/// 8		 0  	 4
			/// |		 |		 |
			/// 7--------6--------5
			float rectX = -m_nRotateCircleRadius;
			// The handles are placed as in SvgStretch: rotate handle above the top, resize handle
			// at the bottom-right, link box at the bottom-left.
			float rectY = -m_nRotateCircleHeight - 2 * m_nRotateCircleRadius - nHeight / 2;
			m_rectMidtop = new RectangleF(rectX, rectY,
				2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
			rectX = nWidth / 2;
			rectY = nHeight / 2;
			m_rectRightbottom = new RectangleF(rectX, rectY,
				2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
			rectX = -(float)(nWidth - m_nStrokeWidth) / 2;
			rectY = (float)(nHeight - m_nStrokeWidth) / 2;
			m_rectLink = new RectangleF(rectX, rectY - m_nLinkRectangleLen,
				m_nLinkRectangleLen, m_nLinkRectangleLen);
		}
		#endregion Set_Fun

		#region Set_Eve
		/// <summary>
		/// 拖拉基本变形结束
		/// </summary>
		public override bool SvgScale(float scaleX, float scaleY)
		{
			// Scales the center, the size and the live vertices by the given factors about the
			// document origin. SvgEnd then commits them as the new baseline and rewrites the
			// attributes.
			m_nXCenter *= scaleX;
			m_nYCenter *= scaleY;

			nWidth *= scaleX;
			nHeight *= scaleY;
			for (int i = 0; i < pointArray.Length; i++)
			{
				pointArray[i].X *= scaleX;
				pointArray[i].Y *= scaleY;
			}

			SvgEnd();

			return true;
		}

		/// <summary>
		/// 拖拉变形结束
		/// </summary>
		public override bool SvgEnd()
		{
			// Commits the current drag state as the new baseline that SvgStretch and SvgStretch0
			// measure from.
			m_nXCenter0 = m_nXCenter;
			m_nYCenter0 = m_nYCenter;
			m_nXRotateCenter0 = m_nXRotateCenter;
			m_nYRotateCenter0 = m_nYRotateCenter;
			m_nRotateAngle0 = m_nRotateAngle;

			nWidth0 = nWidth;
			nHeight0 = nHeight;

			// The baseline array is reallocated when SvgStretch has changed the vertex count.
			if (pointArray0.Length != pointArray.Length)
				pointArray0 = new PointF[pointArray.Length];
			for (int i = 0; i < pointArray.Length; i++)
			{
				pointArray0[i] = pointArray[i];
			}

			float x = 0;
			float y = 0;
			string sPoints = "";

			// Vertices are written back as absolute coordinates with two decimals: vertex (-5, 3)
			// with center (100, 50) becomes 95.00,53.00.
			for (int i = 0; i < pointArray.Length; i++)
			{
				x = pointArray[i].X + m_nXCenter;
				y = pointArray[i].Y + m_nYCenter;
				sPoints += x.ToString("f2", localFormatProvider) + "," + y.ToString("f2", localFormatProvider) + " ";
			}

			this.Points = sPoints.Trim();

			//set transform
			SetTransformData();

			this.CX = m_nXCenter.ToString("f2", localFormatProvider);
			this.CY = m_nYCenter.ToString("f2", localFormatProvider);
			this.RX = m_nXRotateCenter.ToString("f2", localFormatProvider);
			this.RY = m_nYRotateCenter.ToString("f2", localFormatProvider);

			//处理属性
			base.SvgEnd();

			return true;
		}
		#endregion Set_Eve

		//读取xml文件，设置该节点的属性
		#region FromXML
		public override void FinishEleAttr()
		{
			// The base attributes come first, so Points, Transform, CX and the paint values are
			// available below.
			base.FinishEleAttr();

			// Vertices are parsed here in absolute coordinates and become center-relative only in
			// GetBoundingRect at the end.
			ParsePointsData(Points);

			ParseTransformData(Transform); //首先调用，准备好 m_nXDiff，用于下面的折点计算

			#region CONVERT
			// Empty attributes leave the centers at 0, which GetBoundingRect then replaces with
			// the bounding box center.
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

			// When the root requests conversion, x values are scaled by fXRatio and shifted by
			// m_nXDiff * fXRatio - m_nXDiff, while y values are only scaled. Example: ratio 2 and
			// m_nXDiff 10 map x 5 to 5*2 + 20 - 10 = 20.
			if (m_doc.GetSvgRoot().m_bConvert)
			{
				float fXRatio = m_doc.GetSvgRoot().m_nXRatio;
				float fYRatio = m_doc.GetSvgRoot().m_nYRatio;

				m_nXCenter = m_nXCenter * fXRatio + (m_nXDiff * fXRatio - m_nXDiff);
				m_nYCenter = m_nYCenter * fYRatio;
				m_nXRotateCenter = m_nXRotateCenter * fXRatio + (m_nXDiff * fXRatio - m_nXDiff);
				m_nYRotateCenter = m_nYRotateCenter * fYRatio;

				nWidth = nWidth * fXRatio;
				nHeight = nHeight * fYRatio;
				for (int i = 0; i < pointArray.Length; i++)
				{
					pointArray[i].X = (float)(pointArray[i].X * fXRatio + (m_nXDiff * fXRatio - m_nXDiff));
					pointArray[i].Y = (float)(pointArray[i].Y * fYRatio);

					pointArray0[i].X = (float)(pointArray0[i].X * fXRatio + (m_nXDiff * fXRatio - m_nXDiff));
					pointArray0[i].Y = (float)(pointArray0[i].Y * fYRatio);
				}

				float x = 0;
				float y = 0;
				// Points is rewritten from the converted absolute vertices, so the stored
				// attribute holds the converted coordinates.
				string sPoints = "";
				for (int i = 0; i < pointArray.Length; i++)
				{
					x = pointArray[i].X;
					y = pointArray[i].Y;
					sPoints += x.ToString("f2", localFormatProvider) + "," + y.ToString("f2", localFormatProvider) + " ";
				}
				this.Points = sPoints.Trim();

				m_nXRotateCenter0 = m_nXRotateCenter; //save,rotate & stretch need
				m_nYRotateCenter0 = m_nYRotateCenter;
				//set transform
				SetTransformData();
				this.CX = m_nXCenter.ToString("f2", localFormatProvider);
				this.CY = m_nYCenter.ToString("f2", localFormatProvider);
				this.RX = m_nXRotateCenter.ToString("f2", localFormatProvider);
				this.RY = m_nYRotateCenter.ToString("f2", localFormatProvider);

				//save,other elements use
				m_nXRotateCenter0 = m_nXRotateCenter;
				m_nYRotateCenter0 = m_nYRotateCenter;
				m_nRotateAngle0 = m_nRotateAngle;

				SetTransformData();
			}
			#endregion CONVERT

			//setBoundingRect
			GetBoundingRect();

			// The baselines are captured after GetBoundingRect, which may have replaced zero
			// centers with the box center.
			m_nXCenter0 = m_nXCenter; //save,move need
			m_nYCenter0 = m_nYCenter;
			m_nXRotateCenter0 = m_nXRotateCenter; //save,rotate & stretch need
			m_nYRotateCenter0 = m_nYRotateCenter;
		}
		#endregion FromXML

		#region AttrOper
		/// <summary>
		/// A selected shape defers to the base class for handle hits. Otherwise a transparent
		/// polyline counts as hit only when a baseline vertex lies in the 16 by 16 box around the
		/// cursor after TranslatePointToCenter; a filled one uses the base result.
		/// </summary>
		public override PointPosition SearchPoint(PointF point)
		{
			//m_bSelected base处理
			if (m_bSelected) return base.SearchPoint(point);

			PointPosition re = base.SearchPoint(point);
			PointF curPt = TranslatePointToCenter(point);
			if (re == PointPosition.ppUndefined && Fill == Color.Transparent)
			{
				RectangleF r = new RectangleF(curPt.X - 8, curPt.Y - 8, 16, 16);
				for (int i = 0; i < pointArray0.Length; i++)
					if (r.Contains(pointArray0[i]))
						return PointPosition.ppSelect;
				return PointPosition.ppUndefined;
			}
			return re;
		}

		/// <summary>
		/// Packs the editable state as Transform:CX CY RX RY fillArgb strokeArgb
		/// strokeWidth:Points, the format that SetModifiableAttributes splits apart.
		/// </summary>
		public override string GetModifiableAttributes()
		{
			string str = Transform;
			str += ":";
			str = str + CX + " ";
			str = str + CY + " ";
			str = str + RX + " ";
			str = str + RY + " ";
			str = str + Fill.ToArgb().ToString() + " ";
			str = str + Stroke.ToArgb().ToString() + " ";
			str += StrokeWidth;
			str += ":" + Points;//data

			return (str);
		}

		public override void SetModifiableAttributes(string attr)
		{
			// Anything other than exactly three colon-separated parts is ignored; a middle part
			// with fewer than seven fields stops after the transform has been applied.
			string[] strs = attr.Split(':');

			if (strs.Length != 3)
				return;

			ParseTransformData(strs[0]);
			Transform = strs[0];

			string[] strs1 = strs[1].Split(' ');
			if (strs1.Length < 7)
				return;

			CX = strs1[0];
			CY = strs1[1];
			RX = strs1[2];
			RY = strs1[3];
			Fill = Color.FromArgb(int.Parse(strs1[4], localFormatProvider));
			// A color from Color.FromArgb with alpha 0 does not compare equal to
			// Color.Transparent, so it is replaced to keep the Fill != Color.Transparent checks in
			// DrawShape and SearchPoint working.
			if (Fill.A == 0)
				Fill = System.Drawing.Color.Transparent;
			Stroke = Color.FromArgb(int.Parse(strs1[5], localFormatProvider));
			StrokeWidth = SvgDoc.ParseFloat(strs1[6], localFormatProvider);

			Points = strs[2];

			// Re-parses the new Points and centers; SvgEnd then makes them the baseline and
			// rewrites the attributes.
			FinishEleAttr();

			SvgEnd();
		}
		#endregion AttrOper

		#region Operation
		/// <summary>
		/// Snapshots use the base operation as is. Create, move, rotate and stretch build a typed
		/// record carrying the current center, angle or stretch point, and other types return the
		/// base result.
		/// </summary>
		public override SvgOperation GetOperation(SvgOperation.OperationType type)
		{
			SvgOperation oper = base.GetOperation(type);
			//是快照操作
			if (type == SvgOperation.OperationType.OperationType_SnapShot)
			{
				return (oper);
			}
			switch (type)
			{
				case SvgOperation.OperationType.OperationType_Create:
					{
						SvgOperationCreate oper1 = new SvgOperationCreate(type, this);
						oper = oper1;
					}
					break;
				case SvgOperation.OperationType.OperationType_Move:
					{
						SvgOperationMove oper1 = new SvgOperationMove(type, this);
						oper1.m_nXCenter = m_nXCenter;
						oper1.m_nYCenter = m_nYCenter;
						oper = oper1;
					}
					break;
				case SvgOperation.OperationType.OperationType_Rotate:
					{
						SvgOperationRotate oper1 = new SvgOperationRotate(type, this);
						oper1.m_nRotateAngle = m_nRotateAngle;
						oper = oper1;
					}
					break;
				case SvgOperation.OperationType.OperationType_Stretch:
					{
						SvgOperationStretch oper1 = new SvgOperationStretch(type, this, 0, 0);
						oper1.point = m_ptStretchCurrent;
						oper = oper1;
					}
					break;
			}

			return (oper);
		}

		/// <summary>
		/// Erase records reapply the eraser and refresh after a short pause, and create records
		/// animate the stroke being drawn. Other types go to the base class, and snapshots also set
		/// m_bReplayFlags.
		/// </summary>
		public override void Replay(Panel panel, SvgOperation oper)
		{
			if (oper.operationtype == SvgOperation.OperationType.OperationType_Erase)
			{
				SvgOperationErase eraseOper = (SvgOperationErase)oper;
				ProcessRubberOper(eraseOper.m_ptEraser, eraseOper.m_nEraserWidth);
				// The 60 ms pause makes each replayed erase step visible before the panel
				// repaints.
				Thread.Sleep(60);
				panel.Refresh();
				return;
			}
			else if (oper.operationtype == SvgOperation.OperationType.OperationType_Create)
			{
				base.Replay(panel, oper);

				Graphics graphics = panel.CreateGraphics();

				// pointArray is replaced with ever longer prefixes of pointArray0, starting at two
				// vertices, and the panel repaints after 20 ms each time so the line appears to
				// grow vertex by vertex; the full copy is restored after the loop.
				int len = pointArray.Length;

				PointF[] pt;
				for (int i = 1; i < len; i++)
				{
					pt = new PointF[i + 1]; //临时添加
					for (int j = 0; j <= i; j++)
					{
						pt[j] = pointArray0[j];
					}
					pointArray = pt;

					Thread.Sleep(20);
					panel.Refresh();
				}

				graphics.Dispose();

				pointArray = new PointF[pointArray0.Length];
				for (int i = 0; i < pointArray0.Length; i++)
				{
					pointArray[i] = pointArray0[i];
				}
			}
			else
			{
				if (oper.operationtype == SvgOperation.OperationType.OperationType_SnapShot)
					m_bReplayFlags = true;
				base.Replay(panel, oper);
			}
		}
		#endregion
		#region 手写板擦除操作
		/// <summary>
		/// Set to true by Replay when a snapshot operation is replayed on this shape.
		/// </summary>
		public bool m_bReplayFlags = false;
		#endregion
	}
}
