/*
 * Models an editable quadrilateral or triangle shape in an SVG document and draws it with GDI+ in
 * a local frame centred on m_nXCenter/m_nYCenter, with nWidth and nHeight as its size and the Type
 * attribute choosing the outline. Mouse drags go through SvgStretchInit, SvgNSStretch,
 * SvgWEStretch or SvgStretch. Each recomputes size and centre from the snapshot values (nWidth0,
 * nHeight0, the *0 centres and angle), and SvgEnd then commits the current values as the new
 * snapshot and writes them back to the string attributes. FinishEleAttr does the reverse, parsing
 * the attributes into geometry, and SetModifiableAttributes and Replay both finish through it or
 * SvgEnd. Each geometry change also rebuilds the bounding, rotate-handle, corner-handle and link
 * rectangles in the same local frame.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace SVGLib
{
	///<summary>
	//	SvgTrapezia class.
	//	Represent a SvgTrapezia (梯形) element in a Svg document according to Svg specifications.
	//	A SvgTrapezia element references an Svg shape with its four endpoints.
	//</summary>
	public class SvgTrapezia: SvgBasicShape
	{
		/// <summary>
		/// xPos/yPos are the top-left corner in document units (centre minus half size).
		/// nWidth/nHeight are the live size, changed on every drag step. nWidth0/nHeight0 are the
		/// size at the last SvgEnd or FinishEleAttr, which every stretch method measures from.
		/// </summary>
		public float xPos, yPos, nWidth, nHeight, nWidth0, nHeight0;

		#region Properties Methods

		/// <summary>
		/// Retrieves or modifies the X value of a SvgTrapezia.
		/// </summary>
		[Browsable(false)]
		public string X
		{
			// Each position and size property stores its value as a string attribute; SvgEnd and
			// FinishEleAttr keep them in step with the float fields using "f2" formatting.
			get
			{
				return GetAttributeStringValue (SvgAttribute.SvgAttributeType.attrSpecific_X);
			}
			set
			{
				SetAttributeValue (SvgAttribute.SvgAttributeType.attrSpecific_X, value);
			}
		}
		
		/// <summary>
		/// The Y attribute holds the top edge, written by SvgEnd as the centre Y minus half the
		/// height.
		/// </summary>
		[Browsable(false)]
		public string Y
		{
			get
			{
				return GetAttributeStringValue (SvgAttribute.SvgAttributeType.attrSpecific_Y);
			}
			set
			{
				SetAttributeValue (SvgAttribute.SvgAttributeType.attrSpecific_Y, value);
			}
		}

		/// <summary>
		/// Width is read back into nWidth by FinishEleAttr only when the string is non-empty.
		/// </summary>
		[Browsable(false)]
		public string Width
		{
			get
			{
				return GetAttributeStringValue (SvgAttribute.SvgAttributeType.attrSpecific_Width);
			}
			set
			{
				SetAttributeValue (SvgAttribute.SvgAttributeType.attrSpecific_Width, value);
			}
		}

		/// <summary>
		/// Height is read back into nHeight by FinishEleAttr only when the string is non-empty.
		/// </summary>
		[Browsable(false)]
		public string Height
		{
			get
			{
				return GetAttributeStringValue (SvgAttribute.SvgAttributeType.attrSpecific_Height);
			}
			set
			{
				SetAttributeValue (SvgAttribute.SvgAttributeType.attrSpecific_Height, value);
			}
		}

		/// <summary>
		/// RX holds the X of the rotation centre (m_nXRotateCenter), not a corner radius; SvgEnd
		/// writes it from that field.
		/// </summary>
		[Browsable(false)]
		public string RX
		{
			get
			{
				return GetAttributeStringValue (SvgAttribute.SvgAttributeType.attrSpecific_RX);
			}
			set
			{
				SetAttributeValue (SvgAttribute.SvgAttributeType.attrSpecific_RX, value);
			}
		}

		/// <summary>
		/// RY holds the Y of the rotation centre, mirrored from m_nYRotateCenter the same way as
		/// RX.
		/// </summary>
		[Browsable(false)]
		public string RY
		{
			get
			{
				return GetAttributeStringValue (SvgAttribute.SvgAttributeType.attrSpecific_RY);
			}
			set
			{
				SetAttributeValue (SvgAttribute.SvgAttributeType.attrSpecific_RY, value);
			}
		}

		/// <summary>
		/// Type picks which outline DrawShape builds and which edge tests SearchPoint runs;
		/// SvgStretchInit may swap it between mirrored variants depending on drag direction.
		/// </summary>
		[Browsable(false)]
		public SvgAttribute.SvgTrapeziaType Type
		{
			get
			{
				return (SvgAttribute.SvgTrapeziaType)GetAttributeValue (SvgAttribute.SvgAttributeType.attrTrapeziaType);
			}
			set
			{
				SetAttributeValue (SvgAttribute.SvgAttributeType.attrTrapeziaType, value);
			}
		}
		#endregion

		/// <summary>
		/// Init must run first so the attributes exist before anything reads Transform or the
		/// geometry properties.
		/// </summary>
		public SvgTrapezia(SvgDoc doc): base(doc)
		{
			Init();

			// The initial drag anchor starts at the origin; SvgStretchInit measures spans and the
			// centre against it.
			m_nInitXPos = 0;
			m_nInitYPos = 0;

			// An empty Transform string skips parsing, leaving the rotation and flip state at its
			// defaults.
			if (Transform.Length > 0)
			{
				ParseTransformData (Transform);
			}
		}

		private void Init()
		{
			//SvgElement
			this.m_strElementName = "trapezia";
			// The same "trapezia" name is used both as the element name and as the display name.
			this.m_strElementFriendName = "trapezia";
			// Registering the element type and the link handling here lets the base class treat
			// this shape like the other typed elements.
			this.m_ElementType = SvgElement.SvgElementType.typeTrapezia;
			this.initLink();

			//SvgTrapezia attributes handling
			AddAttr (SvgAttribute.SvgAttributeType.attrSpecific_X, null);
			// The position and size attributes start as null, while RX and RY start empty;
			// FinishEleAttr uses an empty RX and RY to default the rotation centre to the shape's
			// centre.
			AddAttr (SvgAttribute.SvgAttributeType.attrSpecific_Y, null);
			AddAttr (SvgAttribute.SvgAttributeType.attrSpecific_Width, null);
			AddAttr (SvgAttribute.SvgAttributeType.attrSpecific_Height, null);
			AddAttr (SvgAttribute.SvgAttributeType.attrSpecific_RX, "");
			AddAttr (SvgAttribute.SvgAttributeType.attrSpecific_RY, "");
            // Type starts as attribute_not_set, which DrawShape and SearchPoint treat as the
            // right-side-slanted trapezium.
            AddAttr(SvgAttribute.SvgAttributeType.attrTrapeziaType, SvgAttribute.SvgTrapeziaType.attribute_not_set);	
		}

		//Provide the patch for .NET's angle computing.
		private float Angle(PointF ptAngle, PointF pt1, PointF pt2)
		{
			// b is the distance from ptAngle to pt1, c from ptAngle to pt2, and d from pt1 to pt2;
			// the law of cosines with c and d as adjacent sides gives the angle at pt2, in
			// degrees. Example: ptAngle (0,0), pt1 (1,0), pt2 (0,1) gives b=1, c=1, d=√2,
			// cos=(1+2−1)/(2·√2)≈0.707, so 45.
			double dtmp, b, c, d;
			dtmp = (pt1.X-ptAngle.X)*(pt1.X-ptAngle.X)+(pt1.Y-ptAngle.Y)*(pt1.Y-ptAngle.Y);
			b = Math.Sqrt(dtmp);
			dtmp = (pt2.X-ptAngle.X)*(pt2.X-ptAngle.X)+(pt2.Y-ptAngle.Y)*(pt2.Y-ptAngle.Y);
			c = Math.Sqrt(dtmp);
			dtmp = (pt2.X-pt1.X)*(pt2.X-pt1.X)+(pt2.Y-pt1.Y)*(pt2.Y-pt1.Y);
			d = Math.Sqrt(dtmp);
			return (float)(180*Math.Acos((c*c+d*d-b*b)/(2*c*d))/Math.PI);
		}


		/// <summary>
		/// Draw the SvgTrapezia rectangle with its new position, size and rotation angle.
		/// </summary>
		/// <param name="g">
		/// The GDI+ Graph object on which the transformations are performed.
		/// </param>
		public override void DrawShape(Graphics g)
		{
			// With rotation, the shape centre is first placed relative to the rotation centre,
			// rotated, and then moved out to the rotation centre, so the shape turns about
			// (m_nXRotateCenter, m_nYRotateCenter) rather than about its own centre.
			if (m_bRotated)
			{
                g.TranslateTransform(m_nXCenter - m_nXRotateCenter, m_nYCenter - m_nYRotateCenter);
				g.RotateTransform(m_nRotateAngle, System.Drawing.Drawing2D.MatrixOrder.Append);
				g.TranslateTransform(m_nXRotateCenter, m_nYRotateCenter, System.Drawing.Drawing2D.MatrixOrder.Append);
			}
			else
			{
				g.TranslateTransform(m_nXCenter, m_nYCenter);
			}

			// Passing the local origin through the final matrix gives the on-screen position of
			// the shape centre after rotation, which is stored as the real centre.
			PointF[] pts = new PointF[4];
			pts[0].X = pts[0].Y = 0;
			using (System.Drawing.Drawing2D.Matrix mtx = g.Transform)
				mtx.TransformPoints(pts);
			m_nXRealCenter = pts[0].X;
			m_nYRealCenter = pts[0].Y;
			
			// Flips are prepended so they act in the shape's own frame before the translation and
			// rotation, mirroring the outline about its centre.
			if (m_bHorizFlipped)
				g.ScaleTransform(-1, 1, System.Drawing.Drawing2D.MatrixOrder.Prepend);
			if (m_bVertFlipped)
				g.ScaleTransform(1, -1, System.Drawing.Drawing2D.MatrixOrder.Prepend);

			// Every outline is built around the origin from ±nWidth/2 and ±nHeight/2. This one has
			// a vertical left side, a full-width bottom, and a top running from the left corner to
			// x=0, so the slanted side joins (0,−h/2) to (w/2,h/2).
			if (Type == SvgAttribute.SvgTrapeziaType.attribute_not_set){ // 图形 Shape 1：任意梯形
				pts[0].X = -nWidth/2; pts[0].Y = -nHeight/2;
				pts[1].X = -nWidth/2; pts[1].Y = nHeight/2;
				pts[2].X = nWidth/2; pts[2].Y = nHeight/2;
				pts[3].X = 0; pts[3].Y = -nHeight/2;
			}
			else if(Type == SvgAttribute.SvgTrapeziaType.left){ // 图形 Shape 2：向左梯形
				// The mirror of the default outline: vertical right side, full bottom, and the
				// slant running from (0,−h/2) down to the bottom-left corner.
				pts[0].X = nWidth/2; pts[0].Y = -nHeight/2;
				pts[1].X = nWidth/2; pts[1].Y = nHeight/2;
				pts[2].X = -nWidth/2; pts[2].Y = nHeight/2;
				pts[3].X = 0; pts[3].Y = -nHeight/2;
			}
			else if (Type == SvgAttribute.SvgTrapeziaType.equilateral){ // 图形 Shape 3：等腰梯形
				// Full-width bottom with a top half as wide, centred, from −w/4 to w/4. Example:
				// w=80 gives bottom x from −40 to 40 and top from −20 to 20.
				pts[0].X = -nWidth/2; pts[0].Y = nHeight/2;
				pts[1].X = nWidth/2; pts[1].Y = nHeight/2;
				pts[2].X = nWidth/4; pts[2].Y = -nHeight/2;
				pts[3].X = -nWidth/4; pts[3].Y = -nHeight/2;
			}
			else if (Type == SvgAttribute.SvgTrapeziaType.parallelogram){ // 图形 Shape 4：平行四边形
				// Top and bottom are each shortened by w/8 on opposite ends, giving a
				// parallelogram. Example: w=80 gives bottom from −40 to 30 and top from −30 to 40.
				pts[0].X = -nWidth/2; pts[0].Y = nHeight/2;
				pts[1].X = nWidth/2-nWidth/8; pts[1].Y = nHeight/2;
				pts[2].X = nWidth/2; pts[2].Y = -nHeight/2;
				pts[3].X = -nWidth/2+nWidth/8; pts[3].Y = -nHeight/2;
			}	
			else if (Type == SvgAttribute.SvgTrapeziaType.right_angled_triangle_left){
				// Repeating the first point as the fourth makes the polygon a triangle with the
				// right angle at the bottom-right.
				pts[0].X = nWidth/2; pts[0].Y = -nHeight/2;
				pts[1].X = nWidth/2; pts[1].Y = nHeight/2;
				pts[2].X = -nWidth/2; pts[2].Y = nHeight/2;
				pts[3] = pts[0];
			} //　图形 Shape 5：左直角三角形
			else if (Type == SvgAttribute.SvgTrapeziaType.right_angled_triangle_right){
				pts[0].X = -nWidth/2; pts[0].Y = -nHeight/2;
				pts[1].X = -nWidth/2; pts[1].Y = nHeight/2;
				pts[2].X = nWidth/2; pts[2].Y = nHeight/2;
				pts[3] = pts[0];
			} //　图形 Shape 6：右直角三角形
			else {
				// Any other Type value falls back to the same triangle as
				// right_angled_triangle_right.
				pts[0].X = -nWidth/2; pts[0].Y = -nHeight/2;
				pts[1].X = -nWidth/2; pts[1].Y = nHeight/2;
				pts[2].X = nWidth/2; pts[2].Y = nHeight/2;
				pts[3] = pts[0];
			}

			Pen pen;
			Brush brush;
			// A transparent fill is drawn as an outline only; otherwise the polygon is filled
			// first and then outlined, so the stroke stays visible on top.
			if (Fill == Color.Transparent)
			{
				// The stored opacity is folded into the colour's alpha, and the result is written
				// back into Stroke or Fill.
				Stroke = Color.FromArgb(m_nStrokeOpacity, Stroke);
				pen = new Pen(Stroke, m_nStrokeWidth);
				g.DrawPolygon(pen, pts);
				pen.Dispose();
			}
			else
			{
				Fill = Color.FromArgb (m_nFillOpacity, Fill);
				brush = new SolidBrush(Fill);
				g.FillPolygon(brush, pts);
				brush.Dispose();
				Stroke = Color.FromArgb(m_nStrokeOpacity, Stroke);
				pen = new Pen(Stroke, m_nStrokeWidth);
				g.DrawPolygon(pen, pts);
				pen.Dispose();
			}

			// The transform is reset here only for an unselected shape; a selected one hands the
			// still-transformed Graphics to DrawSelectedMark.
			if (m_bSelected)
			{
				DrawSelectedMark(g, false);
			}
			else
			{
				g.ResetTransform();
			}
		}

		/// <summary>
		/// Init the stretch of SvgTrapezia rectangle.
		/// </summary>
		/// <param name="point">
		/// The mouse's point calculated for each update. 
		/// </param>
		/// <returns>
		/// True of false.
		/// </returns>
		public override bool SvgStretchInit(PointF point)
		{
			// The raw point is kept so GetOperation can record it for undo of a create.
			m_ptInitStretchCurrent = point;

			PointF pos = point;
			// Width and height are absolute spans from the anchor, so dragging in any direction
			// gives a positive size.
			float xSpan = Math.Abs(pos.X - m_nInitXPos);
			float ySpan = Math.Abs(pos.Y - m_nInitYPos);
			// A span under one unit on either axis is rejected, so a click without a drag creates
			// no shape.
			if (Math.Abs(xSpan) < 1 || Math.Abs(ySpan) < 1)
			{
				return false;
			}

			// The centre is the midpoint of anchor and pointer. Example: anchor (10,20) and
			// pointer (110,70) give centre (60,45), width 100 and height 50.
			m_nXCenter = (pos.X+m_nInitXPos)/2;
			m_nYCenter = (pos.Y+m_nInitYPos)/2;

			//Set the rotate center to the right values                  *******
			m_nXRotateCenter = m_nXCenter;
			m_nYRotateCenter = m_nYCenter;

			nWidth = xSpan;
			nHeight = ySpan;
			
			// The bounding box is centred on the origin and grown by half the stroke on each side,
			// so it covers the painted line.
			m_rectBounding = new RectangleF(-nWidth/2, -nHeight/2, nWidth, nHeight);
			m_rectBounding.Inflate(m_nStrokeWidth/2, m_nStrokeWidth/2);
			
			float xTemp1, yTemp1;
			// The rotate handle sits centred above the top edge, raised by the handle stem height,
			// its own diameter, and half of the stroke and selection pen widths.
			xTemp1 = -m_nRotateCircleRadius;
			yTemp1 = -m_nRotateCircleHeight-2*m_nRotateCircleRadius
				-(nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectMidtop = new RectangleF(xTemp1, yTemp1, 
				2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);

			// The resize handle sits just outside the bottom-right corner, offset by half of the
			// stroke and selection pen widths.
			xTemp1 = (nWidth+m_nStrokeWidth+m_nSelPenWidth)/2;
			yTemp1 = (nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectRightbottom = new RectangleF(xTemp1, yTemp1,
				2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);

			// The link box is a square of m_nLinkRectangleLen whose lower-left corner is the
			// shape's bottom-left corner.
			xTemp1 = -nWidth/2;
			yTemp1 = nHeight/2;
			m_rectLink = new RectangleF(xTemp1, yTemp1-m_nLinkRectangleLen, 
				m_nLinkRectangleLen, m_nLinkRectangleLen);

			// A leftward drag turns the default and right-triangle types into their left-facing
			// forms, and a rightward drag turns them back; isosceles and parallelogram shapes keep
			// their type. The return to attribute_not_set needs a strictly rightward move.
			if (point.X < m_nInitXPos)
			{
				if (Type == SvgAttribute.SvgTrapeziaType.attribute_not_set )
				    Type = SvgAttribute.SvgTrapeziaType.left;
				else if (Type == SvgAttribute.SvgTrapeziaType.right_angled_triangle_right)
					Type = SvgAttribute.SvgTrapeziaType.right_angled_triangle_left;
			}else{
				if (Type == SvgAttribute.SvgTrapeziaType.left && point.X > m_nInitXPos)
					Type = SvgAttribute.SvgTrapeziaType.attribute_not_set;
				else if (Type == SvgAttribute.SvgTrapeziaType.right_angled_triangle_left)
					Type = SvgAttribute.SvgTrapeziaType.right_angled_triangle_right;
			}
			return true;

		}

		/// <summary>
		/// Stretch the North or South side of the SvgTrapezia.
		/// </summary>
		/// <param name="point">
		/// The mouse's point calculated for each update.
		/// </param>
		/// <returns>
		/// True of false.
		/// </returns>
		public override bool SvgNSStretch(PointF point)
		{
			//Set the rotate center to the right values                  *******
			if (m_nXCenter != m_nXRotateCenter || m_nYCenter != m_nYRotateCenter)
				ResetRotateCenter();

			// pos is the pointer in the shape's own centred frame. dy is how far it lies past the
			// bottom edge of the snapshot height, so the new height is nHeight0+dy.
			PointF pos = TranslatePointToCenter(point);

			float dy = pos.Y-nHeight0/2;
			float newHeight = nHeight0+dy;
			
			// A pointer above the top edge would give a negative height, so the step is refused.
			// Example: nHeight0=40 refuses any pos.Y below −20.
			if (pos.Y < -nHeight0/2)
			{
				return false;
			}
			
			float tx=0, ty=0;
			double x, y;
			// The height change is a move along the shape's own vertical axis, turned into screen
			// space as (−dy·sinθ, dy·cosθ) using the snapshot angle.
			if (m_bRotated)
			{
				x = -dy*Math.Sin(m_nRotateAngle0*Math.PI/180);
				y = dy*Math.Cos(m_nRotateAngle0*Math.PI/180);
				tx = (float)x;
				ty = (float)y;
			}
			else
			{
				ty = dy;
			}
			
			// The centre moves by half the growth, so the top edge stays fixed. Example:
			// nHeight0=40, pos.Y=30, unrotated gives dy=10, height 50, and the centre moves down
			// 5.
			m_nXCenter = m_nXCenter0 + tx/2;
			m_nYCenter = m_nYCenter0 + ty/2;
			//Set the rotate center to the right values                  *******
			m_nXRotateCenter = m_nXRotateCenter0 + tx/2;
			m_nYRotateCenter = m_nYRotateCenter0 + ty/2;

			nHeight = newHeight;

			// The handle rectangles are rebuilt exactly as in SvgStretchInit, now using the new
			// height.
			m_rectBounding = new RectangleF(-nWidth/2, -nHeight/2, nWidth, nHeight);
			m_rectBounding.Inflate(m_nStrokeWidth/2, m_nStrokeWidth/2);
			
			float xTemp1, yTemp1;
			xTemp1 = -m_nRotateCircleRadius;
			yTemp1 = -m_nRotateCircleHeight-2*m_nRotateCircleRadius
				-(nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectMidtop = new RectangleF(xTemp1, yTemp1, 
				2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);

			xTemp1 = (nWidth+m_nStrokeWidth+m_nSelPenWidth)/2;
			yTemp1 = (nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectRightbottom = new RectangleF(xTemp1, yTemp1,
				2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);

			xTemp1 = -nWidth/2;
			yTemp1 = nHeight/2;
			m_rectLink = new RectangleF(xTemp1, yTemp1-m_nLinkRectangleLen, 
				m_nLinkRectangleLen, m_nLinkRectangleLen);
			
			return true;
		}

		/// <summary>
		/// Stretch the West or East side of the SvgTrapezia.
		/// </summary>
		/// <param name="point">
		/// The mouse's point calculated for each update.
		/// </param>
		/// <returns>
		/// True of false.
		/// </returns>
		public override bool SvgWEStretch(PointF point)
		{
			//Set the rotate center to the right values                  *******
			if (m_nXCenter != m_nXRotateCenter || m_nYCenter != m_nYRotateCenter)
				ResetRotateCenter();

			// dx is how far the pointer lies past the right edge of the snapshot width, in the
			// shape's frame, so the new width is nWidth0+dx.
			PointF pos = TranslatePointToCenter(point);

			float dx = pos.X-nWidth0/2;
			float newWidth = nWidth0+dx;
			
			// A pointer left of the left edge would give a negative width, so the step is refused.
			if (pos.X < -nWidth0/2)
			{
				return false;
			}

			double x, y;
			float tx=0, ty=0;
			// With rotation, the width change along the shape's own x axis becomes (dx·cosθ,
			// dx·sinθ) on screen.
			if (m_bRotated)
			{
				x = dx*Math.Cos(m_nRotateAngle0*Math.PI/180);
				y = dx*Math.Sin(m_nRotateAngle0*Math.PI/180);
				tx = (float)x;
				ty = (float)y;
			}
			else
			{
				tx = dx;
			}
			
			// Shifting the centre by half the growth keeps the left edge anchored. All values come
			// from the snapshots, so repeated calls during one drag do not add up.
			m_nXCenter = m_nXCenter0 + tx/2;
			m_nYCenter = m_nYCenter0 + ty/2;
			//Set the rotate center to the right values                  *******
			m_nXRotateCenter = m_nXRotateCenter0 + tx/2;
			m_nYRotateCenter = m_nYRotateCenter0 + ty/2;

			nWidth = newWidth;

			m_rectBounding = new RectangleF(-nWidth/2, -nHeight/2, nWidth, nHeight);
			m_rectBounding.Inflate(m_nStrokeWidth/2, m_nStrokeWidth/2);
			
			float xTemp1, yTemp1;
			xTemp1 = -m_nRotateCircleRadius;
			yTemp1 = -m_nRotateCircleHeight-2*m_nRotateCircleRadius
				-(nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectMidtop = new RectangleF(xTemp1, yTemp1, 
				2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);

			xTemp1 = (nWidth+m_nStrokeWidth+m_nSelPenWidth)/2;
			yTemp1 = (nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectRightbottom = new RectangleF(xTemp1, yTemp1,
				2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);

			xTemp1 = -nWidth/2;
			yTemp1 = nHeight/2;
			m_rectLink = new RectangleF(xTemp1, yTemp1-m_nLinkRectangleLen, 
				m_nLinkRectangleLen, m_nLinkRectangleLen);
			
			return true;
		}

		/// <summary>
		/// Stretch the first point.
		/// </summary>
		/// <param name="point">
		/// The mouse's point calculated for each update. 
		/// </param>
		/// <returns></returns>
		public override bool SvgStretch(PointF point)
		{
			// The point is stored before any check so GetOperation can record the latest stretch
			// target even if this step is refused.
			m_ptStretchCurrent = point;
			if (!base.SvgStretch(point))
			{
				return false;
			}

			//Set the rotate center to the right values                  *******
			if (m_nXCenter != m_nXRotateCenter || m_nYCenter != m_nYRotateCenter)
				ResetRotateCenter();

			PointF pos = TranslatePointToCenter(point);

			// Both edges grow at once from the bottom-right corner: dx and dy are the pointer's
			// distance past the snapshot right and bottom edges.
			float dx = pos.X-nWidth0/2;
			float dy = pos.Y-nHeight0/2;
			float newWidth = nWidth0+dx;
			float newHeight = nHeight0+dy;
			
			// The pointer must stay at least one unit beyond the opposite edges, keeping both
			// sizes above one unit.
			if (pos.X < -nWidth0/2+1 || pos.Y < -nHeight0/2+1)
			{
				return false;
			}
			
			float tx=0, ty=0;
            double x, y;
			if (m_bRotated)
			{
				// The (dx,dy) growth is rotated by the snapshot angle with the standard rotation
				// matrix, so the top-left corner stays fixed on screen.
				x = dx*Math.Cos(m_nRotateAngle0*Math.PI/180)
					-dy*Math.Sin(m_nRotateAngle0*Math.PI/180);
				y = dy*Math.Cos(m_nRotateAngle0*Math.PI/180)
					+dx*Math.Sin(m_nRotateAngle0*Math.PI/180);
				tx = (float)x;
				ty = (float)y;
			}
			else
			{
				tx = dx;
				ty = dy;
			}
			
			float xcenterNew = m_nXCenter0 + tx/2;
			float ycenterNew = m_nYCenter0 + ty/2;
			//Set the rotate center to the right values                  *******
			float xRotateCenterNew, yRotateCenterNew;
			// A rotated shape moves its rotation centre by the same half offset as the centre. An
			// unrotated shape pins the rotation centre to the new centre.
			if (m_bRotated)
			{
				xRotateCenterNew = m_nXRotateCenter0 + tx/2;
				yRotateCenterNew = m_nYRotateCenter0 + ty/2;
			}
			else
			{
				xRotateCenterNew = xcenterNew;
				yRotateCenterNew = ycenterNew;
			}

			m_nXCenter = xcenterNew;
			m_nYCenter = ycenterNew;
			//Set the rotate center to the right values                  *******
			m_nXRotateCenter = xRotateCenterNew;
			m_nYRotateCenter = yRotateCenterNew;

			nWidth = newWidth;
			nHeight = newHeight;

			m_rectBounding = new RectangleF(-nWidth/2, -nHeight/2, nWidth, nHeight);
			m_rectBounding.Inflate(m_nStrokeWidth/2, m_nStrokeWidth/2);
			
			float xTemp1, yTemp1;
		    xTemp1 = -m_nRotateCircleRadius;
			yTemp1 = -m_nRotateCircleHeight-2*m_nRotateCircleRadius
				-(nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectMidtop = new RectangleF(xTemp1, yTemp1, 
				2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);

			xTemp1 = (nWidth+m_nStrokeWidth+m_nSelPenWidth)/2;
			yTemp1 = (nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectRightbottom = new RectangleF(xTemp1, yTemp1,
				2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);

			xTemp1 = -nWidth/2;
			yTemp1 = nHeight/2;
			m_rectLink = new RectangleF(xTemp1, yTemp1-m_nLinkRectangleLen, 
				m_nLinkRectangleLen, m_nLinkRectangleLen);

			return true;
		}

		/// <summary>
		/// Stretch the second point.
		/// </summary>
		/// <param name="dXref">
		/// The X-axle ratio.
		/// </param>
		/// <param name="dYref">
		/// The Y-axle ratio.
		/// </param>
		/// <returns></returns>
		public override bool SvgStretch0(double dXref, double dYref)
		{
			// Size becomes the snapshot size times the given ratios, leaving the centre untouched.
			// Example: nWidth0=80 with dXref=1.5 gives 120.
			nWidth = (float)(nWidth0*dXref);
			nHeight = (float)(nHeight0*dYref);

			m_rectBounding = new RectangleF(-nWidth/2, -nHeight/2, nWidth, nHeight);
			m_rectBounding.Inflate(m_nStrokeWidth/2, m_nStrokeWidth/2);
			
			float xTemp1, yTemp1;
			xTemp1 = -m_nRotateCircleRadius;
			yTemp1 = -m_nRotateCircleHeight-2*m_nRotateCircleRadius
				-(nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectMidtop = new RectangleF(xTemp1, yTemp1, 
				2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);

			xTemp1 = (nWidth+m_nStrokeWidth+m_nSelPenWidth)/2;
			yTemp1 = (nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectRightbottom = new RectangleF(xTemp1, yTemp1,
				2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);

			xTemp1 = -nWidth/2;
			yTemp1 = nHeight/2;
			m_rectLink = new RectangleF(xTemp1, yTemp1-m_nLinkRectangleLen, 
				m_nLinkRectangleLen, m_nLinkRectangleLen);
			
			return true;
		}

		/// <summary>
		/// Scale the SvgTrapezia rectangle according to the XML file drawn 
        /// in an other coordination system. 
		/// </summary>
		/// <param name="scaleX">
		/// The X-axle ratio.
		/// </param>
		/// <param name="scaleY">
		/// The Y-axle ratio.
		/// </param>
		/// <returns>
		/// True or false.
		/// </returns>
		public override bool SvgScale(float scaleX, float scaleY)
		{
			//Set X,Y directions scale.
			m_nXCenter *= scaleX;
			m_nYCenter *= scaleY;

			//Set shape scales values.
			nWidth *= scaleX;
			nHeight *= scaleY;

			//Set new initial scales.
			SvgEnd();

			return true;
		}

	
		/// <summary>
		/// Finish the action operation.
		/// </summary>
		/// <returns>
		/// True or false.
		/// </returns>
		public override bool SvgEnd()
		{
			// Committing the live values as the *0 snapshot marks the start point for the next
			// drag step.
			m_nXCenter0 = m_nXCenter;
			m_nYCenter0 = m_nYCenter;

			//Set the rotate center to the right values                  *******
			m_nXRotateCenter0 = m_nXRotateCenter;
			m_nYRotateCenter0 = m_nYRotateCenter;
			m_nRotateAngle0 = m_nRotateAngle;

			nWidth0 = nWidth;
			nHeight0 = nHeight;

			// The top-left corner is the centre minus half the size. Example: centre (60,45),
			// width 100, height 50 gives X "10.00" and Y "20.00".
			xPos = m_nXCenter-nWidth/2;
			yPos = m_nYCenter-nHeight/2;
			X = xPos.ToString("f2", localFormatProvider);
			Y = yPos.ToString("f2", localFormatProvider);
			Width = nWidth.ToString("f2", localFormatProvider);
			Height = nHeight.ToString("f2", localFormatProvider);
			RX = m_nXRotateCenter.ToString("f2", localFormatProvider);
			RY = m_nYRotateCenter.ToString("f2", localFormatProvider);
			// The transform string is rebuilt from the current rotation and flip state before the
			// base class finishes the element.
			SetTransformData();
			
			//Finish elements
			base.SvgEnd();

			return true;
		}


		/// <summary>
		/// Finish Xml or SvgTrapezia attributes handling.
		/// </summary>
		public override void FinishEleAttr()
		{
			//Treat Transform attribute. 
			base.FinishEleAttr();
			// The base handles the generic attributes first; the Transform is then parsed to load
			// the rotation and flip state.
			ParseTransformData (Transform);

			//Treat X attribute. 
			if (X.Length > 0) 
			{
				// Each attribute is parsed only when non-empty, so a missing one keeps the field's
				// current value.
				xPos = SvgDoc.ParseFloat (X, SvgElement.localFormatProvider);
			}
			//Treat Y attribute. 
			if (Y.Length > 0) 
			{
				yPos = SvgDoc.ParseFloat(Y, SvgElement.localFormatProvider);
			}
			//Treat Width attribute. 
			if (Width.Length > 0) 
			{
				nWidth = SvgDoc.ParseFloat(Width, SvgElement.localFormatProvider);
			}
			//Treat Height attribute. 
			if (Height.Length > 0) 
			{
				nHeight = SvgDoc.ParseFloat(Height, SvgElement.localFormatProvider);
			}
			//Treat RX attribute. 
			if (RX.Length > 0) 
			{
				m_nXRotateCenter = SvgDoc.ParseFloat(RX, SvgElement.localFormatProvider);
			}
			//Treat RY attribute. 
			if (RY.Length > 0) 
			{
				m_nYRotateCenter = SvgDoc.ParseFloat(RY, SvgElement.localFormatProvider);
			}

			//Change the SvgTrapezia rectangle according to the height and width of its owner canvas.
            if (m_doc.GetSvgRoot().m_bConvert)
			{
				// When the root asks for conversion, x values become x·r + (diff·r − diff), which
				// is (x+diff)·r − diff, while y values are only scaled. Example: x=10, diff=5, r=2
				// gives 25.
				float xRatio = m_doc.GetSvgRoot().m_nXRatio;
				float yRatio = m_doc.GetSvgRoot().m_nYRatio;

				//Set the center and size of the rectangle according to the initial values.
				m_nXCenter = m_nXCenter*xRatio + (SvgElement.m_nXDiff*xRatio - SvgElement.m_nXDiff);
				m_nYCenter = m_nYCenter*yRatio;
				m_nXRotateCenter = m_nXRotateCenter*xRatio + (SvgElement.m_nXDiff*xRatio - SvgElement.m_nXDiff);
				m_nYRotateCenter = m_nYRotateCenter*yRatio;
				nWidth = nWidth*xRatio;
				nHeight = nHeight*yRatio;
				xPos = xPos*xRatio + (SvgElement.m_nXDiff*xRatio - SvgElement.m_nXDiff);
				yPos = yPos*yRatio;

				nWidth0 = nWidth;
				nHeight0 = nHeight;
				
				// The converted values are written back to the attributes so the document reflects
				// the new coordinate system.
				X = xPos.ToString("f2", localFormatProvider);
				Y = yPos.ToString("f2", localFormatProvider);
				Width = nWidth.ToString("f2", localFormatProvider);
				Height = nHeight.ToString("f2", localFormatProvider);
				RX = m_nXRotateCenter.ToString("f2", localFormatProvider);
				RY = m_nYRotateCenter.ToString("f2", localFormatProvider);

				m_nXRotateCenter0 = m_nXRotateCenter;
				m_nYRotateCenter0 = m_nYRotateCenter;
				m_nRotateAngle0 = m_nRotateAngle;
				SetTransformData();
			}

			nWidth0 = nWidth;
			nHeight0 = nHeight;
			
			// The centre is always rederived here from the top-left corner and size, whichever
			// branch ran above, and it also becomes the centre snapshot.
			m_nXCenter = xPos + nWidth/2;
			m_nYCenter = yPos + nHeight/2;
			m_nXCenter0 = m_nXCenter;
			m_nYCenter0 = m_nYCenter;
			// Only when both RX and RY are empty does the rotation centre default to the shape
			// centre, and that default is written back to the attributes.
			if (RX.Length == 0 && RY.Length == 0)
			{
				//Set the rotate center to the right values                  *******
				m_nXRotateCenter = m_nXCenter;
				m_nYRotateCenter = m_nYCenter;
				RX = m_nXRotateCenter.ToString("f2", localFormatProvider);
				RY = m_nYRotateCenter.ToString("f2", localFormatProvider);
			}
			
			m_rectBounding = new RectangleF(-nWidth/2, -nHeight/2, nWidth, nHeight);
			m_rectBounding.Inflate(m_nStrokeWidth/2, m_nStrokeWidth/2);
			
			float xTemp1, yTemp1;
			xTemp1 = -m_nRotateCircleRadius;
			yTemp1 = -m_nRotateCircleHeight-2*m_nRotateCircleRadius
				-(nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectMidtop = new RectangleF(xTemp1, yTemp1, 
				2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);

			xTemp1 = (nWidth+m_nStrokeWidth+m_nSelPenWidth)/2;
			yTemp1 = (nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectRightbottom = new RectangleF(xTemp1, yTemp1,
				2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);

			// Unlike the drag methods, the link box is placed inset by half the stroke from the
			// bottom-left corner.
			xTemp1 = -(nWidth-m_nStrokeWidth)/2;
			yTemp1 = (nHeight-m_nStrokeWidth)/2;
			m_rectLink = new RectangleF(xTemp1, yTemp1-m_nLinkRectangleLen, 
				m_nLinkRectangleLen, m_nLinkRectangleLen);

		}
		
		public override SvgElement.PointPosition SearchPoint(PointF point)
		{
			// A selected shape is hit-tested only by the base, which covers its handles.
			if (m_bSelected) 
				return base.SearchPoint(point);

			SvgElement.PointPosition pointPos = base.SearchPoint(point);

            // A filled shape uses the base result as-is; the edge tests below only apply to an
            // outline-only shape that the base missed.
            if (pointPos != SvgElement.PointPosition.ppUndefined 
				|| Fill != System.Drawing.Color.Transparent)
			{
				return pointPos;
			}

			PointF pos = TranslatePointToCenter(point);

			// All edge tests work in the centred local frame with a few units of tolerance. This
			// one picks the bottom edge across the full width, within 4 units.
			if (Math.Abs(pos.X) < nWidth/2 && Math.Abs(pos.Y-nHeight/2) < 4)
				return SvgElement.PointPosition.ppSelect;

			float cx, cy;
			
			if (Type == SvgAttribute.SvgTrapeziaType.attribute_not_set){ // 图形 Shape 1：任意梯形
				// For the default outline, the vertical left side counts as a hit within 4 units.
				if (Math.Abs(pos.Y) < nHeight/2 && Math.Abs(pos.X+nWidth/2) < 4)
					return SvgElement.PointPosition.ppSelect;

				// On a wide shape, the top edge is tested up to x = w/2 − h, and the slant is
				// tested as a 45° line starting there (cx ≈ cy within 6). A tall shape instead
				// tests the line from the top-left corner with slope w/h, allowing 0.01 on the
				// ratio.
				if (nWidth > nHeight){
					if (pos.X > -nWidth/2 && pos.X < nWidth/2-nHeight 
						&& Math.Abs(pos.Y+nHeight/2) < 4){
						return SvgElement.PointPosition.ppSelect;
					}
					cx = pos.X-nWidth/2+nHeight;
					cy = pos.Y+nHeight/2;
					if (cx > 0 && cy > 0 && Math.Abs(cx-cy) < 6)
						return SvgElement.PointPosition.ppSelect;						
				}else{
					cx = pos.X+nWidth/2;
					cy = pos.Y+nHeight/2;
					if (cx > 0 && cy > 0 && Math.Abs(cx/cy-nWidth/nHeight) < 0.01)
						return SvgElement.PointPosition.ppSelect;						
				}
			}
			else if(Type == SvgAttribute.SvgTrapeziaType.left){ // 图形 Shape 2：向左梯形	
				// The left-facing variant mirrors the tests: the right side, then either a 45°
				// line up from the bottom-left corner (cx ≈ −cy) or the ratio cx/cy ≈ −w/h.
				if (Math.Abs(pos.Y) < nHeight/2 && Math.Abs(pos.X-nWidth/2) < 4)
					return SvgElement.PointPosition.ppSelect;

				if (nWidth > nHeight){
					if (pos.X < nWidth/2 && pos.X > -nWidth/2+nHeight 
						&& Math.Abs(pos.Y+nHeight/2) < 4){
						return SvgElement.PointPosition.ppSelect;
					}
					cx = pos.X+nWidth/2;
					cy = pos.Y-nHeight/2;
					if (cx > 0 && cy < 0 && Math.Abs(cx+cy) < 8)
						return SvgElement.PointPosition.ppSelect;						
				}else{
					cx = pos.X+nWidth/2;
					cy = pos.Y-nHeight/2;
					if (cx > 0 && cy < 0 && Math.Abs(cx/cy+nWidth/nHeight) < 0.01)
						return SvgElement.PointPosition.ppSelect;						
				}
			}
			else if (Type == SvgAttribute.SvgTrapeziaType.equilateral){ // 图形 Shape 3：等腰梯形
				// A shape wider than twice its height tests the top edge between −w/2+h and w/2−h
				// and two 45° lines rising from the bottom corners. Narrower shapes use ratio
				// tests against w/(2h) with 0.03 tolerance.
				if (nWidth > nHeight*2){
					if (pos.X > -nWidth/2+nHeight && pos.X < nWidth/2-nHeight 
						&& Math.Abs(pos.Y+nHeight/2) < 6){
						return SvgElement.PointPosition.ppSelect;
					}
					cx = pos.X+nWidth/2;
					cy = pos.Y-nHeight/2;
					if (cx > 0 && cy < 0 && Math.Abs(cx+cy) < 8)
						return SvgElement.PointPosition.ppSelect;						
					cx = pos.X-nWidth/2;
					cy = pos.Y-nHeight/2;
					if (cx < 0 && cy < 0 && Math.Abs(cx-cy) < 8)
						return SvgElement.PointPosition.ppSelect;						
				}else{
					cx = pos.X+nWidth/2;
					cy = pos.Y-nHeight/2;
					if (cx > 0 && cy < 0 && Math.Abs(cx/cy+nWidth/nHeight/2) < 0.03)
						return SvgElement.PointPosition.ppSelect;						
					cx = pos.X-nWidth/2;
					cy = pos.Y-nHeight/2;
					if (cx < 0 && cy < 0 && Math.Abs(cx/cy-nWidth/nHeight/2) < 0.03)
						return SvgElement.PointPosition.ppSelect;						
				}
			}
			else if (Type == SvgAttribute.SvgTrapeziaType.parallelogram){ // 图形 Shape 4：平行四边形
				// Parallelogram hits are the top or bottom edge within 6 units across the full
				// width, or either slanted side by a ratio test against w/(8h) with 0.2 tolerance;
				// a miss returns undefined directly.
				if (pos.X > -nWidth/2 && pos.X < nWidth/2 
					&& (Math.Abs(pos.Y-nHeight/2) < 6
					 || Math.Abs(pos.Y+nHeight/2) < 6))
					return SvgElement.PointPosition.ppSelect;						

				cx = pos.X+nWidth/2;
				cy = pos.Y-nHeight/2;
				if (cx > 0 && cy < 0 && Math.Abs(cx/cy+nWidth/8/nHeight) < 0.2)
					return SvgElement.PointPosition.ppSelect;						
				cx = pos.X-nWidth/2;
				cy = pos.Y+nHeight/2;
				if (cx < 0 && cy > 0 && Math.Abs(cx/cy+nWidth/8/nHeight) < 0.2)
					return SvgElement.PointPosition.ppSelect;						
				return SvgElement.PointPosition.ppUndefined;
			}	
			else if (Type == SvgAttribute.SvgTrapeziaType.right_angled_triangle_left){

				// Left right-triangle hits are the bottom edge, the vertical right side, or the
				// slope from the bottom-left corner, where cx/cy must be within 0.5 of −w/h.
				if (pos.X > -nWidth/2 && pos.X < nWidth/2 
					&& Math.Abs(pos.Y-nHeight/2) < 6)
					return SvgElement.PointPosition.ppSelect;						
				if (pos.Y > -nHeight/2 && pos.Y < nHeight/2 
					&& Math.Abs(pos.X-nWidth/2) < 6)
					return SvgElement.PointPosition.ppSelect;						

				cx = pos.X+nWidth/2;
				cy = pos.Y-nHeight/2;
				if (cx > 0 && cy < 0 && Math.Abs(cx/cy+nWidth/nHeight) < 0.5)
					return SvgElement.PointPosition.ppSelect;						
				return SvgElement.PointPosition.ppUndefined;
			} //　图形 Shape 5：左直角三角形
			else if (Type == SvgAttribute.SvgTrapeziaType.right_angled_triangle_right){
				
				// Right right-triangle hits are the bottom edge, the vertical left side, or the
				// slope from the bottom-right corner, where cx/cy must be within 0.5 of w/h.
				if (pos.X > -nWidth/2 && pos.X < nWidth/2 
					&& Math.Abs(pos.Y-nHeight/2) < 6)
					return SvgElement.PointPosition.ppSelect;						
				if (pos.Y > -nHeight/2 && pos.Y < nHeight/2 
					&& Math.Abs(pos.X+nWidth/2) < 6)
					return SvgElement.PointPosition.ppSelect;						
				
				cx = pos.X-nWidth/2;
				cy = pos.Y-nHeight/2;
				if (cx < 0 && cy < 0 && Math.Abs(cx/cy-nWidth/nHeight) < 0.5)
					return SvgElement.PointPosition.ppSelect;						
				return SvgElement.PointPosition.ppUndefined;
			} //　图形 Shape 6：右直角三角形					
            
			// Types without their own tests, and any shape that passed none, count as a miss.
			return SvgElement.PointPosition.ppUndefined;
		}
		

		/// <summary>
		/// Returns a String contenting the modifiable attributes of a SvgTrapezia.
		/// </summary>
		public override string GetModifiableAttributes ()
		{
			// The result is the Transform, a colon, and then space-separated X, Y, Width, Height,
			// RX, RY, fill, stroke ARGB and stroke width, in the order SetModifiableAttributes
			// reads them back.
			string attr = Transform;
			attr += ":";
			attr += X + " ";
			attr += Y + " ";
			attr += Width + " ";
			attr += Height + " ";
			attr += RX + " ";
			attr += RY + " ";
			// A transparent fill is written by colour name, not as an ARGB integer, so the reader
			// can detect it by prefix.
			if (Fill == System.Drawing.Color.Transparent)
			{
                attr += System.Drawing.Color.Transparent.Name + " ";
			}
			else
			{
				attr += Fill.ToArgb().ToString() + " ";
			}
			attr += Stroke.ToArgb().ToString() + " " + StrokeWidth;
			return attr;
		}

		/// <summary>
		/// Treat the string containing the modifiable attributes of a SvgTrapezia.
		/// </summary>
		public override void SetModifiableAttributes ( string attr )
		{
			string[] values;
			// The string must split into exactly two parts on ':', so a Transform containing a
			// colon leaves the shape unchanged.
			values = attr.Split(':');
			if (values.Length != 2)
				return;
			//Set the Transform attribute
			ParseTransformData (values[0]);
			Transform = values[0];

			//Set the rest of the attributes
			values = values[1].Split(' ');
			if (values.Length < 8)
				return;
			X = values[0];
			Y = values[1];
			Width = values[2];
			Height = values[3];
			RX = values[4];
			RY = values[5];
			// A fill token starting with the transparent colour name restores Transparent;
			// anything else is parsed as an ARGB integer.
			if (values[6].StartsWith(System.Drawing.Color.Transparent.Name))
				Fill = System.Drawing.Color.Transparent;
			else
				Fill = System.Drawing.Color.FromArgb(int.Parse(values[6]));
			Stroke = System.Drawing.Color.FromArgb(int.Parse(values[7]));
			StrokeWidth = SvgDoc.ParseFloat(values[8], SvgElement.localFormatProvider);
			// FinishEleAttr turns the new strings back into centre, size, rotation centre and
			// handle rectangles.
			this.FinishEleAttr();
		}

		/// <summary>
		/// Returns the SvgOperation according to the action operation type.
		/// </summary>
		public override SvgOperation GetOperation(SvgOperation.OperationType type)
		{
			// The base operation is kept for snapshots and for any type not handled below.
			SvgOperation oper = base.GetOperation (type);
			if (type == SvgOperation.OperationType.OperationType_SnapShot)
				return oper;
			switch (type)
			{
				// Each case records just the state its replay needs: the create start point, the
				// centre after a move, the angle after a rotation, or the last stretch point.
				case SvgOperation.OperationType.OperationType_Create:
					SvgOperationCreate operation0 = new SvgOperationCreate(type, this);
					operation0.ptInitStretch = m_ptInitStretchCurrent;
					oper = operation0;
					break;
				case SvgOperation.OperationType.OperationType_Move:
                    SvgOperationMove operation1 = new SvgOperationMove(type, this);
					operation1.m_nXCenter = m_nXCenter;
					operation1.m_nYCenter = m_nYCenter;
					oper = operation1;
					break;
				case SvgOperation.OperationType.OperationType_Rotate:
					SvgOperationRotate operation2 = new SvgOperationRotate(type, this);
					operation2.m_nRotateAngle = m_nRotateAngle;
					oper = operation2;
					break;
				case SvgOperation.OperationType.OperationType_Stretch:
					SvgOperationStretch operation3 = new SvgOperationStretch(type, this, 0, 0);
					operation3.point = m_ptStretchCurrent;
					oper = operation3;
					break;
				default:
					break;
			}
			return oper;
		}


		/// <summary>
		/// Replay the last-done or undone operation for Undo and Redo operations.
		/// </summary>
		/// <param name="oper">
		/// The last-done or undone operation.
		/// </param>
		public override void Replay(Panel panel, SvgOperation oper)
		{
			// Every operation except a create is replayed entirely by the base.
			if (oper.operationtype != SvgOperation.OperationType.OperationType_Create)
			{
				base.Replay (panel, oper);
				return;
			}

			base.Replay (panel, oper);
			SvgOperationCreate svgOper = (SvgOperationCreate)oper;
			// Undoing or redoing a create rebuilds the geometry by running SvgStretchInit with the
			// recorded point against the current anchor, then SvgEnd to commit it as snapshot and
			// attributes.
			m_ptInitStretchCurrent = svgOper.ptInitStretch;
			this.SvgStretchInit(m_ptInitStretchCurrent);
			this.SvgEnd();
		}
	}
}
