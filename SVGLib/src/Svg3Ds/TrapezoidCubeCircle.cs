/*
 * Models a 3D box of eleven points, projects it through a camera and draws it as a circle, and
 * also lets the user create, stretch, rotate, serialize and replay it. The 3D points are kept as a
 * space-separated text attribute. FinishEleAttr parses that text and the X, Y, Width, Height, RX
 * and RY attributes into fields, and SvgEnd writes the fields back. Each drawing pass projects the
 * points into rectBounding, and UpdateBorder derives the centers and handle rectangles from it.
 * Stretch and rotate gestures work against the "0" baseline values, which SvgEnd and FinishEleAttr
 * commit.
 */
using System;
using System.Xml.XPath;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using SVGLib._3DBaseDate;
using SvgAttributeType = SVGLib.SvgAttribute.SvgAttributeType;

using SVGLib;

namespace SVGLib.Svg3Ds
{
	public class TrapezoidCubeCircle : Shape3d
	{
		/// <summary>
		/// Screen-space box around the first eight projected points, in coordinates local to
		/// ptOrigin. It is refreshed only by DrawShape and FinishEleAttr.
		/// </summary>
		private RectangleF rectBounding;
		/// <summary>
		/// Offset that DrawShape translates the graphics by before it draws the projected points.
		/// </summary>
		private PointF ptOrigin;

		private Camera m_Camera;

		/// <summary>
		/// Top-left corner of the shape; SvgEnd derives it from the committed center and size.
		/// </summary>
		public float xPos;
		public float yPos;
		public float nWidth;
		public float nHeight;
		/// <summary>
		/// Size committed at the last SvgEnd or FinishEleAttr; SvgStretch measures growth from it.
		/// </summary>
		public float nWidth0;
		public float nHeight0;

		/// <summary>
		/// Writes indices 0 through 10 of pts, so pts must have at least 11 slots. Points 0–7 are
		/// the corners of an a×b×c box with one corner at the origin. Points 8–10 lie at twice the
		/// box edge along each axis.
		/// </summary>
		private void InitPoints(float a,float b,float c)
		{
			center = new Point3d(a/2,b/2,c/2);
			pts[0] = new Point3d(0,0,0);
			pts[1] = new Point3d(a,0,0);
			pts[2] = new Point3d(a,b,0);
			pts[3] = new Point3d(0,b,0);
			pts[4] = new Point3d(0,0,c);
			pts[5] = new Point3d(a,0,c);
			pts[6] = new Point3d(a,b,c);
			pts[7] = new Point3d(0,b,c);		
			pts[8] = new Point3d(2*a,0,0);
			pts[9] = new Point3d(0,2*b,0);			
			pts[10] = new Point3d(0,0,2*c);
		}

