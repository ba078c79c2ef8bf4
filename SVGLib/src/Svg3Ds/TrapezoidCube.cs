/*
 * Models a box-shaped 3D element: its corners are projected to 2D by a camera, and it is drawn
 * with six separately colored faces and twelve edges, all stored as SVG-style attributes. The
 * constructor builds the corner list and writes it to the Point3Ds string. FinishEleAttr parses
 * that string and the X/Y/Width/Height/RX/RY strings into the numeric center, size and rotation
 * fields, then projects the corners into m_pts2D. DrawShape and setCurPoint both read m_pts2D, so
 * FinishEleAttr must have run first; a face counts as front-facing when its projected corners wind
 * clockwise. SvgEnd writes numeric state back to the strings, and Get/SetModifiableAttributes pack
 * and unpack everything as one colon-separated string.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using SVGLib._3DBaseDate;

namespace SVGLib.Svg3Ds
{
	public class TrapezoidCube : Shape3d
	{
		/// <summary>
		/// Each FillColorN is backed by its own document attribute and colors face N-1 in
		/// DrawShape. FillColor1 is the z=0 face (corners 0–3) and FillColor2 is the y=0 face.
		/// Transparent leaves that face unfilled.
		/// </summary>
		[Description("3d图形面的颜色"),DisplayName("3d图形面的颜色"),Category("填充3d图形面的颜色")]
		public Color FillColor1
		{
			get
			{ return GetAttributeColorValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor1) ;}
			set
			{ SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor1,value) ;}
		}

		/// <summary>
		/// Colors face 1 of DrawShape, the x=a side with corners 1, 5, 6 and 2.
		/// </summary>
		[DisplayName("3d图形面的颜色"),Category("填充3d图形面的颜色"),Description("3d图形面的颜色")]
		public Color FillColor2
		{
			get
			{ return GetAttributeColorValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor2) ;}
			set
			{ SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor2,value) ;}
		}
		/// <summary>
		/// Colors face 3, the y=b side with corners 2, 6, 7 and 3.
		/// </summary>
		[Category("填充3d图形面的颜色"),DisplayName("3d图形面的颜色"),Description("3d图形面的颜色")]
		public Color FillColor3
		{
			get
			{ return GetAttributeColorValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor3) ;}
			set
			{ SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor3,value) ;}
		}

		/// <summary>
		/// Colors face 4, the x=0 side with corners 3, 7, 4 and 0.
		/// </summary>
		[Description("3d图形面的颜色"),DisplayName("3d图形面的颜色"),Category("填充3d图形面的颜色")]
		public Color FillColor4
		{
			get
			{ return GetAttributeColorValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor4) ;}
			set
			{ SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor4,value) ;}
		}
		/// <summary>
		/// Colors face 5, the z=c side with corners 4, 7, 6 and 5.
		/// </summary>
		[Category("填充3d图形面的颜色"),DisplayName("3d图形面的颜色"),Description("3d图形面的颜色")]
		public Color FillColor5
		{
			get
			{ return GetAttributeColorValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor5) ;}
			set
			{ SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor5,value) ;}
		}

		[Description("3d图形面的颜色"),Category("填充3d图形面的颜色"),DisplayName("3d图形面的颜色")]
		public Color FillColor6
		{
			get
			{ return GetAttributeColorValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor6) ;}
			set
			{ SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor6,value) ;}
		}
		/// <summary>
		/// Corners 0–3 lie at z=0 and corners 4–7 at z=c in the same order, so corner i and corner
		/// i+4 share x and y. Points 8–10 sit on the axes at twice each extent and are not part of
		/// any face. With a=100, b=100, c=30: pts[6]=(100,100,30), pts[10]=(0,0,60) and
		/// center=(50,50,15).
		/// </summary>
		protected override void InitPoints(float a,float b,float c)
		{
			center = new Point3d(a/2,b/2,c/2);

			pts[0] = new Point3d(0,0,0);
			pts[1] = new Point3d(a,0,0);
			pts[2] = new Point3d(a ,b,0);
			pts[3] = new Point3d(0,b,0);
			pts[4] = new Point3d(0,0,c);
			pts[5] = new Point3d(a,0,c);
			pts[6] = new Point3d(a ,b,c);
			pts[7] = new Point3d(0,b,c);
			pts[8] = new Point3d(2*a,0,0);
			pts[9] = new Point3d(0,2*b,0);
			pts[10] = new Point3d(0,0,2*c);
		}
		/// <summary>
		/// Per-face colors, indexed like the face arrays in DrawShape and copied from the FillColor
		/// properties at the start of each draw.
		/// </summary>
		private Color[] clrs = new Color[6];
		public ColorDialog m_cFillColor = new ColorDialog();
		/// <summary>
		/// The chained constructor builds a 100×100×30 box first; this body then runs and sets
		/// every face color to Transparent.
		/// </summary>
		public TrapezoidCube(SvgDoc doc) : this(doc,100,100,30)
		{
			clrs[0] = Color.Transparent;
			clrs[1] = Color.Transparent;
			clrs[2] = Color.Transparent;
			clrs[3] = Color.Transparent;
			clrs[4] = Color.Transparent;
			clrs[5] = Color.Transparent;
		}
		public TrapezoidCube(SvgDoc doc,double a,double b,double c) : base (doc)
		{
			// Init sets the element name, camera and attribute slots before the points are built
			// and stored.
			Init();

			InitPoints((float)a,(float)b,(float)c);
			double x = 0 ;
			double y = 0 ;
			double z = 0 ;

			string pto = "";
			// Each point becomes "x,y,z" with two decimals in localFormatProvider, followed by a
			// space. The trailing space is trimmed afterwards, so all eleven points are stored
			// space-separated.
			for(int i = 0 ;i<pts.Length;i++)
			{
				x = pts[i].X;
				y = pts[i].Y;
				z = pts[i].Z;
				pto += x.ToString("f2",localFormatProvider)+","+y.ToString("f2",localFormatProvider)+","+z.ToString("f2",localFormatProvider)+" ";
			}

			pto = pto.Trim();
			Point3Ds = pto ;
		}
		private void Init()
		{
			m_strElementName = "TrapezoidCube";
			m_strElementFriendName = "梯形立方体";
			m_ElementType = SvgElementType.typeTrapezoidCube;
			ad = new Camera();
			// Places the camera far out on the negative z axis, looking at the box from there.
			ad.Location = new Point3d(0,0,-1000000);
			// This count is passed to Normalize in FinishEleAttr, so only the eight box corners
			// are normalized and the three axis points are left out.
			m_nCountOfPoint = 8 ;
			initLink();
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DPoints,null);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_X,null);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Y,null);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Width,null);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Height,null);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_RX,null);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_RY,null);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor1,Color.Transparent);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor2,Color.Transparent);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor3,Color.Transparent);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor4,Color.Transparent);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor5,Color.Transparent);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor6,Color.Transparent);
		}
		public override void DrawShape(Graphics g)
		{
			clrs[0] = FillColor1;
			clrs[1] = FillColor2;
			clrs[2] = FillColor3;
			clrs[3] = FillColor4;
			clrs[4] = FillColor5;
			clrs[5] = FillColor6;
			// With MatrixOrder.Append the steps apply in sequence: shift by center minus rotate
			// center, rotate about the origin, then shift to the rotate center, which rotates the
			// box about (RX,RY). For example, center (150,100), rotate center (100,100) and 90°:
			// the origin goes to (50,0), then (0,50), then (100,150).
			if(m_bRotated)
			{
				g.TranslateTransform(m_nXCenter-m_nXRotateCenter,m_nYCenter-m_nYRotateCenter,MatrixOrder.Append);
				g.RotateTransform(m_nRotateAngle,MatrixOrder.Append);
				g.TranslateTransform(m_nXRotateCenter,m_nYRotateCenter,MatrixOrder.Append);
			}
			else
			{
				g.TranslateTransform(m_nXCenter,m_nYCenter,MatrixOrder.Append);
			}

			if(m_bTranslated)
			{
				g.TranslateTransform(m_nXTranslateDist,m_nYTranslateDist,MatrixOrder.Append);
			}

			PointF cur = TranslatePointToCenter(mCurPoint);
			// Corner lists of the six faces, in the order IsClockwise tests them. Face i here
			// matches clrs[i] and path[i].
			PointF[][] pp = new PointF[6][];
			pp[0] = new PointF[]{m_pts2D[0],m_pts2D[1],m_pts2D[2],m_pts2D[3]};
			pp[1] = new PointF[]{m_pts2D[5],m_pts2D[1],m_pts2D[0],m_pts2D[4]};
			pp[2] = new PointF[]{m_pts2D[1],m_pts2D[5],m_pts2D[6],m_pts2D[2]};
			pp[3] = new PointF[]{m_pts2D[2],m_pts2D[6],m_pts2D[7],m_pts2D[3]};
			pp[4] = new PointF[]{m_pts2D[3],m_pts2D[7],m_pts2D[4],m_pts2D[0]};
			pp[5] = new PointF[]{m_pts2D[4],m_pts2D[7],m_pts2D[6],m_pts2D[5]};

			// Closed outlines of the same six faces, used for filling.
			GraphicsPath[] path = new GraphicsPath[6];
			for(int i=0;i<6;i++)path[i] = new GraphicsPath();
			path[0].AddLine(m_pts2D[0],m_pts2D[1]);
			path[0].AddLine(m_pts2D[1],m_pts2D[2]);
			path[0].AddLine(m_pts2D[2],m_pts2D[3]);
			path[0].AddLine(m_pts2D[3],m_pts2D[0]);
			path[1].AddLine(m_pts2D[5],m_pts2D[1]);
			path[1].AddLine(m_pts2D[1],m_pts2D[0]);
			path[1].AddLine(m_pts2D[0],m_pts2D[4]);
			path[1].AddLine(m_pts2D[4],m_pts2D[5]);
			path[2].AddLine(m_pts2D[1],m_pts2D[5]);
			path[2].AddLine(m_pts2D[5],m_pts2D[6]);
			path[2].AddLine(m_pts2D[6],m_pts2D[2]);
			path[2].AddLine(m_pts2D[2],m_pts2D[1]);
			path[3].AddLine(m_pts2D[2],m_pts2D[6]);
			path[3].AddLine(m_pts2D[6],m_pts2D[7]);
			path[3].AddLine(m_pts2D[7],m_pts2D[3]);
			path[3].AddLine(m_pts2D[3],m_pts2D[2]);
			path[4].AddLine(m_pts2D[3],m_pts2D[7]);
			path[4].AddLine(m_pts2D[7],m_pts2D[4]);
			path[4].AddLine(m_pts2D[4],m_pts2D[0]);
			path[4].AddLine(m_pts2D[0],m_pts2D[3]);
			path[5].AddLine(m_pts2D[4],m_pts2D[7]);
			path[5].AddLine(m_pts2D[7],m_pts2D[6]);
			path[5].AddLine(m_pts2D[6],m_pts2D[5]);
			path[5].AddLine(m_pts2D[5],m_pts2D[4]);

			// The twelve box edges as projected endpoint pairs.
			PointF[][] lines = new PointF[12][];
			lines[0] = new PointF[2]{m_pts2D[0],m_pts2D[1]};
			lines[1] = new PointF[2]{m_pts2D[1],m_pts2D[2]};
			lines[2] = new PointF[2]{m_pts2D[2],m_pts2D[3]};
			lines[3] = new PointF[2]{m_pts2D[3],m_pts2D[0]};
			lines[4] = new PointF[2]{m_pts2D[1],m_pts2D[5]};
			lines[5] = new PointF[2]{m_pts2D[4],m_pts2D[5]};
			lines[6] = new PointF[2]{m_pts2D[0],m_pts2D[4]};
			lines[7] = new PointF[2]{m_pts2D[2],m_pts2D[6]};
			lines[8] = new PointF[2]{m_pts2D[5],m_pts2D[6]};
			lines[9] = new PointF[2]{m_pts2D[6],m_pts2D[7]};
			lines[10] = new PointF[2]{m_pts2D[3],m_pts2D[7]};
			lines[11] = new PointF[2]{m_pts2D[4],m_pts2D[7]};

			// For each edge, the indices of the two faces that share it. For example, lines[4]
			// (corners 1–5) lies on faces 1 and 2.
			int[][] cc = new int[12][];
			cc[0] = new int[2]{0,1};
			cc[1] = new int[2]{0,2};
			cc[2] = new int[2]{0,3};
			cc[3] = new int[2]{0,4};
			cc[4] = new int[2]{1,2};
			cc[5] = new int[2]{1,5};
			cc[6] = new int[2]{1,4};
			cc[7] = new int[2]{2,3};
			cc[8] = new int[2]{2,5};
			cc[9] = new int[2]{3,5};
			cc[10] = new int[2]{3,4};
			cc[11] = new int[2]{4,5};

			// The pen starts at width 1. Only the solid pass changes its width, so dashed edges
			// are drawn with that starting width.
			Pen p = new Pen(lineColor);
			p.StartCap=LineCap.Round;
			p.EndCap=LineCap.Round;

			Color fillColor = Color.FromArgb(m_nFillOpacity,Fill);
			Brush bruh = new SolidBrush(fillColor);

			// Only front-facing faces with a non-Transparent color are filled, so back faces stay
			// empty and their edges show through.
			for(int i = 0; i<6 ; i++)
			{
				if(Vector.IsClockwise(pp[i][0],pp[i][1],pp[i][2],pp[i][3]))
				{
					if(clrs[i] != Color.Transparent)
					{
						Brush b = new SolidBrush(clrs[i]);
						g.FillPath(b,path[i]);
						b.Dispose();
					}
				}
			}

			// An edge where neither adjacent face is front-facing is drawn dashed, in the stroke
			// color with its red channel inverted. For example, opaque black becomes opaque red.
			// This pass runs before the solid pass so visible edges paint over hidden ones.
			for(int i = 0;i<12;i++)
			{
				bool hidden = false;
				for(int j = 0;j<2;j++)
				{
					// An edge with an endpoint at (float.MaxValue, float.MaxValue) is skipped in
					// both passes.
					if(lines[i][j] == new PointF(float.MaxValue,float.MaxValue))
					{
						hidden = true;
					}
					else{}
				}
				if(!hidden)
				{
					if(Vector.IsClockwise(pp[cc[i][0]][0],pp[cc[i][0]][1],pp[cc[i][0]][2],pp[cc[i][0]][3])
						|| Vector.IsClockwise(pp[cc[i][1]][0],pp[cc[i][1]][1],pp[cc[i][1]][2],pp[cc[i][1]][3]))
					{
					}
					else
					{
						p.Color = Color.FromArgb(Stroke.A,255-Stroke.R,Stroke.G,Stroke.B);
						p.DashStyle = DashStyle.Dash;
						g.DrawLine(p,lines[i][0],lines[i][1]);
					}
				}
			}
			// An edge bordering at least one front-facing face is drawn solid with the stroke
			// color and stroke width.
			for(int i = 0;i<12;i++)
			{
				bool hidden = false;
				for(int j = 0;j<2;j++)
				{
					if(lines[i][j] == new PointF(float.MaxValue,float.MaxValue))
					{
						hidden = true;
					}
					else{}
				}
				if(!hidden)
				{
					if(Vector.IsClockwise(pp[cc[i][0]][0],pp[cc[i][0]][1],pp[cc[i][0]][2],pp[cc[i][0]][3])
						|| Vector.IsClockwise(pp[cc[i][1]][0],pp[cc[i][1]][1],pp[cc[i][1]][2],pp[cc[i][1]][3]))
					{
						p.Color = Stroke;
						p.Width = m_nStrokeWidth;
						p.DashStyle = DashStyle.Solid;
						g.DrawLine(p,lines[i][0],lines[i][1]);
					}
					else
					{}
				}
			}
			p.Dispose();
			bruh.Dispose();
			for(int i=0;i<6;i++)path[i].Dispose();
			// Maps the local origin, the shape center, through the current transform to record
			// where it lands on the device. This must happen before ResetTransform clears the
			// matrix.
			PointF[] pointf = new PointF[1];
			pointf[0].X = pointf[0].Y = 0.0f;
				using (Matrix mtx = g.Transform)
					mtx.TransformPoints(pointf);
				m_nXRealCenter = pointf[0].X;
				m_nYRealCenter = pointf[0].Y;
			// Clears the transform so later drawing on the same Graphics starts untransformed,
			// then parks mCurPoint at a far-off coordinate.
			g.ResetTransform();
			mCurPoint.X = 100000000;
			mCurPoint.Y = 100000000;
		}
		/// <summary>
		/// Gives the face under pt the current Fill color, using the same face layout as DrawShape.
		/// The point is converted to the shape's centered coordinates before hit-testing.
		/// </summary>
		public override void  setCurPoint(Point pt)
		{
			mCurPoint = pt;
			PointF cur = TranslatePointToCenter(mCurPoint);
			PointF[][] pp = new PointF[6][];
			pp[0] = new PointF[]{m_pts2D[0],m_pts2D[1],m_pts2D[2],m_pts2D[3]};
			pp[1] = new PointF[]{m_pts2D[5],m_pts2D[1],m_pts2D[0],m_pts2D[4]};
			pp[2] = new PointF[]{m_pts2D[1],m_pts2D[5],m_pts2D[6],m_pts2D[2]};
			pp[3] = new PointF[]{m_pts2D[2],m_pts2D[6],m_pts2D[7],m_pts2D[3]};
			pp[4] = new PointF[]{m_pts2D[3],m_pts2D[7],m_pts2D[4],m_pts2D[0]};
			pp[5] = new PointF[]{m_pts2D[4],m_pts2D[7],m_pts2D[6],m_pts2D[5]};
			GraphicsPath[] path = new GraphicsPath[6];
			for(int i=0;i<6;i++)path[i] = new GraphicsPath();

			path[0].AddLine(m_pts2D[0],m_pts2D[1]);
			path[0].AddLine(m_pts2D[1],m_pts2D[2]);
			path[0].AddLine(m_pts2D[2],m_pts2D[3]);
			path[0].AddLine(m_pts2D[3],m_pts2D[0]);
			path[1].AddLine(m_pts2D[5],m_pts2D[1]);
			path[1].AddLine(m_pts2D[1],m_pts2D[0]);
			path[1].AddLine(m_pts2D[0],m_pts2D[4]);
			path[1].AddLine(m_pts2D[4],m_pts2D[5]);
			path[2].AddLine(m_pts2D[1],m_pts2D[5]);
			path[2].AddLine(m_pts2D[5],m_pts2D[6]);
			path[2].AddLine(m_pts2D[6],m_pts2D[2]);
			path[2].AddLine(m_pts2D[2],m_pts2D[1]);
			path[3].AddLine(m_pts2D[2],m_pts2D[6]);
			path[3].AddLine(m_pts2D[6],m_pts2D[7]);
			path[3].AddLine(m_pts2D[7],m_pts2D[3]);
			path[3].AddLine(m_pts2D[3],m_pts2D[2]);
			path[4].AddLine(m_pts2D[3],m_pts2D[7]);
			path[4].AddLine(m_pts2D[7],m_pts2D[4]);
			path[4].AddLine(m_pts2D[4],m_pts2D[0]);
			path[4].AddLine(m_pts2D[0],m_pts2D[3]);
			path[5].AddLine(m_pts2D[4],m_pts2D[7]);
			path[5].AddLine(m_pts2D[7],m_pts2D[6]);
			path[5].AddLine(m_pts2D[6],m_pts2D[5]);
			path[5].AddLine(m_pts2D[5],m_pts2D[4]);

			// Only front-facing faces are tested. If several projected front faces contain the
			// point, each of them is recolored.
			for(int i = 0; i<6 ; i++){
				if(Vector.IsClockwise(pp[i][0],pp[i][1],pp[i][2],pp[i][3]))
				{
					if(path[i].IsVisible(cur))
					{
						Color clr = Color.Transparent;
						clr = Fill;
						switch(i)
						{
							case 0:
								FillColor1 = clr;
								break;
							case 1:
								FillColor2 = clr;
								break;
							case 2:
								FillColor3 = clr;
								break;
							case 3:
								FillColor4 = clr;
								break;
							case 4:
								FillColor5 = clr;
								break;
							case 5:
								FillColor6 = clr;
								break;
						}
					}
				}
			}

			for(int i=0;i<6;i++)path[i].Dispose();
		}
		/// <summary>
		/// Snapshots the live center, rotation and size into the *0 fields and writes them back as
		/// attribute strings. X and Y become the top-left corner: a center of (150,80) with size
		/// 100×40 gives X=100.00, Y=60.00.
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
			double x = 0 ;
			double y = 0 ;
			double z = 0 ;

			string pto = "";
			for(int i = 0 ;i<pts.Length;i++)
			{
				x = pts[i].X;
				y = pts[i].Y;
				z = pts[i].Z;
				pto += x.ToString("f2",localFormatProvider)+","+y.ToString("f2",localFormatProvider)+","+z.ToString("f2",localFormatProvider)+" ";
			}

			pto = pto.Trim();
			Point3Ds = pto ;
			X = xPos.ToString("f2",localFormatProvider);
			Y = yPos.ToString("f2",localFormatProvider);
			Width = nWidth0.ToString("f2",localFormatProvider);
			Height = nHeight0.ToString("f2",localFormatProvider);
			RX = m_nXRotateCenter.ToString("f2",localFormatProvider);
			RY = m_nYRotateCenter.ToString("f2",localFormatProvider);
			SetTransformData();
			base.SvgEnd();
			return true;
		}


		/// <summary>
		/// Rebuilds numeric state from the attribute strings. Empty strings leave the matching
		/// field unchanged.
		/// </summary>
		public override void FinishEleAttr()
		{
			base.FinishEleAttr();
			ParsePoint3DsData(Point3Ds);
			if(X.Length>0)
			{
				xPos = SvgDoc.ParseFloat(X,localFormatProvider);
			}
			if(Y.Length>0)
			{
				yPos = SvgDoc.ParseFloat(Y,localFormatProvider);
			}
			if(Width.Length>0)
			{
				// A Width of "100%" (case-insensitive) becomes 800, and a Height of "100%" becomes
				// 620.
				if(String.Compare(Width,"100%",true) ==0)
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
				if(String.Compare(Height,"100%",true) == 0)
				{
					nHeight = 620;
				}
				else
				{
					nHeight = SvgDoc.ParseFloat(Height,localFormatProvider);
				}
			}
			if(RX.Length>0)
			{
				m_nXRotateCenter = SvgDoc.ParseFloat(RX,localFormatProvider);
			}
			if(RY.Length>0)
			{
				m_nYRotateCenter = SvgDoc.ParseFloat(RY,localFormatProvider);
			}
			ParseTransformData(Transform);

			if(m_doc.GetSvgRoot() != null)
			{
				if(m_doc.GetSvgRoot().m_bConvert)
				{
					float xratio = m_doc.GetSvgRoot().m_nXRatio;
					float yratio = m_doc.GetSvgRoot().m_nYRatio;
					// Under root conversion, x values are scaled and shifted by
					// m_nXDiff*(xratio-1); y values are only scaled. For example, xratio 2,
					// m_nXDiff 10 and xPos 50 give 100+(20-10)=110.
					m_nXCenter = m_nXCenter*xratio + (m_nXDiff*xratio- m_nXDiff) ;
					m_nYCenter = m_nYCenter*yratio;
					m_nXRotateCenter = m_nXRotateCenter*xratio + (m_nXDiff*xratio- m_nXDiff);
					m_nYRotateCenter = m_nYRotateCenter*yratio;
					nWidth = nWidth*xratio;
					nHeight = nHeight*yratio;
					xPos = xPos*xratio + (m_nXDiff*xratio- m_nXDiff);
					yPos = yPos*yratio;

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
			}

			nWidth0 = nWidth ;
			nHeight0 = nHeight ;
			// The center comes from the top-left corner plus half the size: xPos 100 with width
			// 100 gives a center of 150.
			m_nXCenter = xPos+nWidth/2;
			m_nYCenter = yPos+nHeight/2;

			m_nXCenter0 = m_nXCenter;
			m_nYCenter0 = m_nYCenter;
			// When neither RX nor RY was given, the box rotates about its own center, and that
			// center is written back to RX and RY.
			if(RX.Length ==0 && RY.Length==0)
			{
				m_nXRotateCenter = m_nXCenter;
				m_nYRotateCenter = m_nYCenter;
				RX = m_nXRotateCenter.ToString("f2",localFormatProvider);
				RY = m_nYRotateCenter.ToString("f2",localFormatProvider);
			}
			m_nXRotateCenter0 = m_nXRotateCenter;
			m_nYRotateCenter0 = m_nYRotateCenter;
			// All eleven points are projected, but only the first eight set the bounding area and
			// are normalized into it.
			m_pts2D = ad.GetProjection(pts,11);
			m_rectArea = FromPoints(m_pts2D,8);
			Normalize(m_pts2D,m_nCountOfPoint,m_rectArea);

			UpdateBorder();
		}

		/// <summary>
		/// An element that is not selected and has a Transparent fill is hit only near its edges. A
		/// base ppSelect result stands only if the point lies within 6 units of the bounding box
		/// edge; otherwise the result is ppUndefined. With width 100 that means |x| &gt; 44.
		/// </summary>
		public override SvgElement.PointPosition SearchPoint(PointF point)
		{
			if(m_bSelected)
			return base.SearchPoint(point);

			SvgElement.PointPosition retv = base.SearchPoint(point);
			PointF p = TranslatePointToCenter(point);
			if(retv == SvgElement.PointPosition.ppSelect && this.Fill == Color.Transparent)
			{
				if(Math.Abs(p.X)>nWidth/2-6 || Math.Abs(p.Y)>nHeight/2-6)
					return SvgElement.PointPosition.ppSelect;
				else return SvgElement.PointPosition.ppUndefined;
			}		 
			else return retv;

		}
		/// <summary>
		/// Format: "Transform:X Y Width Height RX RY c1 … c6 Fill Stroke StrokeWidth:Point3Ds".
		/// Colors are ARGB integers, and each middle token is followed by a space.
		/// </summary>
		public override string GetModifiableAttributes()
		{
			string result = Transform;
			result+=":";
			result += X+" ";
			result += Y+" ";
			result += Width+" ";
			result += Height+" ";
			result += RX+" ";
			result += RY+" ";
			result+= FillColor1.ToArgb().ToString()+" ";
			result+= FillColor2.ToArgb().ToString()+" ";
			result+= FillColor3.ToArgb().ToString()+" ";
			result+= FillColor4.ToArgb().ToString()+" ";
			result+= FillColor5.ToArgb().ToString()+" ";
			result+= FillColor6.ToArgb().ToString()+" ";

			if(Fill == Color.Transparent)
			{
				// A Transparent fill is written by its color name instead of an ARGB number, and
				// SetModifiableAttributes checks for that name.
				result += Color.Transparent.Name +" ";
			}
			else
			{
				result += Fill.ToArgb().ToString()+" ";
			}
			result+= Stroke.ToArgb().ToString()+" ";
			result+= StrokeWidth+":";
			result+=Point3Ds;
			return result;
		}
		/// <summary>
		/// Reverses GetModifiableAttributes. It returns without change unless there are exactly
		/// three colon-separated parts and at least 15 space-separated tokens; int.Parse throws on
		/// a malformed color token.
		/// </summary>
		public override void SetModifiableAttributes(string attr)
		{
			string[] attrs = attr.Split(':');
			if(attrs.Length!=3)return;
			ParseTransformData(attrs[0]);
			Transform = attrs[0];
			string[] ss = attrs[1].Split(' ');
			if(ss.Length<15)return;
			X = ss[0];
			Y = ss[1];
			Width = ss[2];
			Height = ss[3];
			RX = ss[4];
			RY = ss[5];
			FillColor1 = Color.FromArgb(int.Parse(ss[6]));
			FillColor2 = Color.FromArgb(int.Parse(ss[7]));
			FillColor3 = Color.FromArgb(int.Parse(ss[8]));
			FillColor4 = Color.FromArgb(int.Parse(ss[9]));
			FillColor5 = Color.FromArgb(int.Parse(ss[10]));
			FillColor6 = Color.FromArgb(int.Parse(ss[11]));

			if(ss[12].StartsWith(Color.Transparent.Name))
			Fill = Color.Transparent;
			else
			Fill = Color.FromArgb(int.Parse(ss[12]));
			Stroke = Color.FromArgb(int.Parse(ss[13]));
			StrokeWidth = SvgDoc.ParseFloat(ss[14],localFormatProvider);
			Point3Ds = attrs[2];
			// Re-parses the new strings so the numeric fields and the projected points match them.
			FinishEleAttr();
		}

	}
}
