/*
 * Defines a 3D shape element with a rectangular base and an apex, projected by a camera and drawn
 * with a fill colour for each face and dashed hidden edges. The constructors seed the 3D vertices
 * and write them into the Point3Ds attribute. FinishEleAttr parses the string attributes back into
 * numbers, projects the vertices into m_pts2D and sets the bounds. DrawShape then fills the faces
 * whose projected corners are in clockwise order and strokes every edge from m_pts2D. setCurPoint
 * paints the clockwise face under a clicked point with the current Fill, and SvgEnd with the
 * Get/SetModifiableAttributes pair writes the state back as strings.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using SVGLib._3DBaseDate;
using System.Windows.Forms;
using System.ComponentModel;
namespace SVGLib.Svg3Ds
{
    public class TrapezoidCubeCone:Shape3d
    {
        /// <summary>
        /// Face colours are stored in the element's attribute set (attrSpecific_3DColor1 to 6), not
        /// in fields, so they are saved and restored with the other attributes. FillColorN belongs
        /// to face N-1 in the face tables of DrawShape and setCurPoint. Color.Transparent, the
        /// value Init registers, leaves that face unfilled.
        /// </summary>
        [Category("填充3d图形面的颜色")]
        [DisplayName("3d图形面的颜色")]
        [Description("3d图形面的颜色")]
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

        [Category("填充3d图形面的颜色")]
        [DisplayName("3d图形面的颜色")]
        [Description("3d图形面的颜色")]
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
        [Category("填充3d图形面的颜色")]
        [DisplayName("3d图形面的颜色")]
        [Description("3d图形面的颜色")]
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
        [Category("填充3d图形面的颜色")]
        [DisplayName("3d图形面的颜色")]
        [Description("3d图形面的颜色")]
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
        [Category("填充3d图形面的颜色")]
        [DisplayName("3d图形面的颜色")]
        [Description("3d图形面的颜色")]
        public Color FillColor5
        {
            get
            {
                return GetAttributeColorValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor5);
            }
            set
            {
                SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_3DColor5,value);
            }

        }

        [Category("填充3d图形面的颜色")]
        [DisplayName("3d图形面的颜色")]
        [Description("3d图形面的颜色")]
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


        /// <summary>
        /// Scratch copy of the six face colours. It is refreshed from FillColor1 to FillColor6 at
        /// the start of every DrawShape, so the values the one-argument constructor puts here are
        /// replaced before drawing reads them.
        /// </summary>
        private Color[] clrs = new Color[6];
        public ColorDialog m_cFillColor = new ColorDialog();
        /// <summary>
        /// Chains to the four-argument constructor with a 100 by 100 base and height 30. The
        /// vertices and Point3Ds are therefore already built when this body runs, and this body
        /// only resets the scratch colour array.
        /// </summary>
        public TrapezoidCubeCone(SvgDoc doc)
            : this(doc, 100, 100, 30)
        {
            clrs[0] = Color.Transparent;
            clrs[1] = Color.Transparent;
            clrs[2] = Color.Transparent;
            clrs[3] = Color.Transparent;
            clrs[4] = Color.Transparent;
            clrs[5] = Color.Transparent;
        }
        public TrapezoidCubeCone(SvgDoc doc, double a, double b, double c)
            : base(doc)
        {
            // Init runs first so the camera exists and the attribute slots are registered before
            // the vertices are built and written into Point3Ds.
            Init();
            InitPoints((float)a, (float)b, (float)c);
            double x = 0, y = 0, z = 0;
            string points = "";
            for (int i = 0; i < pts.Length; i++)
            {
                x = pts[i].X;
                y = pts[i].Y;
                z = pts[i].Z;
                // Each vertex becomes "x,y,z" with two decimals, separated by spaces, e.g.
                // "0.00,0.00,0.00 100.00,0.00,0.00 ..."; the Trim below removes the trailing
                // space.
                points = points + x.ToString("f2", localFormatProvider) + "," + y.ToString("f2", localFormatProvider) + "," + z.ToString("f2", localFormatProvider) + " ";
            }
            points = points.Trim();
            Point3Ds = points;
        }
        /// <summary>
        /// Sets the element identity, places the camera far out on the negative Z axis and
        /// registers every attribute this element reads or writes. m_nCountOfPoint is 8, so only
        /// the eight shape corners count towards the bounds in FinishEleAttr, not the three extra
        /// points from InitPoints.
        /// </summary>
        private void Init()
        {
            m_strElementName = "TrapezoidCubeCone";
            m_strElementFriendName = "立方锥";
            m_ElementType = SvgElementType.typeTrapezoidCubeCone;
            //相机位置
            ad = new Camera();
            ad.Location = new Point3d(0, 0, -1000000);
            m_nCountOfPoint = 8;
            initLink();
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DPoints, null);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_X, null);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Y, null);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Width, null);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Height, null);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_RX, null);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_RY, null);
            //填充3d图形面的颜色
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor1, Color.Transparent);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor2, Color.Transparent);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor3, Color.Transparent);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor4, Color.Transparent);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor5, Color.Transparent);
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_3DColor6, Color.Transparent);

             }
        /// <summary>
        /// 获取旋转基点
        /// </summary>
        protected override void InitPoints(float a, float b, float c)
        {
            // For a=100, b=100, c=30 this gives centre (50,50,15), base corners (0,0,0),
            // (100,0,0), (100,100,0) and (0,100,0), and the apex (50,50,30) repeated in slots 4 to
            // 7. Repeating the apex lets the face and edge tables in DrawShape index eight corners
            // like a box. Slots 8 to 10 lie at twice the size along each axis; they are projected
            // with the rest but kept out of the bounds.
            center = new Point3d(a / 2, b / 2, c / 2);
            // 0, 0, 0
            pts[0] = new Point3d(0, 0, 0);
            // a, 0, 0,
            pts[1] = new Point3d(a, 0, 0);
            //a, b, 0
            pts[2] = new Point3d(a, b, 0);
            //0, b, 0,
            pts[3] = new Point3d(0, b, 0);
            // a / 2, b / 2, c
            pts[4] = new Point3d(a / 2, b / 2, c);
            // a / 2, b / 2, c
            pts[5] = new Point3d(a / 2, b / 2, c);
            //a / 2, b / 2, c
            pts[6] = new Point3d(a / 2, b / 2, c);
            //a / 2, b / 2, c
            pts[7] = new Point3d(a / 2, b / 2, c);

            // 2 * a, 0, 0
            pts[8] = new Point3d(2 * a, 0, 0);
            //0,2 * b, 0 
            pts[9] = new Point3d(0, 2 * b, 0);
            //0, 0, 2*c  
            pts[10] = new Point3d(0, 0, 2 * c);
        }

        /// <summary>
        /// Draws in three passes over the projected points m_pts2D. First it fills the faces, then
        /// it draws dashed edges whose two neighbouring faces are both turned away, then solid
        /// edges with at least one clockwise neighbour, so visible edges land on top. The transform
        /// set up first maps the centre-relative points onto the canvas and is reset at the end.
        /// </summary>
        public override void DrawShape(Graphics g)
        {
            clrs[0] = FillColor1;
            clrs[1] = FillColor2;
            clrs[2] = FillColor3;
            clrs[3] = FillColor4;
            clrs[4] = FillColor5;
            clrs[5] = FillColor6;
            if (m_bRotated)
            {
                //旋转
                //反应顺序,在前面的是先做的处理,所以当他自己描述自己的时候,应该是先平移在旋转
                //但是使用win zoom的镜面思想来考虑,应该是镜面先发生了旋转,在平移的效果
                g.TranslateTransform(m_nXCenter - m_nXRotateCenter, m_nYCenter - m_nYRotateCenter, MatrixOrder.Append);
                // With MatrixOrder.Append the calls apply in the order written: shift so the
                // rotation centre is at the origin, rotate, then shift back. Example: centre
                // (200,100) and rotation centre (150,100) give a first shift of (50,0), a rotation
                // about the origin, then a shift of (150,100).
                g.RotateTransform(m_nRotateAngle, MatrixOrder.Append);//旋转
                g.TranslateTransform(m_nXRotateCenter, m_nYRotateCenter, MatrixOrder.Append);
            }
            else
            {
                // Without rotation, the centre-relative points only need moving to the shape's
                // centre.
                g.TranslateTransform(m_nXCenter, m_nYCenter, MatrixOrder.Append);
            }
            // The extra offset is appended after the rotation, so it moves the shape along canvas
            // axes, not rotated ones.
            if (m_bTranslated)
            {
                g.TranslateTransform(m_nXTranslateDist, m_nYTranslateDist, MatrixOrder.Append);
            }

            PointF p = TranslatePointToCenter((PointF)mCurPoint);
            // Face 0 is the base, and faces 1 to 4 are the sides, each a quad with two apex
            // corners. Face 5 uses only the four apex slots, so it collapses to a point while they
            // coincide. The corner order sets the winding that Vector.IsClockwise tests.
            PointF[][] GroupPoints = new PointF[6][]
            {
            new PointF[4]{m_pts2D[0],m_pts2D[1],m_pts2D[2],m_pts2D[3]},
            new PointF[4]{m_pts2D[5],m_pts2D[1],m_pts2D[0],m_pts2D[4]},
            new PointF[4]{m_pts2D[1],m_pts2D[5],m_pts2D[6],m_pts2D[2]},
            new PointF[4]{m_pts2D[2],m_pts2D[6],m_pts2D[7],m_pts2D[3]},
            new PointF[4]{m_pts2D[3],m_pts2D[7],m_pts2D[4],m_pts2D[0]},
            new PointF[4]{m_pts2D[4],m_pts2D[7],m_pts2D[6],m_pts2D[5]}
            };
            // Closed outlines of the same six faces, with the same corner order, used only for
            // filling. Each one is disposed at the end of the method.
            GraphicsPath [] FillGroupPath=new GraphicsPath [6];
            for(int i=0;i<6;i++)FillGroupPath[i]=new GraphicsPath ();
            FillGroupPath[0].AddLines (new PointF [5]{m_pts2D[0],m_pts2D[1],m_pts2D[2],m_pts2D[3],m_pts2D[0]} );
            FillGroupPath[1].AddLines (new PointF [5]{m_pts2D[5],m_pts2D[1],m_pts2D[0],m_pts2D[4],m_pts2D[5]} );
            FillGroupPath[2].AddLines (new PointF [5]{m_pts2D[1],m_pts2D[5],m_pts2D[6],m_pts2D[2],m_pts2D[1]} );
            FillGroupPath[3].AddLines (new PointF [5]{m_pts2D[2],m_pts2D[6],m_pts2D[7],m_pts2D[3],m_pts2D[2]} );
            FillGroupPath[4].AddLines (new PointF [5]{m_pts2D[3],m_pts2D[7],m_pts2D[4],m_pts2D[0],m_pts2D[3]} );
            FillGroupPath[5].AddLines (new PointF [5]{m_pts2D[4],m_pts2D[7],m_pts2D[6],m_pts2D[5],m_pts2D[4]} ); 
            // The twelve edges of the eight-corner box. While slots 4 to 7 coincide, the four
            // edges joining them have zero length.
            PointF[][] GroupLinePoints = new PointF[12][]
            {
            new PointF[2]{m_pts2D[0],m_pts2D[1]},
            new PointF[2]{m_pts2D[1],m_pts2D[2]},
            new PointF[2]{m_pts2D[2],m_pts2D[3]},
            new PointF[2]{m_pts2D[3],m_pts2D[0]},
            new PointF[2]{m_pts2D[1],m_pts2D[5]},
            new PointF[2]{m_pts2D[4],m_pts2D[5]},
            new PointF[2]{m_pts2D[0],m_pts2D[4]},
            new PointF[2]{m_pts2D[2],m_pts2D[6]},
            new PointF[2]{m_pts2D[5],m_pts2D[6]},
            new PointF[2]{m_pts2D[6],m_pts2D[7]},
            new PointF[2]{m_pts2D[3],m_pts2D[7]},
            new PointF[2]{m_pts2D[4],m_pts2D[7]}
            };
            // Lists, for each edge in the table above, the two faces that share it. For example,
            // edge 0 (corners 0 and 1) lies on face 0, the base, and on face 1. Any change to the
            // face or edge tables must be matched here.
            int[][] GroupLinePointsIndex = new int[12][]
            {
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
            new int[2]{4,5}
            };

            // The colour and dash style are set again in each edge pass. The width stays at the
            // Pen default of 1 through the dashed pass.
            Pen pen = new Pen(lineColor);
            pen.StartCap = LineCap.Round;
            pen.EndCap = LineCap.Round;
            Color fillColor = Color.FromArgb(m_nFillOpacity, Fill);
            //这成立当且仅当a,b,c顺时针顺序时成立
            SolidBrush brush = new SolidBrush(fillColor);
            for (int i= 0; i < 6; i++)
            {
                // A face is filled only when its first four corners wind clockwise and its colour
                // is not Color.Transparent. Each fill brush is disposed right after use.
                if (Vector.IsClockwise (GroupPoints[i][0],GroupPoints[i][1],GroupPoints[i][2],GroupPoints[i][3]))
                {
                    if (clrs[i] != Color.Transparent)
                    {
                        SolidBrush fillBrush = new SolidBrush(clrs[i]);
                        g.FillPath(fillBrush, FillGroupPath [i]);
                        fillBrush.Dispose();
                    }
                }
            }
            
            // Dashed pass: an edge is drawn here only when neither of its two faces winds
            // clockwise.
            for (int i = 0; i < 12; i++)
            {
                bool isNgVlu=false ;
                for (int j = 0; j < 2; j++)
                {
                    // An endpoint equal to (float.MaxValue, float.MaxValue) keeps its edge out of
                    // both edge passes.
                    if (GroupLinePoints[i][j] == new PointF(float.MaxValue, float.MaxValue))
                    {
                        isNgVlu=true ;
                    }
                } 
                if (!isNgVlu)
                {
                    if (!(Vector.IsClockwise(GroupPoints[GroupLinePointsIndex[i][0]][0], GroupPoints[GroupLinePointsIndex[i][0]][1],
                    GroupPoints[GroupLinePointsIndex[i][0]][2], GroupPoints[GroupLinePointsIndex[i][0]][3])
                    || Vector.IsClockwise(GroupPoints[GroupLinePointsIndex[i][1]][0], GroupPoints[GroupLinePointsIndex[i][1]][1],
                    GroupPoints[GroupLinePointsIndex[i][1]][2], GroupPoints[GroupLinePointsIndex[i][1]][3])))
                {
                    // Hidden edges use the stroke colour with its red channel inverted. For
                    // example, opaque black (255,0,0,0) becomes opaque red (255,255,0,0).
                    pen.Color = Color.FromArgb(Stroke.A, 255 - Stroke.R, Stroke.G, Stroke.B);
                    pen.DashStyle = DashStyle.Dash;
                    g.DrawLines(pen, new PointF[2] { GroupLinePoints[i][0], GroupLinePoints[i][1] });

                }
                }

            } 

            // Solid pass, the exact complement of the dashed one. An edge with at least one
            // clockwise neighbour is drawn in Stroke at m_nStrokeWidth, so no edge is drawn by
            // both passes.
            for (int i = 0; i < 12; i++)
            {
                bool isNgVlu=false ;
                for (int j = 0; j < 2; j++)
                {
                    if (GroupLinePoints[i][j] == new PointF(float.MaxValue, float.MaxValue))
                    { 
                        isNgVlu=true ;
                    }

                }
                if (!isNgVlu)
                {
                    if (Vector.IsClockwise(GroupPoints[GroupLinePointsIndex[i][0]][0], GroupPoints[GroupLinePointsIndex[i][0]][1],
                    GroupPoints[GroupLinePointsIndex[i][0]][2], GroupPoints[GroupLinePointsIndex[i][0]][3])
                    || Vector.IsClockwise(GroupPoints[GroupLinePointsIndex[i][1]][0], GroupPoints[GroupLinePointsIndex[i][1]][1],
                    GroupPoints[GroupLinePointsIndex[i][1]][2], GroupPoints[GroupLinePointsIndex[i][1]][3]))
                    {
                    pen.Color = Stroke;
                    pen.Width = m_nStrokeWidth;
                    pen.DashStyle = DashStyle.Solid;
                    g.DrawLines(pen, new PointF[2] { GroupLinePoints[i][0], GroupLinePoints[i][1] });
                    }

                } 
            }
            pen.Dispose();
            brush.Dispose();
            for (int i = 0; i < 6; i++) FillGroupPath[i].Dispose();

            // Maps the local origin through the final transform to get the shape's on-canvas
            // centre, and stores it before ResetTransform clears the transform.
            PointF[] pt = new PointF[1];
            pt[0].X = 0;
            pt[0].Y = 0;
            using (Matrix mtx = g.Transform)
                mtx.TransformPoints(pt);

            m_nXRealCenter = pt[0].X;
            m_nYRealCenter = pt[0].Y;

            //复原
            g.ResetTransform();

            // After every draw, mCurPoint is moved to 100000000 on both axes, far beyond any
            // drawing.
            mCurPoint.X = 100000000;
            mCurPoint.Y = 100000000;
        }

        /// <summary>
        /// 为了实现物体的颜色变动，必须重现于前，这儿只是为了计算面的颜色，其他无关
        /// </summary>
        /// <param name="pt"></param>
        public override void setCurPoint(Point pt)
        { 
            mCurPoint = pt;
            // The click is converted into the same centre-relative frame that m_pts2D is in,
            // because the face outlines are hit-tested against it directly.
            PointF p = TranslatePointToCenter((PointF)mCurPoint);
            PointF[][] GroupPoints = new PointF[6][]
            {
            new PointF[4]{m_pts2D[0],m_pts2D[1],m_pts2D[2],m_pts2D[3]},
            new PointF[4]{m_pts2D[5],m_pts2D[1],m_pts2D[0],m_pts2D[4]},
            new PointF[4]{m_pts2D[1],m_pts2D[5],m_pts2D[6],m_pts2D[2]},
            new PointF[4]{m_pts2D[2],m_pts2D[6],m_pts2D[7],m_pts2D[3]},
            new PointF[4]{m_pts2D[3],m_pts2D[7],m_pts2D[4],m_pts2D[0]},
            new PointF[4]{m_pts2D[4],m_pts2D[7],m_pts2D[6],m_pts2D[5]}
            };
            GraphicsPath[] FillGroupPath = new GraphicsPath[6];
            for (int i = 0; i < 6; i++) FillGroupPath[i] = new GraphicsPath();
            FillGroupPath[0].AddLines(new PointF[5] { m_pts2D[0], m_pts2D[1], m_pts2D[2], m_pts2D[3], m_pts2D[0] });
            FillGroupPath[1].AddLines(new PointF[5] { m_pts2D[5], m_pts2D[1], m_pts2D[0], m_pts2D[4], m_pts2D[5] });
            FillGroupPath[2].AddLines(new PointF[5] { m_pts2D[1], m_pts2D[5], m_pts2D[6], m_pts2D[2], m_pts2D[1] });
            FillGroupPath[3].AddLines(new PointF[5] { m_pts2D[2], m_pts2D[6], m_pts2D[7], m_pts2D[3], m_pts2D[2] });
            FillGroupPath[4].AddLines(new PointF[5] { m_pts2D[3], m_pts2D[7], m_pts2D[4], m_pts2D[0], m_pts2D[3] });
            FillGroupPath[5].AddLines(new PointF[5] { m_pts2D[4], m_pts2D[7], m_pts2D[6], m_pts2D[5], m_pts2D[4] });
             // Every clockwise face whose outline contains the point takes the current Fill. If
             // two such outlines both contain it, both are recoloured. Faces that wind the other
             // way are never changed.
             for (int i = 0; i < 6; i++)
            {
                if (Vector.IsClockwise(GroupPoints[i][0], GroupPoints[i][1], GroupPoints[i][2], GroupPoints[i][3]))
                {
                    if (FillGroupPath[i].IsVisible(p))
                    {
                        Color tempClr = Color.Transparent;
                        tempClr = Fill;
                        // Face index i maps to FillColor(i+1), whose setter writes the matching
                        // attribute, so DrawShape uses the new colour on its next call.
                        switch (i)
                        {
                            case 0:
                                FillColor1=tempClr;
                                break;
                            case 1:
                                FillColor2 = tempClr;
                                break;
                            case 2:
                                FillColor3 = tempClr;
                                break;
                            case 3:
                                FillColor4 = tempClr;
                                break;
                            case 4:
                                FillColor5 = tempClr;
                                break;
                            case 5:
                                FillColor6 = tempClr;
                                break;
                                
                        }
                    }
                }
            }
            for (int i = 0; i < 6; i++) FillGroupPath[i].Dispose();
        } 
        /// <summary>
        /// Commits the current geometry: the live centre, rotation centre, angle and size become
        /// the baseline values ending in 0, and the geometry is written back as string attributes.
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
            // X and Y store the top-left corner, not the centre. For example, centre (300,200)
            // with size 100 by 80 gives xPos 250 and yPos 160, written as "250.00" and "160.00".
            xPos = m_nXCenter0 - nWidth0 / 2;
            yPos = m_nYCenter0 - nHeight0 / 2;
            // xPos(x),yPos(y),nWodth(width),nHeight(height),Rx(RotateX),Rx(RotateY)
            double x = 0, y = 0, z = 0;
            string points = "";
            // Rebuilds Point3Ds in the same format as the constructor, so the stored vertices
            // match pts.
            for (int i = 0; i < pts.Length; i++)
            {
                x = pts[i].X;
                y = pts[i].Y;
                z = pts[i].Z;
                points = points + x.ToString("f2", localFormatProvider) + "," + y.ToString("f2", localFormatProvider) + "," + z.ToString("f2", localFormatProvider) + " ";
            }
            points = points.Trim();
            Point3Ds = points;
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

        /// <summary>
        /// Turns the string attributes back into numeric state and 2D points, and
        /// SetModifiableAttributes relies on it to rebuild everything after replacing them. An
        /// empty X, Y, Width, Height, RX or RY leaves the matching numeric field unchanged.
        /// </summary>
        public override void FinishEleAttr()
        {
            base.FinishEleAttr();
            ParsePoint3DsData(Point3Ds);
            if (X.Length > 0)
            {
                xPos = SvgDoc.ParseFloat(X, localFormatProvider);
            }
            if (Y.Length > 0)
            {
                yPos = SvgDoc.ParseFloat(Y, localFormatProvider);
            }
            if (Width.Length > 0)
            {
                // A width of "100%", compared without regard to case, becomes 800, and a height of
                // "100%" becomes 620. Any other text is parsed with SvgDoc.ParseFloat.
                if (string.Compare(Width, "100%", true) == 0)//=100%
                {
                    nWidth = 800;
                }
                else
                {
                    nWidth = SvgDoc.ParseFloat(Width, localFormatProvider);
                }
            }
            if (Height.Length > 0)
            {
                if (string.Compare(Height, "100%", true) == 0)//=100%
                {
                    nHeight = 620;
                }
                else
                {
                    nHeight = SvgDoc.ParseFloat(Height, localFormatProvider);
                }
            }
            if (RX.Length > 0)
            {
                m_nXRotateCenter = SvgDoc.ParseFloat(RX, localFormatProvider);
            }
            if (RY.Length > 0)
            {
                m_nYRotateCenter = SvgDoc.ParseFloat(RY, localFormatProvider);
            }
            ParseTransformData(Transform);
            // When the root requests conversion, positions and sizes are scaled by the root's
            // ratios, and X values also shift by m_nXDiff times (r_x - 1). Example: xPos 100, r_x
            // 2 and m_nXDiff 10 give 100*2 + (20 - 10) = 210. The scaled values are written back
            // to the string attributes.
            if (m_doc.GetSvgRoot() != null && m_doc.GetSvgRoot().m_bConvert)
            {
                float r_x = m_doc.GetSvgRoot().m_nXRatio;
                float r_y = m_doc.GetSvgRoot().m_nYRatio;
                m_nXCenter = m_nXCenter * r_x + (m_nXDiff * r_x - m_nXDiff);
                m_nYCenter *= r_y;
                m_nXRotateCenter = m_nXRotateCenter * r_x + (m_nXDiff * r_x - m_nXDiff);
                m_nYRotateCenter *= r_y;

                nWidth *= r_x;
                nHeight *= r_y;
                xPos = xPos * r_x + (m_nXDiff * r_x - m_nXDiff);
                yPos = yPos * r_y;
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
            // The centre is always recomputed from the top-left corner and size, replacing any
            // value set above. For example, xPos 250 with width 100 gives a centre X of 300.
            m_nXCenter = xPos + nWidth / 2;
            m_nYCenter = yPos + nHeight / 2;
            m_nXCenter0 = m_nXCenter;
            m_nYCenter0 = m_nYCenter;
            // The rotation centre defaults to the shape centre, and is written back, only when
            // both RX and RY are empty. If just one is empty, that axis keeps its earlier value.
            if (RX.Length == 0 && RY.Length == 0)
            {
                m_nXRotateCenter = m_nXCenter;
                m_nYRotateCenter = m_nYCenter;
                RX = m_nXRotateCenter.ToString("f2", localFormatProvider);
                RY = m_nYRotateCenter.ToString("f2", localFormatProvider);
            }
            m_nXRotateCenter0 = m_nXRotateCenter;
            m_nYRotateCenter0 = m_nYRotateCenter;

            // All 11 vertices are projected, including the three axis points. The bounds and
            // Normalize calls below receive only the first m_nCountOfPoint (8) points, so the axis
            // points do not affect the shape's extent.
            m_pts2D = ad.GetProjection(pts, 11);

            m_rectArea = FromPoints(m_pts2D, m_nCountOfPoint);

            Normalize(m_pts2D, m_nCountOfPoint, m_rectArea);
            UpdateBorder();
        }
        /// <summary>
        /// A selected shape uses the base hit test alone. An unselected one gets an extra border
        /// test when the base finds nothing and Fill is transparent.
        /// </summary>
        public override PointPosition SearchPoint(PointF point)
        {
            if (m_bSelected)
                return base.SearchPoint(point);
            else
            {
                PointPosition pp = base.SearchPoint(point);

                PointF p = TranslatePointToCenter(point);
                if (pp == PointPosition.ppUndefined && Fill == Color.Transparent)
                {
                    // A centre-relative point with |X| above half the width minus 6, or |Y| above
                    // half the height minus 6, returns ppSelect. For width 100 that threshold is
                    // 44.
                    if (System.Math.Abs(p.X) > nWidth / 2 - 6 || System.Math.Abs(p.Y) > nHeight / 2 - 6)
                    {
                        return PointPosition.ppSelect;
                    }
                    else
                        return PointPosition.ppUndefined;
                }
                else
                {
                    return pp;
                }
            }
        }
        /// <summary>
        /// Packs the editable state as "Transform:X Y Width Height RX RY C1 C2 C3 C4 C5 C6 Fill
        /// Stroke StrokeWidth:Point3Ds", with colours as signed ARGB integers. The middle part
        /// holds the 15 values that SetModifiableAttributes checks for.
        /// </summary>
        public override string GetModifiableAttributes()
        {
            //X,Y,Width,Height,RX,RY,FillColor1-6,Fill,Stroke,StorkeWidth,Point3Ds
            string sVal;
            sVal = Transform;
            sVal += ":";
            sVal = sVal + X + " ";
            sVal = sVal + Y + " ";
            sVal = sVal + Width + " ";
            sVal = sVal + Height + " ";
            sVal = sVal + RX + " ";
            sVal = sVal + RY + " ";

            sVal = sVal + FillColor1.ToArgb().ToString() + " ";
            sVal = sVal + FillColor2.ToArgb().ToString() + " ";
            sVal = sVal + FillColor3.ToArgb().ToString() + " ";
            sVal = sVal + FillColor4.ToArgb().ToString() + " ";
            sVal = sVal + FillColor5.ToArgb().ToString() + " ";
            sVal = sVal + FillColor6.ToArgb().ToString() + " ";
            // A transparent Fill is written by name so it can be restored as Color.Transparent
            // itself. A colour rebuilt by FromArgb has the same channels but does not compare
            // equal to Color.Transparent, and that equality is what SearchPoint and this method
            // test.
            if (Fill == Color.Transparent)
            {
                sVal = sVal + Color.Transparent.Name + " ";
            }
            else
            {
                sVal = sVal + Fill.ToArgb().ToString() + " ";
            }
            sVal = sVal + Stroke.ToArgb().ToString() + " ";
            sVal = sVal + StrokeWidth + ":";
            sVal += Point3Ds ;
            return sVal;
        }
        /// <summary>
        /// Reverses GetModifiableAttributes, then rebuilds the numeric state and the projection
        /// through FinishEleAttr.
        /// </summary>
        public override void SetModifiableAttributes(string attr)
        {
            //X,Y,Width,Height,RX,RY,FillColor1-6,Fill,Stroke,StorkeWidth,Point3Ds
            string[] sarr = attr.Split(':');
            // Input that does not split into exactly three colon-separated parts is ignored and
            // changes nothing.
            if (sarr.Length != 3)
                return;
            ParseTransformData(sarr[0]);
            Transform = sarr[0];
            string[] tsarr = sarr[1].Split(' ');
            // A middle part with fewer than 15 values stops here, after the transform has already
            // been parsed and stored.
            if (tsarr.Length < 15) return;
            X = tsarr[0];
            Y = tsarr[1];
            Width = tsarr[2];
            Height = tsarr[3];
            RX = tsarr[4];
            RY = tsarr[5];


             // Colour tokens must be integers. int.Parse throws on anything else, after X through
             // RY have already been assigned.
             FillColor1 = Color.FromArgb(int.Parse(tsarr[6]));
            FillColor2 = Color.FromArgb(int.Parse(tsarr[7]));
            FillColor3 = Color.FromArgb(int.Parse(tsarr[8]));
            FillColor4 = Color.FromArgb(int.Parse(tsarr[9]));
            FillColor5 = Color.FromArgb(int.Parse(tsarr[10]));
            FillColor6 = Color.FromArgb(int.Parse(tsarr[11]));
            // Fill is restored as Color.Transparent when its token begins with that colour's name,
            // matching how GetModifiableAttributes writes it.
            if (tsarr[12].StartsWith(Color.Transparent.Name)) Fill = Color.Transparent; else Fill = Color.FromArgb(int.Parse(tsarr[12]));
            Stroke = Color.FromArgb(int.Parse(tsarr[13]));
            StrokeWidth = SvgDoc.ParseFloat(tsarr[14], localFormatProvider);
            Point3Ds = sarr[2];

            // Re-parses all the attributes just set and projects the vertices again.
            FinishEleAttr();
        }
    }
}
