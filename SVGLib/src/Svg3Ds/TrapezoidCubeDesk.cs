/*
 * Models a box-like 3D shape whose top face is a smaller rectangle inset over its base; it is
 * projected to 2D, drawn, hit-tested and saved as SVG attributes. The constructors build eleven 3D
 * points and store them as text in Point3Ds. FinishEleAttr then does four things: it parses that
 * text and the position attributes back, projects the points through the camera set in Init, and
 * normalizes the first eight into m_pts2D. DrawShape and setCurPoint rebuild the six faces from
 * m_pts2D, so FinishEleAttr must have run before either. SvgEnd and GetModifiableAttributes write
 * the state back to attributes, and SetModifiableAttributes reads that string layout and reruns
 * FinishEleAttr.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using SVGLib._3DBaseDate;
using System.Windows.Forms;
using System.ComponentModel;

namespace SVGLib.Svg3Ds
{
	/// <summary>
	/// 四方台对象
	/// </summary>
    public class TrapezoidCubeDesk : Shape3d
    {
        /// <summary>
        /// Per-face fill colors, indexed like the faces in DrawShape. DrawShape reloads them from
        /// FillColor1 to FillColor6 on every call, so the values written in the parameterless
        /// constructor only last until the first draw.
        /// </summary>
        private Color[] clrs = new Color[6];
        public ColorDialog m_cFillColor = new ColorDialog();

        #region 四方台的属性列表
        /// <summary>
        /// Each FillColor property is its own SVG attribute and colors one face. FillColor1 is face
        /// 0, the base quad of points 0 to 3. FillColor6 is face 5, the top quad of points 4 to 7.
        /// Transparent, the default set in Init, means the face is left unfilled.
        /// </summary>
        [Category("填充3d图形面的颜色"), DisplayName("3d图形面的颜色"), Description("3d图形面的颜色")]
        public Color FillColor1
        {
            get
            {
                return GetAttributeColorValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor1);
            }
            set
            {
                SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor1, value);
            }
        }
        [Category("填充3d图形面的颜色"), DisplayName("3d图形面的颜色"), Description("3d图形面的颜色")]
        public Color FillColor2
        {
            get
            {
                return GetAttributeColorValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor2);
            }
            set
            {
                SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor2, value);
            }
        }
        [Category("填充3d图形面的颜色"), DisplayName("3d图形面的颜色"), Description("3d图形面的颜色")]
        public Color FillColor3
        {
            get
            {
                return GetAttributeColorValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor3);
            }
            set
            {
                SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor3, value);
            }
        }
        [Category("填充3d图形面的颜色"), DisplayName("3d图形面的颜色"), Description("3d图形面的颜色")]
        public Color FillColor4
        {
            get
            {
                return GetAttributeColorValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor4);
            }
            set
            {
                SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor4, value);
            }
        }
        [Category("填充3d图形面的颜色"), DisplayName("3d图形面的颜色"), Description("3d图形面的颜色")]
        public Color FillColor5
        {
            get
            {
                return GetAttributeColorValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor5);
            }
            set
            {
                SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor5, value);
            }
        }
        [Category("填充3d图形面的颜色"), DisplayName("3d图形面的颜色"), Description("3d图形面的颜色")]
        public Color FillColor6
        {
            get
            {
                return GetAttributeColorValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor6);
            }
            set
            {
                SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor6, value);
            }
        }
        #endregion
        //计算三维对象各个点的坐标位置(以三维坐标系的坐标为坐标系)

        protected override void InitPoints(float a, float b, float c)
        {
            // The center is the middle of the bounding box of base and top. With the default sizes
            // 100, 100, 30 it is (50, 50, 15).
            center = new Point3d(a / 2, b / 2, c / 2);


            // The base is the a-by-b rectangle lying at z = 0, with corners in order around the
            // rectangle.
            pts[0] = new Point3d(0, 0, 0);
            pts[1] = new Point3d(a, 0, 0);
            pts[2] = new Point3d(a, b, 0);
            pts[3] = new Point3d(0, b, 0);

            // The top is the same rectangle shrunk by a fifth of each side and raised to height c.
            // For 100, 100, 30 its corners are (20,20,30), (80,20,30), (80,80,30) and (20,80,30).
            pts[4] = new Point3d(a / 5, b /5, c);
            pts[5] = new Point3d(a - a / 5, b / 5, c);
            pts[6] = new Point3d(a - a / 5, b - b / 5, c);
            pts[7] = new Point3d(a / 5, b - b / 5, c);
            // Points 8 to 10 lie on the x, y and z axes at twice each size. For the defaults they
            // are (200,0,0), (0,200,0) and (0,0,60).
            pts[8] = new Point3d(2 * a, 0, 0);
            pts[9] = new Point3d(0, 2 * b, 0);
            pts[10] = new Point3d(0, 0, 2 * c);
        }


        /// <summary>
        /// Chains to the sized constructor with 100 by 100 by 30, then marks all six cached face
        /// colors as transparent.
        /// </summary>
        public TrapezoidCubeDesk(SvgDoc doc)
			: this(doc, 100, 100, 30)
		{
            clrs[0] = Color.Transparent;
            clrs[1] = Color.Transparent;
            clrs[2] = Color.Transparent;
            clrs[3] = Color.Transparent;
            clrs[4] = Color.Transparent;
            clrs[5] = Color.Transparent;
        }
		public TrapezoidCubeDesk(SvgDoc doc, double a, double b, double c)
			:base(doc)
		{
            // Init runs before InitPoints and before Point3Ds is assigned, so the element name,
            // camera and attribute list are in place when the points are written.
            Init();
            InitPoints((float)a, (float)b, (float)c);   //设置点的坐标

            double x, y, z;
            string strPoint3Ds = "";
            // Each point becomes "x,y,z" with two decimals using localFormatProvider, and points
            // are joined by single spaces. Trim drops the trailing space, so two points give
            // "0.00,0.00,0.00 100.00,0.00,0.00".
            for (int i = 0; i < pts.Length; i++)
            {
                x = pts[i].X;
                y = pts[i].Y;
                z = pts[i].Z;
                strPoint3Ds += x.ToString("f2", localFormatProvider) + "," + y.ToString("f2", localFormatProvider) + "," + z.ToString("f2", localFormatProvider) + " ";
            }
            strPoint3Ds = strPoint3Ds.Trim();

            Point3Ds = strPoint3Ds;
        }

        private void Init()
        {
            m_strElementName = "TrapezoidCubeDesk";
            m_strElementFriendName = "四方台";
            m_ElementType = SvgElement.SvgElementType.typeTrapezoidCubeDesk;

            // The camera is placed far along the negative z axis; FinishEleAttr projects pts
            // through it to get m_pts2D.
            ad = new Camera();
            ad.Location = new Point3d(0, 0, -1000000);

            // Only the eight corners are normalized and used for faces and edges. Points 8 to 10
            // are projected but kept out of the bounding rectangle and the normalization.
            m_nCountOfPoint = 8;
            initLink();
            // Geometry attributes start empty (null), while the six face colors default to
            // transparent, which DrawShape treats as unfilled.
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DPoints, null);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_X, null);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Y, null);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Width, null);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Height, null);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_RX, null);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_RY, null);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor1, Color.Transparent);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor2, Color.Transparent);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor3, Color.Transparent);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor4, Color.Transparent);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor5, Color.Transparent);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor6, Color.Transparent);
        }

        //画图形：目前还没实现三位效果图，只实现直接投影图
        public override void DrawShape(Graphics g)
        {
            //底色
            clrs[0] = FillColor1;
            // The six face colors are read from their attributes into clrs on each draw, so colors
            // changed by setCurPoint or SetModifiableAttributes show on the next paint.
            clrs[1] = FillColor2;
            clrs[2] = FillColor3;
            clrs[3] = FillColor4;
            clrs[4] = FillColor5;
            clrs[5] = FillColor6;
            // With MatrixOrder.Append the three steps apply in order. A shape-centered point is
            // shifted by the center's offset from the rotation center, rotated about the origin,
            // then moved by the rotation center. For example, with center (150,100) and rotation
            // center (100,100), the local origin goes to (50,0), is rotated, and ends up relative
            // to (100,100).
            if (m_bRotated)
            {
                //先移动到旋转中心
                g.TranslateTransform(m_nXCenter - m_nXRotateCenter, m_nYCenter - m_nYRotateCenter, System.Drawing.Drawing2D.MatrixOrder.Append);
                g.RotateTransform(m_nRotateAngle, System.Drawing.Drawing2D.MatrixOrder.Append);
                //还原为原坐标系
                g.TranslateTransform(m_nXRotateCenter, m_nYRotateCenter, System.Drawing.Drawing2D.MatrixOrder.Append);
            }
            else
            {
                //先移动到固定的中心位置
                g.TranslateTransform(m_nXCenter, m_nYCenter, System.Drawing.Drawing2D.MatrixOrder.Append);
            }
            // The extra translation is appended after placement and rotation, so it moves the
            // already rotated shape.
            if (m_bTranslated)
            {
                g.TranslateTransform(m_nXTranslateDist, m_nYTranslateDist, System.Drawing.Drawing2D.MatrixOrder.Append);
            }
            PointF pt = TranslatePointToCenter(mCurPoint);

            //绘图
            //图形由8个点ABCDEFGH画成，按顺时针方向： ABCD ADHE EHGF FGCB CDHG ABFE
            PointF[][] pts = new PointF[6][];
            // Face corner lists, indexed 0 to 5 as in clrs and FillColor1-6. Vector.IsClockwise
            // tests the corner order of each list, so reordering a list flips whether that face is
            // treated as visible.
            pts[0] = new PointF[] { m_pts2D[0], m_pts2D[1], m_pts2D[2], m_pts2D[3] };
            pts[1] = new PointF[] { m_pts2D[5], m_pts2D[1], m_pts2D[0], m_pts2D[4] };
            pts[2] = new PointF[] { m_pts2D[1], m_pts2D[5], m_pts2D[6], m_pts2D[2] };
            pts[3] = new PointF[] { m_pts2D[2], m_pts2D[6], m_pts2D[7], m_pts2D[3] };
            pts[4] = new PointF[] { m_pts2D[3], m_pts2D[7], m_pts2D[4], m_pts2D[0] };
            pts[5] = new PointF[] { m_pts2D[4], m_pts2D[7], m_pts2D[6], m_pts2D[5] };
            GraphicsPath[] gp = new GraphicsPath[6];
            for (int i = 0; i < 6; i++)
                gp[i] = new GraphicsPath();
            // Each path traces the same four corners as the matching list in pts and closes back
            // to its first corner; these paths are what gets filled.
            gp[0].AddLine(m_pts2D[0], m_pts2D[1]);
            gp[0].AddLine(m_pts2D[1], m_pts2D[2]);
            gp[0].AddLine(m_pts2D[2], m_pts2D[3]);
            gp[0].AddLine(m_pts2D[3], m_pts2D[0]);

            gp[1].AddLine(m_pts2D[5], m_pts2D[1]);
            gp[1].AddLine(m_pts2D[1], m_pts2D[0]);
            gp[1].AddLine(m_pts2D[0], m_pts2D[4]);
            gp[1].AddLine(m_pts2D[4], m_pts2D[5]);

            gp[2].AddLine(m_pts2D[1], m_pts2D[5]);
            gp[2].AddLine(m_pts2D[5], m_pts2D[6]);
            gp[2].AddLine(m_pts2D[6], m_pts2D[2]);
            gp[2].AddLine(m_pts2D[2], m_pts2D[1]);

            gp[3].AddLine(m_pts2D[2], m_pts2D[6]);
            gp[3].AddLine(m_pts2D[6], m_pts2D[7]);
            gp[3].AddLine(m_pts2D[7], m_pts2D[3]);
            gp[3].AddLine(m_pts2D[3], m_pts2D[2]);

            gp[4].AddLine(m_pts2D[3], m_pts2D[7]);
            gp[4].AddLine(m_pts2D[7], m_pts2D[4]);
            gp[4].AddLine(m_pts2D[4], m_pts2D[0]);
            gp[4].AddLine(m_pts2D[0], m_pts2D[3]);

            gp[5].AddLine(m_pts2D[4], m_pts2D[7]);
            gp[5].AddLine(m_pts2D[7], m_pts2D[6]);
            gp[5].AddLine(m_pts2D[6], m_pts2D[5]);
            gp[5].AddLine(m_pts2D[5], m_pts2D[4]);


            //利用 虚线 画出您无法看到的部分，各棱的法线方向的点

            PointF[][] line = new PointF[12][];
            // The twelve edges: four of the base, four of the top, and four slanted sides joining
            // base corner k to top corner k+4.
            line[0] = new PointF[] { m_pts2D[0], m_pts2D[1] };
            line[1] = new PointF[] { m_pts2D[1], m_pts2D[2] };
            line[2] = new PointF[] { m_pts2D[2], m_pts2D[3] };
            line[3] = new PointF[] { m_pts2D[3], m_pts2D[0] };
            line[4] = new PointF[] { m_pts2D[1], m_pts2D[5] };
            line[5] = new PointF[] { m_pts2D[4], m_pts2D[5] };
            line[6] = new PointF[] { m_pts2D[0], m_pts2D[4] };
            line[7] = new PointF[] { m_pts2D[2], m_pts2D[6] };
            line[8] = new PointF[] { m_pts2D[5], m_pts2D[6] };
            line[9] = new PointF[] { m_pts2D[6], m_pts2D[7] };
            line[10] = new PointF[] { m_pts2D[3], m_pts2D[7] };
            line[11] = new PointF[] { m_pts2D[4], m_pts2D[7] };
            // ptAdjoin[i] names the two faces that share edge i; for example, edge 0 (points 0-1)
            // lies on face 0, the base, and on face 1. An edge is drawn solid when either of its
            // faces passes IsClockwise, and dashed when neither does.
            int[][] ptAdjoin = new int[12][];
            ptAdjoin[0] = new int[] { 0, 1 };
            ptAdjoin[1] = new int[] { 0, 2 };
            ptAdjoin[2] = new int[] { 0, 3 };
            ptAdjoin[3] = new int[] { 0, 4 };
            ptAdjoin[4] = new int[] { 1, 2 };
            ptAdjoin[5] = new int[] { 1, 5 };
            ptAdjoin[6] = new int[] { 1, 4 };
            ptAdjoin[7] = new int[] { 2, 3 };
            ptAdjoin[8] = new int[] { 2, 5 };
            ptAdjoin[9] = new int[] { 3, 5 };
            ptAdjoin[10] = new int[] { 3, 4 };
            ptAdjoin[11] = new int[] { 4, 5 };

            //画几何图形的边框的线
            Pen pen = new Pen(lineColor);
            // Round caps close the small gaps where edges meet at corners.
            pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            //画矩形区域
            Color fillColor = Color.FromArgb(m_nFillOpacity, Fill);
            Brush brush = new SolidBrush(fillColor);

            for (int i = 0; i < 6; i++)
            {
                // A face is filled only when its corner order tests clockwise and its color is not
                // transparent; every other face stays empty.
                if (Vector.IsClockwise(pts[i][0], pts[i][1], pts[i][2], pts[i][3]))
                {
                    if (clrs[i] != Color.Transparent)
                    {
                        Brush b = new SolidBrush(clrs[i]);
                        g.FillPath(b, gp[i]);
                        b.Dispose();
                    }
                }
            }
            brush.Dispose();
            for (int i = 0; i < 6; i++)
                gp[i].Dispose();


            // Hidden edges are drawn dashed first, so the solid visible edges drawn by the next
            // loop paint over them where they overlap.
            for (int i = 0; i < 12; i++)
            {
                // An endpoint equal to (Single.MaxValue, Single.MaxValue) marks a point with no
                // usable projection, and any edge touching one is skipped in both loops.
                bool bTag = false;
                for (int j = 0; j < 2; j++)
                    if (line[i][j] == new PointF(Single.MaxValue, Single.MaxValue))   //不画无效的线
                    {
                        bTag = true;
                        break;
                    }
                if (bTag)
                    continue;
                if (Vector.IsClockwise(pts[ptAdjoin[i][0]][0], pts[ptAdjoin[i][0]][1], pts[ptAdjoin[i][0]][2], pts[ptAdjoin[i][0]][3])
                    || Vector.IsClockwise(pts[ptAdjoin[i][1]][0], pts[ptAdjoin[i][1]][1], pts[ptAdjoin[i][1]][2], pts[ptAdjoin[i][1]][3]))
                    continue;
                // Dashed edges use the stroke color with its red channel inverted, so an opaque
                // black stroke gives opaque red. Width is not set in this loop, so every dashed
                // edge keeps the width 1 from the Pen constructor.
                pen.Color = Color.FromArgb(Stroke.A, 255 - Stroke.R, Stroke.G, Stroke.B);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                g.DrawLine(pen, line[i][0], line[i][1]);
            }
            for (int i = 0; i < 12; i++)
            {
                bool bTag = false;
                for (int j = 0; j < 2; j++)
                    if (line[i][j] == new PointF(Single.MaxValue, Single.MaxValue))   //不画无效的线
                    {
                        bTag = true;
                        break;
                    }
                if (bTag)
                    continue;
                if (Vector.IsClockwise(pts[ptAdjoin[i][0]][0], pts[ptAdjoin[i][0]][1], pts[ptAdjoin[i][0]][2], pts[ptAdjoin[i][0]][3])
                    || Vector.IsClockwise(pts[ptAdjoin[i][1]][0], pts[ptAdjoin[i][1]][1], pts[ptAdjoin[i][1]][2], pts[ptAdjoin[i][1]][3]))
                {
                    // The pen is shared with the dashed pass, so color, width and dash style are
                    // all set again here for the visible edges.
                    pen.Color = Stroke;
                    pen.Width = m_nStrokeWidth;
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    g.DrawLine(pen, line[i][0], line[i][1]);
                }
            }
            pen.Dispose();

            // Mapping the origin through the final transform gives the shape's center in device
            // coordinates. This must happen before ResetTransform clears the matrix.
            PointF[] pts1 = new PointF[1];
            pts1[0].X = pts1[0].Y = 0;
            using (Matrix mtx = g.Transform)
                mtx.TransformPoints(pts1);
            m_nXRealCenter = pts1[0].X;
            m_nYRealCenter = pts1[0].Y;
            // Resetting leaves g untransformed for whatever is drawn next. mCurPoint is parked at
            // (100000000, 100000000), far outside any normal drawing area.
            g.ResetTransform();
            mCurPoint.X = 100000000;
            mCurPoint.Y = 100000000;
        }

        //将点击位置所在的可见面填充为当前填充色
        public override void setCurPoint(Point pt)
        {
            // The click is converted by TranslatePointToCenter before it is tested against the
            // face paths. Those paths are built from m_pts2D without the Graphics transform that
            // DrawShape uses.
            mCurPoint = pt;
            PointF ptF = TranslatePointToCenter(mCurPoint);

            //图形用8个点ABCDEFGH画成
            //按顺时针方向： ABCD ADHE EHGF FGCB CDHG ABFE
            PointF[][] pts = new PointF[6][];
            pts[0] = new PointF[] { m_pts2D[0], m_pts2D[1], m_pts2D[2], m_pts2D[3] };
            pts[1] = new PointF[] { m_pts2D[5], m_pts2D[1], m_pts2D[0], m_pts2D[4] };
            pts[2] = new PointF[] { m_pts2D[1], m_pts2D[5], m_pts2D[6], m_pts2D[2] };
            pts[3] = new PointF[] { m_pts2D[2], m_pts2D[6], m_pts2D[7], m_pts2D[3] };
            pts[4] = new PointF[] { m_pts2D[3], m_pts2D[7], m_pts2D[4], m_pts2D[0] };
            pts[5] = new PointF[] { m_pts2D[4], m_pts2D[7], m_pts2D[6], m_pts2D[5] };
            GraphicsPath[] gp = new GraphicsPath[6];
            for (int i = 0; i < 6; i++)
                gp[i] = new GraphicsPath();
            gp[0].AddLine(m_pts2D[0], m_pts2D[1]);
            gp[0].AddLine(m_pts2D[1], m_pts2D[2]);
            gp[0].AddLine(m_pts2D[2], m_pts2D[3]);
            gp[0].AddLine(m_pts2D[3], m_pts2D[0]);

            gp[1].AddLine(m_pts2D[5], m_pts2D[1]);
            gp[1].AddLine(m_pts2D[1], m_pts2D[0]);
            gp[1].AddLine(m_pts2D[0], m_pts2D[4]);
            gp[1].AddLine(m_pts2D[4], m_pts2D[5]);

            gp[2].AddLine(m_pts2D[1], m_pts2D[5]);
            gp[2].AddLine(m_pts2D[5], m_pts2D[6]);
            gp[2].AddLine(m_pts2D[6], m_pts2D[2]);
            gp[2].AddLine(m_pts2D[2], m_pts2D[1]);

            gp[3].AddLine(m_pts2D[2], m_pts2D[6]);
            gp[3].AddLine(m_pts2D[6], m_pts2D[7]);
            gp[3].AddLine(m_pts2D[7], m_pts2D[3]);
            gp[3].AddLine(m_pts2D[3], m_pts2D[2]);

            gp[4].AddLine(m_pts2D[3], m_pts2D[7]);
            gp[4].AddLine(m_pts2D[7], m_pts2D[4]);
            gp[4].AddLine(m_pts2D[4], m_pts2D[0]);
            gp[4].AddLine(m_pts2D[0], m_pts2D[3]);

            gp[5].AddLine(m_pts2D[4], m_pts2D[7]);
            gp[5].AddLine(m_pts2D[7], m_pts2D[6]);
            gp[5].AddLine(m_pts2D[6], m_pts2D[5]);
            gp[5].AddLine(m_pts2D[5], m_pts2D[4]);

            // A face takes the current Fill color when it passes the same IsClockwise test as in
            // DrawShape and its path contains the point. Hidden faces are never recolored, and a
            // point on a shared border can recolor more than one face.
            for (int i = 0; i < 6; i++)
            {
                if (Vector.IsClockwise(pts[i][0], pts[i][1], pts[i][2], pts[i][3]))
                    if (gp[i].IsVisible(ptF))
                    {
                        Color color = Color.Transparent;
                        color = Fill;
                        // The face index maps one-to-one to FillColor1 to FillColor6. Setting the
                        // property writes the attribute that the next DrawShape copies into clrs.
                        switch (i)
                        {
                            case 0: FillColor1 = color;
                                break;
                            case 1: FillColor2 = color;
                                break;
                            case 2: FillColor3 = color;
                                break;
                            case 3: FillColor4 = color;
                                break;
                            case 4: FillColor5 = color;
                                break;
                            case 5: FillColor6 = color;
                                break;
                        }
                    }
            }
            // The six paths are only needed for this hit test and are disposed before returning.
            for (int i = 0; i < 6; i++)
                gp[i].Dispose();
        }//end of Function:setCurPoint(Point pt)
        public override bool SvgEnd()
        {
            // The live center, rotation and size become the baseline (*0) values, and the top-left
            // corner is derived from them. For example, center (150, 100) with size 100 by 60
            // gives X 100 and Y 70.
            m_nXCenter0 = m_nXCenter;
            m_nYCenter0 = m_nYCenter;
            m_nXRotateCenter0 = m_nXRotateCenter;
            m_nYRotateCenter0 = m_nYRotateCenter;
            m_nRotateAngle0 = m_nRotateAngle;
            nWidth0 = nWidth;
            nHeight0 = nHeight;
            xPos = m_nXCenter0 - nWidth0 / 2;
            yPos = m_nYCenter0 - nHeight0 / 2;
            double x, y, z;
            string strPoint3Ds = "";
            // Points are serialized the same way as in the sized constructor, so Point3Ds reflects
            // the current pts.
            for (int i = 0; i < pts.Length; i++)
            {
                x = pts[i].X;
                y = pts[i].Y;
                z = pts[i].Z;
                strPoint3Ds += x.ToString("f2", localFormatProvider) + "," + y.ToString("f2", localFormatProvider) + "," + z.ToString("f2", localFormatProvider) + " ";
            }
            strPoint3Ds = strPoint3Ds.Trim();

            Point3Ds = strPoint3Ds;
            // All values are written with two decimals, and RX/RY take the live rotation center.
            // SetTransformData then refreshes the transform attribute before the base class
            // finishes.
            X = xPos.ToString("f2", localFormatProvider);
            Y = yPos.ToString("f2", localFormatProvider);
            Width = nWidth0.ToString("f2", localFormatProvider);
            Height = nHeight0.ToString("f2", localFormatProvider);
            RX = m_nXRotateCenter.ToString("f2", localFormatProvider);
            RY = m_nYRotateCenter.ToString("f2", localFormatProvider);
            SetTransformData();
            base.SvgEnd();
            return true;
        }

        public override void FinishEleAttr()
        {
            // The base call runs first, then Point3Ds is parsed into pts. The projection near the
            // end of this method depends on pts being refreshed here.
            base.FinishEleAttr();
            ParsePoint3DsData(Point3Ds);
            //判断elem是否有x属性，有子串转换为xPos坐标
            if (X.Length > 0)
            {
                xPos = SvgDoc.ParseFloat(X, localFormatProvider);
            }
            //判断elem是否有y属性，有子串转换为yPos坐标
            if (Y.Length > 0)
            {
                yPos = SvgDoc.ParseFloat(Y, localFormatProvider);
            }
            //判断elem是否有width属性，有子串转换为nWidth
            if (Width.Length > 0)
            {
                // A width of "100%", compared case-insensitively, maps to a fixed 800, and a
                // height of "100%" maps to 620 the same way. Any other text is parsed as a number.
                if (string.Compare(Width, "100%", true) == 0)
                {
                    nWidth = 800;
                }
                else
                {
                    nWidth = SvgDoc.ParseFloat(Width, localFormatProvider);
                }
            }
            //判断elem是否有height属性，有子串转换为nHeight
            if (Height.Length > 0)
            {
                if (string.Compare(Height, "100%", true) == 0)
                {
                    nHeight = 620;
                }
                else
                {
                    nHeight = SvgDoc.ParseFloat(Height, localFormatProvider);
                }
            }
            //判断elem是否有RX属性，有子串转换为nXRotate坐标
            if (RX.Length > 0)
            {
                m_nXRotateCenter = SvgDoc.ParseFloat(RX, localFormatProvider);
            }
            //判断elem是否有RY属性，有子串转换为nYRotate坐标
            if (RY.Length > 0)
            {
                m_nYRotateCenter = SvgDoc.ParseFloat(RY, localFormatProvider);
            }
            //判断elem是否有transform属性，有则转化为移动、旋转或缩放坐标
            ParseTransformData(Transform);
            // When the root asks for conversion, y values are scaled by the y ratio, and x values
            // by the x ratio around an offset of m_nXDiff. The formula x * r + (d * r - d) equals
            // (x + d) * r - d, so with r = 2 and d = 10, x = 50 becomes 110. The scaled values are
            // also written back to X, Y, Width, Height, RX and RY.
            if (m_doc.GetSvgRoot() != null && m_doc.GetSvgRoot().m_bConvert)
            {  //修改转换
                float fXRatio = m_doc.GetSvgRoot().m_nXRatio;
                float fYRatio = m_doc.GetSvgRoot().m_nYRatio;
                m_nXCenter = m_nXCenter * fXRatio + (m_nXDiff * fXRatio - m_nXDiff);
                m_nYCenter = m_nYCenter * fYRatio;
                m_nXRotateCenter = m_nXRotateCenter * fXRatio + (m_nXDiff * fXRatio - m_nXDiff);
                m_nYRotateCenter = m_nYRotateCenter * fYRatio;
                nWidth = nWidth * fXRatio;
                nHeight = nHeight * fYRatio;
                xPos = xPos * fXRatio + (m_nXDiff * fXRatio - m_nXDiff);
                yPos = yPos * fYRatio;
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
            // The center is recomputed from the top-left corner and size on every call, replacing
            // the value scaled above. For example, X 100 with width 100 gives 150.
            m_nXCenter = xPos + nWidth / 2;
            m_nYCenter = yPos + nHeight / 2;
            m_nXCenter0 = m_nXCenter;
            m_nYCenter0 = m_nYCenter;
            //如果没有定义旋转中心，那么旋转中心为控件的中心
            if (RX.Length == 0 && RY.Length == 0)
            {
                // Only when both RX and RY are empty does the rotation center fall back to the
                // center. If just one is given, the other keeps its earlier value.
                m_nXRotateCenter = m_nXCenter;
                m_nYRotateCenter = m_nYCenter;
                RX = m_nXRotateCenter.ToString("f2", localFormatProvider);
                RY = m_nYRotateCenter.ToString("f2", localFormatProvider);
            }
            m_nXRotateCenter0 = m_nXRotateCenter;
            m_nYRotateCenter0 = m_nYRotateCenter;
            // All 11 points are projected, but the rectangle and normalization below use only the
            // first eight, so axis points 8 to 10 do not affect the bounds.
            m_pts2D = ad.GetProjection(pts, 11);   //将三维投影然后归一化化

            //计算出覆盖多边形的最小的矩形区域
            m_rectArea = FromPoints(m_pts2D, 8);
            //将回执的区域进行归一化化
            Normalize(m_pts2D, m_nCountOfPoint, m_rectArea);
            //更新边框的坐标点
            UpdateBorder();
        }
        
        //判断选中的点是否在该几何图形的可编辑的点
        public override PointPosition SearchPoint(PointF point)
        {
            // While selected, hit testing is left to the base class. Otherwise, with no fill and
            // no base hit, only a band near the edge of the width-by-height box selects. For width
            // 100 a point counts when |x| > 44, which also takes in points outside the box. A
            // filled shape returns the base result unchanged.
            if (m_bSelected)
                return base.SearchPoint(point);
            PointPosition pos = base.SearchPoint(point);
            PointF p = TranslatePointToCenter(point);
            if (pos == PointPosition.ppUndefined && Fill == Color.Transparent)
                if ((System.Math.Abs(p.X) > nWidth / 2 - 6) || (System.Math.Abs(p.Y) > nHeight / 2 - 6))
                    return PointPosition.ppSelect;
                else
                    return PointPosition.ppUndefined;
            else
                return pos;
        }
        public override string GetModifiableAttributes()
        {
            // The string has three parts separated by ':'. First comes the transform. Then come 15
            // space-separated values: X, Y, Width, Height, RX, RY, six face colors as ARGB
            // integers, Fill, Stroke and StrokeWidth. Last comes Point3Ds. SetModifiableAttributes
            // reads exactly this layout.
            string strRes = Transform;
            strRes += ":";
            strRes = strRes + X + " ";
            strRes = strRes + Y + " ";
            strRes = strRes + Width + " ";
            strRes = strRes + Height + " ";
            strRes = strRes + RX + " ";
            strRes = strRes + RY + " ";
            strRes = strRes + FillColor1.ToArgb().ToString() + " ";
            strRes = strRes + FillColor2.ToArgb().ToString() + " ";
            strRes = strRes + FillColor3.ToArgb().ToString() + " ";
            strRes = strRes + FillColor4.ToArgb().ToString() + " ";
            strRes = strRes + FillColor5.ToArgb().ToString() + " ";
            strRes = strRes + FillColor6.ToArgb().ToString() + " ";
            if (Fill == Color.Transparent)
            {
                // A transparent fill is written as the color's name rather than as an integer;
                // SetModifiableAttributes recognizes it by that prefix.
                strRes = strRes + Color.Transparent.Name + " ";
            }
            else
            {
                strRes = strRes + Fill.ToArgb().ToString() + " ";
            }
            strRes = strRes + Stroke.ToArgb().ToString() + " ";
            strRes = strRes + StrokeWidth + ":";
            strRes = strRes + Point3Ds;
            return strRes;
        }
        public override void SetModifiableAttributes(string attr)  //修改图形的绘制的属性
        {
            // Exactly three parts are required, so any ':' inside the transform or point text
            // makes the whole call return without changes.
            string[] strAttr1 = attr.Split(':');
            if (strAttr1.Length != 3)
                return;
            // The transform is applied before the value count is checked. A string with fewer than
            // 15 values still changes Transform, then returns without touching the rest.
            ParseTransformData(strAttr1[0]);
            Transform = strAttr1[0];
            string[] strAttr2 = strAttr1[1].Split(' ');
            if (strAttr2.Length < 15)
                return;
            X = strAttr2[0];
            Y = strAttr2[1];
            Width = strAttr2[2];
            Height = strAttr2[3];
            RX = strAttr2[4];
            RY = strAttr2[5];
            // Colors go through Int32.Parse, which throws on non-integer text. Malformed input
            // therefore raises an exception after the earlier fields have already been assigned.
            FillColor1 = Color.FromArgb(System.Int32.Parse(strAttr2[6]));
            FillColor2 = Color.FromArgb(System.Int32.Parse(strAttr2[7]));
            FillColor3 = Color.FromArgb(System.Int32.Parse(strAttr2[8]));
            FillColor4 = Color.FromArgb(System.Int32.Parse(strAttr2[9]));
            FillColor5 = Color.FromArgb(System.Int32.Parse(strAttr2[10]));
            FillColor6 = Color.FromArgb(System.Int32.Parse(strAttr2[11]));
            if (strAttr2[12].StartsWith(Color.Transparent.Name))
                Fill = Color.Transparent;
            else
                Fill = Color.FromArgb(System.Int32.Parse(strAttr2[12]));
            Stroke = Color.FromArgb(System.Int32.Parse(strAttr2[13]));
            StrokeWidth = (float)SvgDoc.ParseFloat(strAttr2[14], localFormatProvider);
            // FinishEleAttr then rebuilds pts, sizes, centers and the 2D projection from the new
            // attribute values.
            Point3Ds = strAttr1[2];
            FinishEleAttr();
        }
    }
}