		/// <summary>
		/// Builds the box and then stores every point as "x,y,z" with two decimals, separated by
		/// single spaces. ParsePoint3DsData reads this same format back.
		/// </summary>
		public TrapezoidCubeCircle(SvgDoc doc,double a,double b,double c) : base(doc)
		{        	
            
			Init();
            InitPoints((float)a, (float)b, (float)c);    
			double x=0,y=0,z=0;
			string str="";
			for(int i=0;i<pts.Length;i++)
			{
				x = pts[i].X;
				y = pts[i].Y;
				z = pts[i].Z;
				str +=x.ToString("f2",localFormatProvider)+","+y.ToString("f2",localFormatProvider)+","+z.ToString("f2",localFormatProvider)+" ";
			}
			// Removes the space left after the last point.
			str = str.Trim();
			Point3Ds = str;
                        
		}
		/// <summary>
		/// Default box is 100 by 100 by 30.
		/// </summary>
		public TrapezoidCubeCircle(SvgDoc doc) : this(doc,100,100,30)
		{
		}
		private void Init()
		{
			m_strElementName = "TrapezoidCubeCircle";
			m_strElementFriendName = "球体";
			m_ElementType = SvgElementType.typeTrapezoidCubeCircle;

			// Places the camera a million units back on the negative Z axis, looking at the box.
			m_Camera = new Camera();
			m_Camera.Location =  new Point3d(0,0,-1000000);
            			
			initLink();
			    
			AddAttr(SvgAttributeType.attrSpecific_3DPoints,null);
			AddAttr(SvgAttributeType.attrSpecific_X, null);
			AddAttr(SvgAttributeType.attrSpecific_Y, null);
			AddAttr(SvgAttributeType.attrSpecific_Width, null);
			AddAttr(SvgAttributeType.attrSpecific_Height, null);
			AddAttr(SvgAttributeType.attrSpecific_RX, null);
			AddAttr(SvgAttributeType.attrSpecific_RY, null);
           
		}
		/// <summary>
		/// Returns the min/max bounds of the first length points. The loop starts from pts[0], so
		/// length must be at least 1. For (0,0), (10,5) and (4,-3), the result is x 0, y -3, width
		/// 10, height 8.
		/// </summary>
		private RectangleF FromPoints(PointF[] pts, int length)
		{			
			float left   = pts[0].X;
			float top    = pts[0].Y;
			float right  = pts[0].X;
			float bottom = pts[0].Y;

			for (int i = 0; i < length; i++)
			{
				PointF point = pts[i];

				if (left > point.X) left = point.X;
				if (top  > point.Y) top  = point.Y;
				if (right  < point.X) right  = point.X;
				if (bottom < point.Y) bottom = point.Y;
			}

			return new RectangleF(left, top, right - left, bottom - top);
		}
		/// <summary>
		/// Height is forced to equal width, so the box stays square to match the circle DrawShape
		/// draws. Example: rectBounding (10,20,80,60) with ptOrigin (100,50) gives size 80×80 and
		/// center (150,110). The handle rectangles are placed around a box centered on (0,0). The
		/// rotate handle sits above the top edge, one handle sits outside the bottom-right corner,
		/// and the link handle sits inside the bottom-left corner.
		/// </summary>
		private void UpdateBorder()
		{
			nWidth = rectBounding.Width;
			nHeight = rectBounding.Height;
			nHeight = nWidth;
			m_nXCenter = ptOrigin.X+rectBounding.X+nWidth/2;
			m_nYCenter = ptOrigin.Y+rectBounding.Y+nHeight/2;
			m_nXRotateCenter = m_nXCenter;
			m_nYRotateCenter = m_nYCenter;
			m_rectBounding = new RectangleF(-nWidth/2,-nHeight/2,nWidth,nHeight);
			// Grows the selection box by half the stroke on each side so a thick outline stays
			// inside it.
			m_rectBounding.Inflate(m_nStrokeWidth/2,m_nStrokeWidth/2);

			float x = -m_nRotateCircleRadius;
			float y = -m_nRotateCircleHeight - 2*m_nRotateCircleRadius-(nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectMidtop = new RectangleF(x,y, 2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);

			x = (nWidth+m_nStrokeWidth+m_nSelPenWidth)/2;
			y = (nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectRightbottom = new RectangleF(x,y, 2*m_nRotateCircleRadius,2*m_nRotateCircleRadius);

			x = -(nWidth-m_nStrokeWidth)/2;
			y = (nHeight-m_nStrokeWidth)/2;
			m_rectLink = new RectangleF(x,y-m_nLinkRectangleLen,m_nLinkRectangleLen,m_nLinkRectangleLen);
		}

		public override void Svg3DRotate(int dx,int dy)
		{            
			// The horizontal drag is replaced by the vertical one, so only dy decides the axis,
			// and the method returns early only when dy is zero.
			dx = dy;
			if(dx==0 && dy==0)	return;

			m_Point3D = new Point(dx,dy);
			Matrix matrix = new Matrix();
			Point[] ptaryAdjust = new Point[] {new Point(dx,dy)};
			// Turns the drag vector 90° to get an axis in the XY plane that is perpendicular to
			// it. For dy = 5, the vector (5,5) becomes (-5,5).
			matrix.Rotate(90,MatrixOrder.Prepend );
			matrix.TransformPoints(ptaryAdjust);
			matrix.Dispose();
			// The angle, -0.0523598… radians, equals -3°, so each call turns the points by a fixed
			// step whatever the drag length.
			Quaternion qAngle = Quaternion.FromAxisAngle(new Vector3D(ptaryAdjust[0].X,ptaryAdjust[0].Y,0),-0.05235987755982988);
			RotateAt(Center,qAngle);				
			// UpdateBorder reads rectBounding from the last draw, so the new border follows the
			// shape only after DrawShape projects it again.
			UpdateBorder();            
		}
        
		public override void DrawShape(Graphics g)
		{
            
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.TranslateTransform(ptOrigin.X,ptOrigin.Y);

			// Projects all eleven points, but only the eight corners set the bounding box; the
			// axis points are left out.
			PointF[] pt = m_Camera.GetProjection(pts, 11);			
			rectBounding = FromPoints(pt, 8);

			// Each face is a quad of projected corners; the next table lists the twelve edges.
			PointF[][] ptsFace = new PointF[6][]{
					new PointF[4]{pt[0],pt[1],pt[2],pt[3]},
					new PointF[4]{pt[5],pt[1],pt[0],pt[4]},
					new PointF[4]{pt[1],pt[5],pt[6],pt[2]},
					new PointF[4]{pt[2],pt[6],pt[7],pt[3]},
					new PointF[4]{pt[3],pt[7],pt[4],pt[0]},
					new PointF[4]{pt[4],pt[7],pt[6],pt[5]},
			};

			PointF[][] ptsPoint = new PointF[12][]{
					new PointF[2]{pt[0],pt[1]},
					new PointF[2]{pt[1],pt[2]},
					new PointF[2]{pt[2],pt[3]},
					new PointF[2]{pt[3],pt[0]},
					new PointF[2]{pt[1],pt[5]},
					new PointF[2]{pt[4],pt[5]},
					new PointF[2]{pt[0],pt[4]},
					new PointF[2]{pt[2],pt[6]},
					new PointF[2]{pt[5],pt[6]},
					new PointF[2]{pt[6],pt[7]},
					new PointF[2]{pt[3],pt[7]},
					new PointF[2]{pt[4],pt[7]},
			};
			// For each edge in ptsPoint, the two indices of the faces in ptsFace that share it.
			// Edge 0 (corners 0–1), for example, borders faces 0 and 1.
			int[][] icnt = new int[12][]{
					new int[2]{0,1},
					new int[2]{0,2},
					new int[2]{0,3},
					new int[2]{0,4},
					new int[2]{1,2},
					new int[2]{1,5},
					new int[2]{1,4},
					new int[2]{2,3},
					new int[2]{2,5},
					new int[2]{3,5},
					new int[2]{3,4},
					new int[2]{4,5},
			};
			Pen pen = new Pen(lineColor);
			pen.StartCap = LineCap.Round;
			pen.EndCap = LineCap.Round;
			// Rotation about the shape's center is appended after the ptOrigin translation: the
			// graphics is moved so the center is at the origin, rotated, then moved back.
			if(Math.Abs(m_nRotateAngle) > 0.01f)
			{
				g.TranslateTransform(-m_nXCenter,-m_nYCenter,MatrixOrder.Append);
				g.RotateTransform(m_nRotateAngle,MatrixOrder.Append);
				g.TranslateTransform(m_nXCenter,m_nYCenter,MatrixOrder.Append);
			}
			if(Fill != Color.Transparent)
			{
				// Applies the fill opacity into Fill's alpha before the brush is made.
				Fill = Color.FromArgb(m_nFillOpacity,Fill);
				Brush brush = new SolidBrush(Fill);
				for(int i=0;i<6;i++)
				{
					bool bTest = false;
					for(int j=0;j<4;j++)
					{
						// A projected point equal to (MaxValue, MaxValue) marks a corner the
						// camera could not project; faces with such a corner are skipped.
						if(ptsFace[i][j]==new PointF(float.MaxValue,float.MaxValue))
							bTest = true;
					}
					if(!bTest)
					{
						// Only faces whose corners pass Vector.IsClockwise are filled.
						if(Vector.IsClockwise(ptsFace[i][0],ptsFace[i][1],ptsFace[i][2],ptsFace[i][3]))						
						{
							g.FillPolygon(brush,ptsFace[i]);
						}
						else
						{
						}
					}
				}
				brush.Dispose();
			}
			else
			{
				for (int i = 0; i < 12; i++)
				{
					bool bTest = false;
					for (int j = 0; j < 2; j++)
					{
						if (ptsPoint[i][j] == new PointF(float.MaxValue, float.MaxValue))
						{
							bTest = true;
							break;
						}
					}
					if (!bTest)
					{
						// An edge is left unchanged when either neighbouring face passes
						// IsClockwise; otherwise the pen is switched to a dashed color with the
						// red channel inverted.
						if(Vector.IsClockwise(ptsFace[ icnt[i][0] ][0],ptsFace[ icnt[i][0] ][1],ptsFace[ icnt[i][0] ][2],ptsFace[ icnt[i][0] ][3]) || Vector.IsClockwise(ptsFace[ icnt[i][1] ][0],ptsFace[ icnt[i][1] ][1],ptsFace[ icnt[i][1] ][2],ptsFace[ icnt[i][1] ][3]))						
						{
						}
						else
						{
							pen.Color = Color.FromArgb(Stroke.A,255-Stroke.R,Stroke.G,Stroke.B);
							pen.DashStyle = DashStyle.Dash;
						}
					}

				}
			}



			// For each projectable edge bordering at least one face that passes IsClockwise, the
			// pen is reset to the solid stroke and the circle is drawn. Its diameter is
			// rectBounding's width, and it sits at rectBounding's top-left.
			for (int i = 0; i < 12; i++)
			{
				bool bTest = false;
				for (int j = 0; j < 2; j++)
				{
					if (ptsPoint[i][j] == new PointF(float.MaxValue, float.MaxValue))
					{
						bTest = true;
						break;
					}
				}
				if (!bTest)
				{
					if (Vector.IsClockwise(ptsFace[icnt[i][0]][0], ptsFace[icnt[i][0]][1], ptsFace[icnt[i][0]][2], ptsFace[icnt[i][0]][3]) || Vector.IsClockwise(ptsFace[icnt[i][1]][0], ptsFace[icnt[i][1]][1], ptsFace[icnt[i][1]][2], ptsFace[icnt[i][1]][3]))
					{
						pen.Color = Stroke;
						pen.Width = m_nStrokeWidth;
						pen.DashStyle = DashStyle.Solid; 
						g.DrawEllipse(pen, rectBounding.X, rectBounding.Y, rectBounding.Width, rectBounding.Width);
					}
					else
					{
					}
				}

			}
			pen.Dispose();
			PointF[] pta = new PointF[1] {new PointF(0,0)};
			// Maps the local origin through the full world transform to record where the shape's
			// origin lands on screen.
			using (Matrix mxWorld = g.Transform)
				mxWorld.TransformPoints(pta);
			m_nXRealCenter = pta[0].X;
			m_nYRealCenter = pta[0].Y;
			// Clears the transform so later drawing on the same Graphics starts unshifted.
			g.ResetTransform();
		}

		public override bool SvgStretchInit(PointF point)
		{
			m_ptInitStretchCurrent = point;
			ptOrigin.X = xPos;
			ptOrigin.Y = yPos;
			PointF pt = point;
			float nxDiff = Math.Abs(pt.X - m_nInitXPos);
			float nyDiff = Math.Abs(pt.Y - m_nInitYPos);

			// Both sizes take the vertical drag distance, keeping the box square. A drag from
			// (0,0) to (30,50) gives a 50×50 box of depth 50.
			nxDiff = nyDiff;
			// Drags of 2 pixels or less return false and leave the shape unchanged.
			if(Math.Abs(nxDiff) <= 2 && Math.Abs(nyDiff) <= 2 )
			{
				return false;
			}
			m_nXCenter = (pt.X + m_nInitXPos)/2;
			m_nYCenter = (pt.Y + m_nInitYPos)/2;
			m_nXRotateCenter = m_nXCenter;
			m_nYRotateCenter = m_nYCenter;

			nWidth = nxDiff;
			nHeight = nyDiff;
			InitPoints( nWidth,nHeight, (nWidth+nHeight)/2 );
			// UpdateBorder recomputes the centers from ptOrigin and rectBounding, replacing the
			// midpoint values set just above.
			UpdateBorder();
			return true;
		}
		public override bool SvgWEStretch(PointF point)
		{
            return false;
		}
		public override bool SvgNSStretch(PointF point)
		{
            return false;
		}
		public override bool SvgStretch(PointF point)
		{
			if(!base.SvgStretch(point))	
				return false;            

			if(m_nXCenter!=m_nXRotateCenter || m_nYCenter!=m_nYRotateCenter)
				ResetRotateCenter();

			// pt is relative to the shape's center, so a point at the bottom-right corner is about
			// (nWidth0/2, nHeight0/2).
			PointF pt = TranslatePointToCenterRaw(point);
			nHeight0 = nWidth0;
			float nxDiff = pt.X - nWidth0/2;
			float nyDiff = pt.Y - nHeight0/2;
			// Growth comes only from the vertical offset, so the box stays square. With nWidth0 =
			// 100 and pt = (70,60), the growth is 10 and the new size is 110×110.
			nxDiff = nyDiff;
			float nWidth2 = nWidth0 + nxDiff;
			float nHeight2 = nHeight0 + nyDiff;
            
			// Rejects drags that reach within 1 pixel of the left or top edge, which would shrink
			// the shape to nothing or flip it.
			if(pt.X < -nWidth0/2+1 || pt.Y < -nHeight0/2+1)
			{
				return false;
			}

			float fxDiff=0;
			float fyDiff=0;
			// When the shape is rotated, the growth vector is turned by the committed angle so the
			// center moves along the rotated axes.
			if(m_bRotated)
			{

				double dx = nxDiff * Math.Cos(m_nRotateAngle0*Math.PI/180) - nyDiff * Math.Sin(m_nRotateAngle0*Math.PI/180);
				double dy = nyDiff * Math.Cos(m_nRotateAngle0*Math.PI/180) + nxDiff * Math.Sin(m_nRotateAngle0*Math.PI/180);
				fxDiff = (float)dx;
				fyDiff = (float)dy;
			}
			else
			{
				fxDiff = nxDiff;
				fyDiff = nyDiff;
			}
			// The center moves half the growth, keeping the opposite corner in place; with growth
			// (10,10) it shifts by (5,5).
			m_nXCenter = m_nXCenter0 + fxDiff/2;
			m_nYCenter = m_nYCenter0 + fyDiff/2;

			m_nXRotateCenter = m_nXRotateCenter0 + fxDiff/2;
			m_nYRotateCenter = m_nYRotateCenter0 + fyDiff/2;

			nWidth = nWidth2;
			nHeight = nHeight2;

			m_rectBounding = new RectangleF(-nWidth/2,-nHeight/2,nWidth,nHeight);
			m_rectBounding.Inflate(m_nStrokeWidth/2,m_nStrokeWidth/2);

			float x = -m_nRotateCircleRadius;
			float y = -m_nRotateCircleHeight - 2*m_nRotateCircleRadius-(nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectMidtop = new RectangleF(x,y, 2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);

			x = (nWidth+m_nStrokeWidth+m_nSelPenWidth)/2;
			y = (nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectRightbottom = new RectangleF(x,y, 2*m_nRotateCircleRadius,2*m_nRotateCircleRadius);

			x = -(nWidth-m_nStrokeWidth)/2;
			y = (nHeight-m_nStrokeWidth)/2;
			m_rectLink = new RectangleF(x,y-m_nLinkRectangleLen,m_nLinkRectangleLen,m_nLinkRectangleLen);
         
			return true;
		}

		public override bool SvgStretch0(double dXref,double dYref)
		{
            return false;
		}

		public override bool SvgScale(float scaleX,float scaleY)
		{
			return false;
		}

		/// <summary>
		/// Commits the current state as the baseline for the next gesture and writes it back to the
		/// attributes. X and Y are written from ptOrigin, while xPos and yPos come from the center.
		/// </summary>
		public override bool SvgEnd()
		{
			m_nXCenter0 = m_nXCenter;
			m_nYCenter0 = m_nYCenter;
			m_nXRotateCenter0 = m_nXRotateCenter;
			m_nYRotateCenter0 = m_nYRotateCenter;
			m_nRotateAngle0 = m_nRotateAngle;
			nWidth0 = nWidth;
			nHeight0 = nHeight;
            
			xPos = m_nXCenter0-nWidth0/2;
			yPos = m_nYCenter0-nHeight0/2;

			double x=0,y=0,z=0;
			string str="";
			for(int i=0;i<pts.Length;i++)
			{
				x = pts[i].X;
				y = pts[i].Y;
				z = pts[i].Z;
				str +=x.ToString("f2",localFormatProvider)+","+y.ToString("f2",localFormatProvider)+","+z.ToString("f2",localFormatProvider)+" ";
			}
			str = str.Trim();
			Point3Ds = str;
			X = ptOrigin.X.ToString("f2",localFormatProvider);
			Y = ptOrigin.Y.ToString("f2",localFormatProvider);
			Width = nWidth0.ToString("f2",localFormatProvider);
			Height = nHeight0.ToString("f2",localFormatProvider);
			RX = m_nXRotateCenter.ToString("f2",localFormatProvider);
			RY = m_nYRotateCenter.ToString("f2",localFormatProvider);
          
			SetTransformData();
			base.SvgEnd();
			return true;
		}    
		/// <summary>
		/// Splits on spaces and reads each token's x, y and z around its first and last comma. A
		/// token with fewer than two commas makes Substring throw. pts is replaced by an array
		/// sized to the number of tokens read.
		/// </summary>
		public void ParsePoint3DsData(string sPoints)
		{
			string str = sPoints;
			str = str.Trim();

			string[] strPts = str.Split(' ');
			ArrayList alPts = new ArrayList();
			foreach(string token in strPts)
			{
				string coords = token.Trim();
				if(coords=="")	continue;
				int a = coords.IndexOf(',');
				int b = coords.LastIndexOf(',');
				string xText,yText,zText;
				xText = coords.Substring(0,a);
				yText = coords.Substring(a+1, b-a-1);
				zText = coords.Substring(b+1, coords.Length-b-1);
				float x,y,z;
				x = SvgDoc.ParseFloat(xText,localFormatProvider);
				y = SvgDoc.ParseFloat(yText,localFormatProvider);
				z = SvgDoc.ParseFloat(zText,localFormatProvider);
				Point3d pt = new Point3d(x,y,z);
				alPts.Add(pt);
			}

			int n = alPts.Count;
			pts = new Point3d[n];
			for(int i=0;i<n;i++)
			{
				pts[i] = (Point3d)alPts[i];
			}
		}
		/// <summary>
		/// Rebuilds every derived field from the attribute strings. It must run after those strings
		/// change, which is why SetModifiableAttributes ends by calling it.
		/// </summary>
		public override void FinishEleAttr()
		{
			base.FinishEleAttr();
			ParsePoint3DsData(Point3Ds);
			if(X.Length>0)	
			{
				ptOrigin.X = SvgDoc.ParseFloat(X,localFormatProvider);
				xPos = ptOrigin.X;
			}
			if(Y.Length>0) 
			{
				ptOrigin.Y = SvgDoc.ParseFloat(Y,localFormatProvider);
				yPos = ptOrigin.Y;
			}
			if(Width.Length>0)		
			{
				// A width of "100%", in any letter case, maps to the fixed value 800; a height of
				// "100%" maps to 620.
				if(string.Compare(Width,"100%",true)==0)
				{
					nWidth = 800;
				}
				else
				{
					nWidth = SvgDoc.ParseFloat(Width,localFormatProvider);
				}
			}
			if(Height.Length>0)		
			{
				if(string.Compare(Height,"100%",true)==0)
				{
					nHeight = 620;
				}
				else
				{
					nHeight = SvgDoc.ParseFloat(Height,localFormatProvider);
				}
			}
			if(RX.Length>0)		m_nXRotateCenter = SvgDoc.ParseFloat(RX,localFormatProvider);
			if(RY.Length>0)		m_nYRotateCenter = SvgDoc.ParseFloat(RY,localFormatProvider);

			ParseTransformData(Transform);

			if(m_doc.GetSvgRoot()!=null && m_doc.GetSvgRoot().m_bConvert)
			{
				float nxRatio = m_doc.GetSvgRoot().m_nXRatio;
				float nyRatio = m_doc.GetSvgRoot().m_nYRatio;
				// X is scaled as (x + m_nXDiff)·ratio − m_nXDiff. With ratio 2, x 10 and diff 5,
				// that gives 25. Y is scaled plainly.
				m_nXCenter = m_nXCenter * nxRatio + (m_nXDiff * nxRatio - m_nXDiff);
				m_nYCenter *= nyRatio;
				m_nXRotateCenter = m_nXRotateCenter * nxRatio + (m_nXDiff * nxRatio - m_nXDiff);
				m_nYRotateCenter *= nyRatio;
				nWidth *= nxRatio;
				nHeight *= nyRatio;
				xPos = xPos * nxRatio + (m_nXDiff * nxRatio - m_nXDiff);
				yPos *= nyRatio;
				X = xPos.ToString("f2",localFormatProvider);
				Y = yPos.ToString("f2",localFormatProvider);
				Width = nWidth.ToString("f2",localFormatProvider);
				Height = nHeight.ToString("f2",localFormatProvider);
				RX = m_nXRotateCenter.ToString("f2",localFormatProvider);
				RY = m_nYRotateCenter.ToString("f2",localFormatProvider);

				m_nXRotateCenter0 = m_nXRotateCenter;
				m_nYRotateCenter0 = m_nYRotateCenter;
				m_nRotateAngle0 = m_nRotateAngle;
				SetTransformData();
			}
         
			nWidth0 = nWidth;
			nHeight0 = nHeight;
			// Center is derived from the top-left corner plus half the size.
			m_nXCenter = xPos+nWidth/2;
			m_nYCenter = yPos+nHeight/2;
			m_nXCenter0 = m_nXCenter;
			m_nYCenter0 = m_nYCenter;
			// With no RX or RY given, the rotation center defaults to the shape center and is
			// written back.
			if(RX.Length==0 && RY.Length==0)
			{
				m_nXRotateCenter = m_nXCenter;
				m_nYRotateCenter = m_nYCenter;
				RX = m_nXRotateCenter.ToString("f2",localFormatProvider);
				RY = m_nYRotateCenter.ToString("f2",localFormatProvider);
			}
			m_nXRotateCenter0 = m_nXRotateCenter;
			m_nYRotateCenter0 = m_nYRotateCenter;
			// Projects the points once so UpdateBorder has a bounding box before the first draw.
			PointF[] pt = m_Camera.GetProjection(pts, 11);
			rectBounding = FromPoints(pt, 8);
			UpdateBorder();
		}

		public override PointPosition SearchPoint(PointF point)
		{
			if(m_bSelected)
				return base.SearchPoint(point);
			PointPosition pp = base.SearchPoint(point);
			PointF pt = TranslatePointToCenter(point);
			// An unfilled, unselected shape counts as hit only when the point is outside the inner
			// area on some axis. That means any point more than half the size minus 6 from the
			// center on either axis; with width 100, that is |x| > 44.
			if(pp == PointPosition.ppUndefined && Fill == Color.Transparent)
			{
				if(Math.Abs(pt.X) > nWidth/2-6 || Math.Abs(pt.Y) > nHeight/2-6 )
					return PointPosition.ppSelect;
				return PointPosition.ppUndefined;
			}
			return pp;
		}
		/// <summary>
		/// Serializes as "Transform:X Y Width Height RX RY fill stroke strokewidth:points". Fill is
		/// written as the transparent color's name or as an ARGB integer.
		/// </summary>
		public override string GetModifiableAttributes()
		{
			string str = Transform;
			str += ":";
			str += X + " ";
			str += Y + " ";
			str += Width + " ";
			str += Height + " ";
			str += RX + " ";
			str += RY + " ";
			if(Fill == Color.Transparent)
			{
				str += Color.Transparent.Name + " ";
			}
			else
			{
				str += Fill.ToArgb().ToString() + " ";
			}
			str += Stroke.ToArgb().ToString() + " ";
			str += StrokeWidth + ":";
			str += Point3Ds;

			return str;
		}
		public override void SetModifiableAttributes(string attr)
		{
			// Needs exactly three colon-separated parts, so a colon inside any field makes the
			// whole call do nothing.
			string[] allstr = attr.Split(':');
			if(allstr.Length!=3)	return;

			ParseTransformData(allstr[0]);
			Transform = allstr[0];

			string[] strs = allstr[1].Split(' ');
			if(strs.Length<8)	return;
			X = strs[0];
			Y = strs[1];
			Width = strs[2];
			Height = strs[3];
			RX = strs[4];
			RY = strs[5];

			// Matches the transparent name by prefix; otherwise the field must parse as an ARGB
			// integer.
			if(strs[6].StartsWith(Color.Transparent.Name))
				Fill = Color.Transparent;
			else
				Fill = Color.FromArgb(int.Parse(strs[6]));
			Stroke = Color.FromArgb(int.Parse(strs[7]));
			StrokeWidth = SvgDoc.ParseFloat(strs[8],localFormatProvider);

			Point3Ds = allstr[2];

			FinishEleAttr();
		}

		public override SvgOperation GetOperation(SvgOperation.OperationType type)
		{
			// Snapshots come straight from the base. Other types not handled below also keep the
			// base operation.
			SvgOperation op = base.GetOperation (type);		
			if(type==SvgOperation.OperationType.OperationType_SnapShot)
				return op;
			switch(type)
			{			
				case SvgOperation.OperationType.OperationType_Create:
                {
					SvgOperationCreate op0 = new SvgOperationCreate(type,this);
					op0.ptInitStretch = m_ptInitStretchCurrent;
					op = op0;
					break;
				}
				case SvgOperation.OperationType.OperationType_Move:
                {
					SvgOperationMove op0 = new SvgOperationMove(type,this);
					op0.m_nXCenter = m_nXCenter;
					op0.m_nYCenter = m_nYCenter;
					op = op0;
					break;
				}
				case SvgOperation.OperationType.OperationType_Rotate:
                {
					SvgOperationRotate op0 = new SvgOperationRotate(type,this);
					op0.m_nRotateAngle = m_nRotateAngle;
					op0.m_dx = m_Point3D.X;
					op0.m_dy = m_Point3D.Y;
					op = op0;
					break;
				}			
				case SvgOperation.OperationType.OperationType_Stretch:
                {
					// Stretch records only the current stretch point.
					SvgOperationStretch op0 = new SvgOperationStretch(type,this,0,0);
					op0.point = m_ptStretchCurrent;
					op = op0;
					break;
				}
			}			
			return op;
		}

		public override void Replay(System.Windows.Forms.Panel panel, SvgOperation oper)
		{
			// Create is replayed by rerunning the initial stretch from the recorded point and
			// committing it. All other operations go to the base.
			if(oper.operationtype==SvgOperation.OperationType.OperationType_Create)
            {
				SvgOperationCreate op0 = (SvgOperationCreate)oper;
				m_ptInitStretchCurrent = op0.ptInitStretch;	
				SvgStretchInit(m_ptInitStretchCurrent);
				SvgEnd();
			}
			else
            {
				base.Replay (panel, oper);
			}
		}
	}
}
