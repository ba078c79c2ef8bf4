/*
 * Holds an SVG shape as a 3D point model and keeps a flat 2D outline of it for drawing and
 * hit-testing. The pipeline is: build or change the 3D points in pts around center, hand them to
 * the Camera's GetProjection to get m_pts2D, fit m_rectArea around the projected points, shift
 * those points so the rectangle's middle sits at the origin, then rebuild the handle rectangles
 * with UpdateBorder. Creation (SvgStretchInit with the virtual InitPoints), 3D drag rotation, edge
 * stretching and uniform scaling all follow this pipeline. GetOperation stores the values each
 * step needs, and Replay feeds them back through the same methods.
 */
using System; 
using System.Collections;
using System.Windows.Forms; 
using System.Drawing; 
using System.ComponentModel; 
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Resources;
using System.Drawing.Drawing2D; 


using SVGLib._3DBaseDate;

namespace SVGLib.Svg3Ds
{
	/// <summary> 
	/// Summary description for Shape3d. 
	/// </summary>
	public class Shape3d: SvgBasicShape 
	{  
		#region varible
		/// <summary>
		/// How many leading entries of pts are projected and fitted by the stretch and scale paths.
		/// It starts at 0 here.
		/// </summary>
		protected int m_nCountOfPoint=0;//点的个数
		/// <summary>
		/// Eleven slots for the model's 3D points. ParsePoint3DsData replaces the array with one
		/// sized to the parsed point count.
		/// </summary>
		protected Point3d[] pts=new Point3d[11];//模型点的大小
		protected Point3d[] pts0=new Point3d[11];//模型点的大小
		protected Point3d center=new Point3d(0.0,0.0,0.0);//imageShape中心点位置
        protected Camera ad;//照相机变量，主要获得点的投影变换
		/// <summary>
		/// the temp point of angel
		/// </summary>
		public Point mCurPoint=new Point();

		/// <summary>
		/// Projected outline, shifted by Normalize so it is centered on (0,0) rather than on screen
		/// position.
		/// </summary>
		protected PointF[] m_pts2D; //2D坐标点
		protected RectangleF m_rectArea; //包围盒

		protected Color lineColor=Color.Black;//线条的颜色
		public float xPos;
		public float yPos;
		public float nWidth;
		public float nHeight;
		/// <summary>
		/// The "0" fields are the reference size that SvgStretch and SvgStretch0 measure from,
		/// while nWidth and nHeight track the live size.
		/// </summary>
		public float xPos0;
		public float yPos0;
		public float nWidth0;
		public float nHeight0;
		#endregion

		#region major property
		/// <summary> 
		/// The points that make up the polygon. All coordinate values are in 
		/// the user coordinate system.
		/// </summary>
		[Description("The points that make up the polygon. All " 
		 + "coordinate values are in the user coordinate system.")] 
		[Category("(Specific)")]
		[Browsable(false)]
		public string Point3Ds
		{
			get{return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_3DPoints);}
			set{SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_3DPoints,value);}
		} 
		[Description("X-axis coordinate of the side of the element which has " 
			+ "the smaller x-axis coordinate value in the current user coordinate " 
			+ "system. If the attribute is not specified, the effect is as if a value of " 
			+ "0 were specified.")] 
		[Category("(Specific)")]
		[Browsable(false)]
		public string X
		{
			get{return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_X);}
			set{SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_X,value);}
		}

		[Description("Y-axis coordinate of the side of the element which has the smaller y-axis coordinate " 
			+ "value in the current user coordinate system. If the attribute is not specified, the effect is as if a value of 0 were specified.")] 
		[Category("(Specific)")]
		[Browsable(false)]
		public string Y
		{
			get{return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Y);}
			set{SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Y,value);}
		}
		[Description("Width of the element. A value of zero disables rendering of the " 
		 + "element.")]
		[Category("(Specific)")]
		[Browsable(false)]
		public string Width
		{
			get{return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Width);}
			set{SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Width,value);}
		}


		[Description("Height of the element. A value of zero disables rendering of the " 
		 + "element.")] 
		[Category("(Specific)")]
		[Browsable(false)]
		public string Height
		{
			get{return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Height);}
			set{SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Height,value);}
		}
		[Description("For rounded rectangles, the x-axis radius of the ellipse used to " 
		 + "round off the corners of the rectangle.")]
		[Category("(Specific)")]
		[Browsable(false)]
		public string RX
		{
			get{return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_RX);}
			set{SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_RX,value);}
		}
		[Description("For rounded rectangles, the y-axis radius of the ellipse used to " 
		 + "round off the corners of the rectangle.")]
		[Category("(Specific)")]
		[Browsable(false)]
		public string RY
		{
			get{return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_RY);}
			set{SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_RY,value);}
		}
		/// <summary>
		/// 当前中点位置
		/// </summary>
		public Point3d Center
		{
			get { return center;}
			set 
			{
				// The 3D points move by the same delta as the center, so setting Center translates
				// the whole model without changing its shape.
				double x = value.X - center.X;
				double y = value.Y - center.Y;
				double z = value.Z - center.Z;
				Point3d.Offset(pts, x, y, z);//所有点的偏移量
				center = value;
			}
		}
		/// <summary>
		/// sets the current point according to the user move
		/// </summary>
		/// <param name="pt"></param>
		public virtual void setCurPoint(Point pt)
		{
			mCurPoint = pt;
		}
		/// <summary>
		/// the color of the line
		/// </summary>
		public Color LineColor
		{
			get
			{
				return lineColor;
			}

			set
			{
				lineColor = value;
			}
		}
		/// <summary>
		/// 绕中点旋转
		/// </summary>
		/// <param name="pt"></param>
		/// <param name="q"></param>
		public virtual void RotateAt(Point3d pt, Quaternion q)//绕中点旋转
		{
			// Rotating about pt works in three steps: translate pt to the origin, apply the
			// quaternion, then translate back.
			Point3d[] p = Point3d.Copy(pts); //将imageShape的点的信息赋给点的实例
			Point3d.Offset(p, -pt.X, -pt.Y, -pt.Z);
			q.Rotate(p);//对点p进行旋转变换
			q.Rotate(center);//对点center进行旋转变换
			Point3d.Offset(p, pt.X, pt.Y, pt.Z);
			pts = p;//将变换后的点赋给点的实例
		}
		#endregion

		#region constructor
		protected Shape3d(SvgDoc doc):base(doc)
		{
		}
		#endregion

		#region protected utility method
		/// <summary>
		/// 在一组点集中形成一个矩形
		/// </summary>
		protected RectangleF FromPoints(PointF[] pts,int length)
		{
			// Seeds the extremes from pts[0], so at least one point must exist even when length is
			// 0. A length of 0 yields a zero-size rectangle at pts[0].
			float left = pts[0].X;
			float top = pts[0].Y;
			float right = pts[0].X;
			float bottom = pts[0].Y;
			for(int i =0;i<length;i++)
			{
				PointF p = pts[i];
				if(left>p.X) left = p.X;
				if(top>p.Y) top = p.Y;
				if(right<p.X) right =p.X;
				if(bottom<p.Y) bottom = p.Y;
			}

			// For example, the points (2,5), (8,1) and (4,9) give left 2, top 1, width 6 and
			// height 8.
			return new RectangleF(left,top,right-left,bottom-top);
		}
		/// <summary>
		/// 将点集中的所有点归一化（中心坐标与矩形坐标重合）
		/// </summary>
		protected void Normalize(PointF[] pts,int count,RectangleF rect)
		{
			// Subtracts the rectangle's middle from every point, so the outline's box becomes
			// centered on the origin. This matches the origin-centered rectangles that
			// UpdateBorder builds.
			float cx = rect.Left+rect.Width/2;
			float cy = rect.Top+rect.Height/2;
			for(int i =0;i<count;i++)
			{
				pts[i].X -=cx;
				pts[i].Y -=cy;
			}
		}
		/// <summary>
		/// 更新包围盒
		/// </summary>
		protected void UpdateBorder()
		{
		//包围矩形
			m_rectBounding=new RectangleF(-nWidth/2,-nHeight/2,nWidth,nHeight);
			// The box is centered on the origin and grown by half the stroke on each side. With
			// nWidth 100 and stroke 2, X runs from -51 and the width is 102.
			m_rectBounding.Inflate(m_nStrokeWidth/2,m_nStrokeWidth/2);
		
			//最高处旋转柄包围矩形
			float x=-m_nRotateCircleRadius;
			// Places the rotate-handle circle above the top edge: past half the height plus stroke
			// and selection pen, then by m_nRotateCircleHeight, then by its own diameter.
			float y=-m_nRotateCircleHeight-2*m_nRotateCircleRadius-
				(nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectMidtop=new RectangleF(x,y,2*m_nRotateCircleRadius,2*m_nRotateCircleRadius);		

			//右下方伸缩控制柄包围矩形
			x=(nWidth+m_nStrokeWidth+m_nSelPenWidth)/2;
			// The resize handle starts just outside the bottom-right corner.
			y=(nHeight+m_nStrokeWidth+m_nSelPenWidth)/2;
			m_rectRightbottom=new RectangleF(x,y,2*m_nRotateCircleRadius,2*m_nRotateCircleRadius);	
				
			//提取源图控制柄包围矩形
			x=-(nWidth-m_nStrokeWidth)/2;
			// The link square sits inside the bottom-left corner, with its top edge
			// m_nLinkRectangleLen above y.
			y=(nHeight-m_nStrokeWidth)/2;

			m_rectLink=new RectangleF(x,y-m_nLinkRectangleLen,m_nLinkRectangleLen,m_nLinkRectangleLen);
		}
		#endregion

		#region public method
		/// <summary>
		/// 3D旋转
		/// </summary>
		/// <param name="dx"></param>
		/// <param name="dy"></param>
		public virtual void Svg3DRotate(int dx,int dy)
		{
			// Stores the drag vector so GetOperation can record it for replay.
			m_Point3D =new Point(dx,dy);
			Matrix matrix = new Matrix();
			Point[] pt = new Point[1];
			pt[0].X = dx;
			pt[0].Y = dy;
			// A 90° rotation turns the screen drag (dx,dy) into the perpendicular axis (-dy,dx).
			// For example, a drag of (5,0) gives the axis (0,5), so a horizontal drag spins the
			// model about the vertical axis.
			matrix.Rotate(90);
	
			matrix.TransformPoints(pt);
			matrix.Dispose();
			// Each call turns by a fixed 3°, whatever the drag length. Only the direction of
			// (dx,dy) matters.
			Quaternion q = Quaternion.FromAxisAngle(new Vector3D(pt[0].X,pt[0].Y,0.0),-3.0/180.0*Math.PI);
			RotateAt(Center ,q);
			m_pts2D = ad.GetProjection(pts, 11);//将三维点转化为二维点
			// Fits the rectangle to the first 8 projected points, not to m_nCountOfPoint.
			m_rectArea = FromPoints(m_pts2D, 8);
			Normalize(m_pts2D, 8, m_rectArea);
			// Moves the center by half the size change, so the top-left corner stays put. For
			// example, a width going from 100 to 120 shifts the center right by 10.
			float dx1=(m_rectArea.Width-nWidth)/2;
			float dy1=(m_rectArea.Height-nHeight)/2;
			m_nXCenter += dx1;
			m_nYCenter += dy1;
			m_nXRotateCenter += dx1;
			m_nYRotateCenter += dy1;
			nWidth = m_rectArea.Width;
			nHeight = m_rectArea.Height;
			UpdateBorder();
		}
		/// <summary>
		/// 虚函数，初始化点信息
		/// </summary>
		protected virtual void InitPoints(float x,float y,float z)
		{}
		/// <summary>
		/// 伸缩初始化
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		public override bool SvgStretchInit(PointF point)
		{
			this.m_ptInitStretchCurrent = point;
			PointF pt = point;
			float w=Math.Abs(pt.X-m_nInitXPos);
			float h=Math.Abs(pt.Y-m_nInitYPos);
			// A drag of 2 units or less on both axes is treated as a click and creates nothing.
			if(Math.Abs(w)<=2 && Math.Abs(h)<=2)
			{
				return false;
			}
			// The center is the midpoint of the drag start and the current point. For example, a
			// start of (10,10) and a current point of (110,70) give a center of (60,40) with w 100
			// and h 60.
			m_nXCenter = ((float)pt.X+m_nInitXPos)/2;
			m_nYCenter = ((float)pt.Y+m_nInitYPos)/2;

			m_nXRotateCenter=m_nXCenter;
			m_nYRotateCenter=m_nYCenter;
			nWidth=w;
			nHeight=h;
			// The depth passed to InitPoints is the mean of width and height. For the 100×60
			// example that is 80.
			InitPoints(nWidth,nHeight,(w+h)/2);//对点赋初始值
			m_pts2D = ad.GetProjection(pts, 11);
			m_rectArea = FromPoints(m_pts2D, m_nCountOfPoint);
			Normalize(m_pts2D, m_nCountOfPoint, m_rectArea);
			UpdateBorder();
			return true;
		}
		/// <summary>
		/// 伸缩初始化
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		public override bool SvgStretch(PointF point)
		{
			// Nothing changes unless the base stretch accepts the point.
			if (!base.SvgStretch(point))
				return false;
			//此处采用相对之前的图片进行形变
			//以下进行变换后图片与变换前图片中心偏离补偿
			if( m_nXCenter!=m_nXRotateCenter || m_nYCenter!=m_nYRotateCenter )
				ResetRotateCenter();

            m_ptStretchCurrent = point;
			// From here on pt is measured relative to the shape's center, as returned by
			// TranslatePointToCenterRaw.
			PointF pt=TranslatePointToCenterRaw(point);
			// x1 is how far the drag passes the reference right edge, and w is the new width. For
			// example, with nWidth0 100 and pt.X 70, x1 is 20 and w is 120.
			float x1=pt.X-nWidth0/2;
			float y1=pt.Y-nHeight0/2;
			float w=nWidth0+x1;
			float h=nHeight0+y1;
			//判断是否有图形的放大或缩小及范围限制
			if (pt.X<-nWidth0/2+50 || pt.Y<-nHeight0/2+50)
			{
				return false;
			}
			//计算出图片图心偏移坐标
			float xCenterOffset=0;
			float yCenterOffset=0;
			// When rotated, the edge offset is turned by m_nRotateAngle0 degrees so the center
			// moves in screen space along the rotated axes.
			if(this.m_bRotated)
			{
				double xROffset=x1*Math.Cos(m_nRotateAngle0*Math.PI/180)-y1*Math.Sin(m_nRotateAngle0*Math.PI/180);
				double yROffset=y1*Math.Cos(m_nRotateAngle0*Math.PI/180)+x1*Math.Sin(m_nRotateAngle0*Math.PI/180);
				xCenterOffset=(float)xROffset;
				yCenterOffset=(float)yROffset;
			}
			else
			{
				xCenterOffset=x1;
				yCenterOffset=y1;
			}
			//计算出变形后的图片中心位置
			m_nXCenter=m_nXCenter0+xCenterOffset/2;
			m_nYCenter=m_nYCenter0+yCenterOffset/2;
			m_nXRotateCenter=m_nXRotateCenter0+xCenterOffset/2;
			m_nYRotateCenter=m_nYRotateCenter0+yCenterOffset/2;
			//计算变形后图片宽高倍率
			float scalex=w/nWidth;
			float scaley=h/nHeight;
			//进行变换之前，先移动到中心点
			Point3d[] pts0 = Point3d.Copy(pts);
			Point3d.Offset(pts0, -center.X, -center.Y, -center.Z);
			// Only X and Y are scaled. Z depth keeps its value.
			for(int i=0;i<pts0.Length;i++)
			{
				pts0[i].X*=scalex;
				pts0[i].Y*=scaley;
			}
			Point3d.Offset(pts0, center.X, center.Y, center.Z);
			pts=pts0;

			m_pts2D = ad.GetProjection(pts, m_nCountOfPoint);
			m_rectArea = FromPoints(m_pts2D, m_nCountOfPoint);
			Normalize(m_pts2D, m_nCountOfPoint, m_rectArea);
			// The new size is stored after scaling, which keeps the next call's ratio relative to
			// this step.
			nWidth = w;
			nHeight = h;
			UpdateBorder();
			return true;
		}
		/// <summary>
		/// 伸缩时的视图恢复到原来的状态
		/// </summary>
		/// <param name="dXref"></param>
		/// <param name="dYref"></param>
		/// <returns></returns>
		public override bool SvgStretch0(double dXref, double dYref)
		{
			// Rejects any target size above 4000 or below 50 on either axis. The factors are
			// relative to the reference size nWidth0 and nHeight0.
			if(nWidth0 * dXref > 4000 || nHeight0 * dYref > 4000)
				return false;
			float w=(float)(nWidth0 * dXref);
			float h=(float)(nHeight0 * dYref);
			if(w < 50 || h < 50)
				return false;
			nWidth=w;
			nHeight=h;
			//计算变形后图片宽高倍率
			float scalex=nWidth/nWidth0;
			float scaley=nHeight/nHeight0;
			//进行变换之前，先移动到中心点
			Point3d[] pts0 = Point3d.Copy(pts);
			Point3d.Offset(pts0, -center.X, -center.Y, -center.Z);
			for(int i=0;i<pts0.Length;i++)
			{
				pts0[i].X*=scalex;
				pts0[i].Y*=scaley;
			}
			Point3d.Offset(pts0, center.X, center.Y, center.Z);
			pts=pts0;

			m_pts2D = ad.GetProjection(pts, m_nCountOfPoint);
			m_rectArea = FromPoints(m_pts2D, m_nCountOfPoint);
			Normalize(m_pts2D, m_nCountOfPoint, m_rectArea);
			UpdateBorder();
			return true;
		}
		/// <summary>
		/// 缩放
		/// </summary>
		/// <param name="scaleX"></param>
		/// <param name="scaleY"></param>
		/// <returns></returns>
		public override bool SvgScale(float scaleX, float scaleY)
		{
			// Scales the screen position of the center as well as the size and the points. SvgEnd
			// then ends the operation.
			m_nXCenter *= scaleX;
			m_nYCenter *= scaleY;
			nWidth *= scaleX;
			nHeight *= scaleY;

			Point3d[] pts0 = Point3d.Copy(pts);
			Point3d.Offset(pts0, -center.X, -center.Y, -center.Z);
			for(int i=0;i<pts0.Length;i++)
			{
                pts0[i].X *=scaleX;
				pts0[i].Y *=scaleY;
			}
			Point3d.Offset(pts0, center.X, center.Y, center.Z);
			pts=pts0;

			m_pts2D = ad.GetProjection(pts, m_nCountOfPoint);
			m_rectArea = FromPoints(m_pts2D, m_nCountOfPoint);
			Normalize(m_pts2D, m_nCountOfPoint, m_rectArea);
			UpdateBorder();		

			SvgEnd();
			return true;
		}
		/// <summary>
		/// 解析SVG中Point3Ds数据
		/// </summary>
		/// <param name="sPoints"></param>
		protected void ParsePoint3DsData(string sPoints)
		{
			string s=sPoints;
			s=s.Trim();
			// Expects space-separated "x,y,z" triples, for example "1,2,3 4,5,6". Empty tokens
			// from repeated spaces are skipped.
			string[] tokens=s.Split(' ');
			ArrayList list=new ArrayList();
			foreach(string token in tokens)
			{
				string coords=token.Trim();
				if(coords=="")
					continue;
				// x is the text before the first comma and z is the text after the last comma. A
				// token with fewer than two commas makes a Substring call throw.
				int firstcomma=coords.IndexOf(',');
				int lastcomma=coords.LastIndexOf(',');
				string x=coords.Substring(0,firstcomma);
				string y=coords.Substring(firstcomma+1,lastcomma-firstcomma-1);
				string z=coords.Substring(lastcomma+1,coords.Length-lastcomma-1);
                
				float fx=SvgDoc.ParseFloat(x,SvgElement.localFormatProvider);
				float fy=SvgDoc.ParseFloat(y,SvgElement.localFormatProvider);
				float fz=SvgDoc.ParseFloat(z,SvgElement.localFormatProvider);
				Point3d pt=new Point3d(fx,fy,fz);
				list.Add(pt);
			}
			int sizepts=list.Count;
			// The point array is resized to exactly the parsed count.
			pts=new Point3d[sizepts];
			for(int i=0;i<sizepts;i++)
			{
				pts[i]=(Point3d)list[i];
			}
		}
		#endregion

		#region operation
		/// <summary>
		/// 获得操作基本对象
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public override SvgOperation GetOperation(SvgOperation.OperationType type)
		{
			SvgOperation oper=base.GetOperation(type);
			// Snapshot operations, and any type not handled below, return the base operation
			// unchanged.
			if(type==SvgOperation.OperationType.OperationType_SnapShot)
				return oper;
			switch(type)
			{
				case SvgOperation.OperationType.OperationType_Create:
					SvgOperationCreate op1=new SvgOperationCreate(type,this);//新建操作
					op1.ptInitStretch=this.m_ptInitStretchCurrent;
					oper=op1;
					break;
				case SvgOperation.OperationType.OperationType_Move://移动操作
					SvgOperationMove op2=new SvgOperationMove(type,this);
					op2.m_nXCenter=m_nXCenter;
					op2.m_nYCenter=m_nYCenter;
					oper=op2;
					break;
				case SvgOperation.OperationType.OperationType_Rotate://旋转操作
					SvgOperationRotate op3=new SvgOperationRotate(type,this);
					op3.m_nRotateAngle=this.m_nRotateAngle;
					// Stores the last 3D drag vector. Replay uses (0,0) to mean a plain 2D
					// rotation.
					op3.m_dx=m_Point3D.X;op3.m_dy=m_Point3D.Y;
					oper=op3;
					break;
				case SvgOperation.OperationType.OperationType_Stretch://形变
					// Only the current drag point is recorded. Replay re-runs SvgStretch from that
					// point.
					SvgOperationStretch op4=new SvgOperationStretch(type,this,0,0);
					op4.point=this.m_ptStretchCurrent;
					oper=op4;
					break;
			}
			return oper;
		}
		/// <summary>
		/// 重绘
		/// </summary>
		/// <param name="panel"></param>
		/// <param name="oper"></param>
		public override void Replay(System.Windows.Forms.Panel panel,SvgOperation oper)
		{
			switch(oper.operationtype)
			{
				case SvgOperation.OperationType.OperationType_Create:
					SvgOperationCreate oper1=(SvgOperationCreate)oper;
					this.m_ptInitStretchCurrent=oper1.ptInitStretch;
					// Replays creation by running the initial stretch from the recorded point and
					// then ending the operation.
					this.SvgStretchInit(this.m_ptInitStretchCurrent);
					this.SvgEnd();
					break;
				case SvgOperation.OperationType.OperationType_Rotate:
					SvgOperationRotate oper3=(SvgOperationRotate)oper;
					this.m_bRotated=oper3.m_bRotated;
					this.m_nRotateAngle=oper3.m_nRotateAngle;
					// A zero drag vector sends the replay to the base 2D rotation. Otherwise the
					// 3D rotate step is re-applied once.
					if(oper3.m_dx==0&&oper3.m_dy==0)
						base.Replay(panel,oper);
					else
						this.Svg3DRotate((int)oper3.m_dx,(int)oper3.m_dy);
					// Blocks the calling thread for 30 ms after each replayed rotate or stretch
					// step.
					System.Threading.Thread.Sleep(30);
				break;
				case SvgOperation.OperationType.OperationType_Stretch:
					SvgOperationStretch oper4=(SvgOperationStretch)oper;
					this.m_ptStretchCurrent=oper4.point;
					this.SvgStretch(m_ptStretchCurrent);
					System.Threading.Thread.Sleep(30);
					break;
				default:
					base.Replay(panel,oper);
					break;

			}
		}
		#endregion
	} 
}
