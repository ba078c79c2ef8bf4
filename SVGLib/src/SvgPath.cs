/*
 * Turns an outline string of move, line and close commands into a GraphicsPath, then derives the
 * element's centre and bounding box from it. PathData and PathLength are kept as element
 * attributes that Init registers. Once all attributes are read, FinishEleAttr clears the shared
 * ParsePathCtx and runs ParsePathData over the string. ParsePathData scans one character at a
 * time, builds numbers, offsets relative ones by the current point and stores them in the context.
 * After each number it calls DoPathCmd, which moves the current point or appends a line to the
 * context's path once a coordinate pair is complete; FinishEleAttr then measures that path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace SVGLib
{
    /// <summary>
    /// A user defined path shape
    /// </summary>
    public class SvgPath : SvgBasicShape
    {
        [Browsable(false)]
        [Description("The definition of the outline of a shape.")]
        [Category("(Specific)")]
        public string PathData
        {
            get
            {
               return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_PathData);            
            }
            set
            {
               SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_PathData, value);
            }
        }

        [Browsable(false)]
        [Description("The author's computation of the total length of the path, in user units.")]
        [Category("(Specific)")]
        public string PathLength
        {
            get
            {
                return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_PathLength);
            }
            set
            {
                SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_PathLength, value); 
            }
        }

        /// <summary>
        /// Parser state carried across characters and commands; one instance lives as long as the
        /// element and is cleared by Init before every parse.
        /// </summary>
        private class ParsePathCtx
        {
            // Previous point 
            public float ppx;
            public float ppy;

            // Current point 
            public float cpx;
            /// <summary>
            /// Together with cpx this is the offset added to relative numbers; it changes only when
            /// a command consumes its pair, so both numbers of one pair use the same base.
            /// </summary>
            public float cpy;

            // Relative point 
            public float rpx;
            public float rpy;

            // Subpath starting point 
            public float spx;
            /// <summary>
            /// Where Z sends the current point back to; set by every move.
            /// </summary>
            public float spy;

            /// <summary>
            /// Command being filled, always stored in lowercase; '\0' before the first letter,
            /// which DoPathCmd ignores.
            /// </summary>
            public char cmd;

            /// <summary>
            /// Count of numbers collected for cmd so far, which is also the slot for the next one;
            /// reset to 0 once a command consumes its pair.
            /// </summary>
            public int param;
            /// <summary>
            /// True for a lowercase command, meaning each number is offset by the current point as
            /// it is read.
            /// </summary>
            public bool rel;
            /// <summary>
            /// Seven slots, enough for the indices up to 6 used by the arc case; numbers beyond
            /// that are dropped.
            /// </summary>
            public float[] parames;

            /// <summary>
            /// Receives the lines; Z closes its figures and FinishEleAttr measures it.
            /// </summary>
            public GraphicsPath path;

            public ParsePathCtx()
            {
                ppx = ppy = 0;
                cpx = cpy = 0;
                rpx = rpy = 0;
                spx = spy = 0;
                cmd = '\0';
                param = 0;
                rel = false;
                parames = new float[7];
                path = new GraphicsPath();
            }

            /// <summary>
            /// Returns every field to its starting state and empties the existing path rather than
            /// allocating another, so a repeated parse does not add figures to the old ones.
            /// </summary>
            public void Init()
            {
                ppx = ppy = 0;
                cpx = cpy = 0;
                rpx = rpy = 0;
                spx = spy = 0;
                cmd = '\0';
                param = 0;
                rel = false;
                parames = new float[7];

                if (path != null)
                    path.Reset();
                else
                    path = new GraphicsPath();
            }
        }

        /// <summary>
        /// Held for the element's lifetime so each FinishEleAttr call reuses the same GraphicsPath.
        /// </summary>
        private ParsePathCtx ctx = new ParsePathCtx();

        public SvgPath(SvgDoc doc)
            : base(doc)
        {
            Init();
        }

        /// <summary>
        /// Init runs before PathData is assigned, so the path attributes are registered with empty
        /// values first.
        /// </summary>
        public SvgPath(SvgDoc doc, string sPathData)
            : base(doc)
        {
            Init();
            this.PathData = sPathData;
        }

        /// <summary>
        /// Sets the element name and type and registers PathData and PathLength with empty values,
        /// which the two properties then read and write.
        /// </summary>
        private void Init()
        {
            m_strElementName = "path";
            m_ElementType = SvgElementType.typePath;

            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_PathData, "");
            AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_PathLength, "");
        }

        public override void DrawShape(Graphics g)
        {
        }

        /// <summary>
        /// CloseAllFigures closes every open figure in the path, not only the last one.
        /// </summary>
        private void PathCloseCurve(GraphicsPath path)
        {
            path.CloseAllFigures();
        }

        /// <summary>
        /// Fills the slots from ctx.param up to n_params when a command is flushed short of
        /// numbers. For a relative command X takes cpx and Y takes cpy, so 'l5' followed by another
        /// letter gives {5+cpx, cpy}, a horizontal line. For an absolute command the slots become
        /// 0, so 'L5' lines to (5, 0). When the pair is already complete the loop does not run.
        /// </summary>
        private void ParsePathDefaultXY(ParsePathCtx ctx, int n_params)
        {
            int x = 0;

            if (ctx.rel)
            {
                // Do not set relative coordinates in moveto and lineto commands 
                for (x = ctx.param; x < n_params; x++)
                {
                    if (x > 2)
                        ctx.parames[x] = ctx.parames[x - 2];
                    else if (x == 1)
                        ctx.parames[x] = ctx.cpy;
                    else if (x == 0)
                        ctx.parames[x] = ctx.cpx;
                }
            }
            else
            {
                for (x = ctx.param; x < n_params; x++)
                {
                    ctx.parames[x] = 0;
                }
            }
        }

        /// <summary>
        /// Runs the pending command once it has two numbers, or with default numbers when bfinal is
        /// set because a new letter or Z arrived. Only m and l act; for any other letter the
        /// numbers stay in parames.
        /// </summary>
        private void DoPathCmd(ParsePathCtx ctx, bool bfinal)
        {
            switch (ctx.cmd)
            {
                case 'm':
                    if (ctx.param == 2 || bfinal)
                    {
                        ParsePathDefaultXY(ctx, 2);

                        // moveto a single point so no path is drawn 
                        ctx.spx = ctx.rpx = ctx.cpx = ctx.parames[0];
                        ctx.spy = ctx.rpy = ctx.cpy = ctx.parames[1];

                        // Final point - previous control point

                        ctx.ppx = ctx.cpx;
                        ctx.ppy = ctx.cpy;

                        // Any further pairs under the same letter are implicit lines.
                        ctx.param = 0;
                        ctx.cmd = 'l';
                    }
                    break;

				case 'l':
                    if (ctx.param == 2 || bfinal)
                    {
                        ParsePathDefaultXY(ctx, 2);

                        // a straight line joining the last point to the given point 
                        ctx.rpx = ctx.cpx = ctx.parames[0];
                        ctx.rpy = ctx.cpy = ctx.parames[1];
                        ctx.param = 0;

                        // Each line starts at the previous point, which equals the old current
                        // point; updating ppx afterwards chains successive pairs into connected
                        // segments.
                        ctx.path.AddLine(ctx.ppx, ctx.ppy, ctx.cpx, ctx.cpy);
                        ctx.ppx = ctx.cpx;
                        ctx.ppy = ctx.cpy;
                    }                    
					break;
                    
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns false without touching the path when PathData is empty. Trace of 'M10 20 L30 40
        /// Z': the space after 10 stores parames[0]=10. 'L' stores 20, and the move runs, setting
        /// the current, start and previous points to (10,20). The space after 40 completes the pair
        /// and adds the line (10,20)-(30,40), and Z closes the figure.
        /// </summary>
        private bool ParsePathData(ParsePathCtx ctx)
        {
            if (PathData.Length <= 0)
                return false;

            ctx.cpx = 0;
            ctx.cpy = 0;
            ctx.cmd = '\0';
            ctx.param = 0;

            char[] cc = PathData.ToCharArray();

            // Loop control 
            int x = 0;

            // Number 
            float num = 0;

            char c;
            /* states */
            bool in_num = false;
            bool in_frac = false;
            bool in_exp = false;

            // True right after an exponent marker, so the following + or - sets the exponent sign
            // instead of starting a new number; the first exponent digit clears it.
            bool expSignNext = false;

            int mantissaSign = 0;
            int expDigits = 0;
            int expSign = 0;
            float fracWeight = 0;

            // Runs one step past the end so that the '\0' sentinel flushes the final number.
            for (x = 0; x <= cc.Length; x++)
            {
                // a terminating null flushes the last number
                c = x < cc.Length ? cc[x] : '\0';

                if (c >= '0' && c <= '9')
                {
                    // digit 
                    if (in_num)
                    {
                        if (in_exp)
                        {
                            expDigits = expDigits * 10 + c - '0';
                            expSignNext = false;
                        }
                        else if (in_frac)
                        {
                            // fracWeight shrinks tenfold per digit: for '1.25', 0.2 and then 0.05 are
                            // added.
                            num += (fracWeight = fracWeight * 0.1f) * (c - '0');
                        }
                        else
                        {
                            // After a leading sign, in_num is already set with num at 0, so the
                            // digits build here while mantissaSign keeps the sign.
                            num = num * 10 + c - '0';
                        }
                    }
                    else
                    {
                        in_num = true;

                        expDigits = 0;
                        expSign = 1;
                        expSignNext = false;

                        num = (c - '0');
                        mantissaSign = 1;
                    }

                    continue;
                }

                if (c == '.' && !in_frac && !in_exp)
                {
                    if (!in_num)
                    {
                        in_num = true;

                        expDigits = 0;
                        expSign = 1;
                        expSignNext = false;

                        num = 0;
                        mantissaSign = 1;
                    }

                    in_frac = true;
                    fracWeight = 1;

                    continue;
                }

                // An e after digits opens the exponent; anywhere else it falls through and, being
                // excluded from the command letters below, is ignored.
                if ((c == 'E' || c == 'e') && in_num)
                {
                    in_exp = true;
                    expSignNext = true;

                    expDigits = 0;
                    expSign = 1;

                    continue;
                }

                // Inside an exponent a sign only sets expSign. Otherwise any non-digit closes an open
                // number, so '10-5' stores 10 and the '-' below starts -5.
                if ((c == '+' || c == '-') && in_exp && expSignNext)
                {
                    expSign = (c == '+' ? 1 : -1);
                }
                else if (in_num)
                {
                    // Applies sign and exponent: '1.5e2' gives 1.5 * 1 * 10^2 = 150, and '1e-2'
                    // gives 0.01.
                    num *= mantissaSign * (float)Math.Pow(10, expSign * expDigits);

                    // Relative numbers are made absolute here, using the current point left by the
                    // last completed command; for 'l5 5' after a move to (10,20), parameters 0 and
                    // 1 become 15 and 25.
                    if (ctx.rel)
                    {
                        // Handle relative coordinates 
                        switch (ctx.cmd)
                        {
                            case 'c':
                            case 'l':
                            case 'm':
                            case 'q':
                            case 's':
                            case 't':
                                if ((ctx.param & 1) > 0)
                                {
                                    // An odd parameter, therefore a Y-coordinate 
                                    num += ctx.cpy;
                                }
                                else
                                {
                                    // An even parameter, therefore an X-coordinate 
                                    num += ctx.cpx;
                                }
                                break;

                            // Only parameters 5 and 6, the arc's end point, are offset; the radii,
                            // angle and flags stay as read.
                            case 'a':
                                switch (ctx.param)
                                {
                                    case 5:
                                        num += ctx.cpx;
                                        break;
                                    case 6:
                                        num += ctx.cpy;
                                        break;
                                }
                                break;

                            case 'h':
                                num += ctx.cpx;
                                break;

                            case 'v':
                                num += ctx.cpy;
                                break;
                        }
                    }

                    // A number past the seventh slot is dropped, but DoPathCmd still runs.
                    if (ctx.param < ctx.parames.Length)
                        ctx.parames[ctx.param++] = num;

                    DoPathCmd(ctx, false);

                    // A second '.' inside a fraction, as in '0.5.5', ends the first number and
                    // opens another at its decimal point.
                    if (c == '.')
                    {
                        in_num = true;

                        num = 0;
                        in_frac = true;
                        in_exp = false;
                        fracWeight = 1;
                        mantissaSign = 1;
                        expDigits = 0;
                        expSign = 1;
                        expSignNext = false;
                    }
                    else
                    {
                        in_num = false;
                        in_frac = false;
                        in_exp = false;
                    }
                }

                // The sentinel ends the scan after flushing the last number; a command still short
                // of numbers at this point is not run.
                if (c == 0)
                {
                    break;
                }

                // A sign outside an exponent starts a new number with value 0 and mantissaSign holding the
                // sign.
                if ((c == '+' || c == '-') && !expSignNext)
                {
                    mantissaSign = (c == '+' ? 1 : -1);

                    num = 0;
                    in_num = true;
                    in_frac = false;
                    in_exp = false;

                    /* exponent */
                    expDigits = 0;
                    expSign = 1;
                    expSignNext = false;

                    continue;
                }

                // Z flushes any short command and closes the figures. It then stages a move to the
                // subpath start with param 2, so the next letter's flush puts the current point
                // back there.
                if (c == 'z' || c == 'Z')
                {
                    if (ctx.param > 0)
                        DoPathCmd(ctx, true);

                    PathCloseCurve(ctx.path);

                    ctx.cmd = 'm';

                    // close to initial point 
                    ctx.parames[0] = ctx.rpx = ctx.cpx = ctx.spx;
                    ctx.parames[1] = ctx.rpy = ctx.cpy = ctx.spy;

                    ctx.param = 2;
                    continue;
                }

                // Uppercase letters are stored lowercased with rel false; E is left out because it
                // marks an exponent.
                if ((c >= 'A' && c <= 'Z') && c != 'E')
                {
                    // if in middle of data then the last command should be processed 
                    if (ctx.param > 0)
                        DoPathCmd(ctx, true);

                    ctx.cmd = Convert.ToChar(c + ('a' - 'A'));

                    // uppercase is absolute 
                    ctx.rel = false;
                    continue;
                }

                // Lowercase letters other than e begin a relative command.
                if ((c >= 'a' && c <= 'z') && c != 'e')
                {
                    // if in middle of data then the last command should be processed 
                    if (ctx.param > 0)
                        DoPathCmd(ctx, true);

                    ctx.cmd = c;

                    // lowercase is relative 
                    ctx.rel = true;
                    continue;
                }                
            }

            return true;
        }

        /// <summary>
        /// Finish process some handling after all attributes of this element be read
        /// </summary>
        public override void FinishEleAttr()
        {
            base.FinishEleAttr();

            // parse the path type data into the GraphicsPath
            ctx.Init();
            // An empty PathData returns false and leaves the path empty.
            ParsePathData(ctx);

            // calculate the boundings of this shape
            RectangleF r = ctx.path.GetBounds();            
            // The centre is the middle of the path's bounds, and the bounding box has that size
            // centred on the origin. A line from (10,20) to (30,40) has bounds 20 by 20, giving
            // centre (20,30) and bounding (-10,-10,20,20).
            m_nXCenter = r.X + r.Width / 2.0F;
            m_nYCenter = r.Y + r.Height / 2.0F;

            // The rotation centre starts at the shape centre, and the fields ending in 0 keep
            // copies of these starting values.
            m_nXRotateCenter = m_nXCenter;
            m_nYRotateCenter = m_nYCenter;

            m_nXCenter0 = m_nXCenter;
            m_nYCenter0 = m_nYCenter;

            m_nXRotateCenter0 = m_nXRotateCenter;
            m_nYRotateCenter0 = m_nYRotateCenter;

            m_rectBounding = new RectangleF(0.0F - r.Width/2.0F, 0.0F - r.Height/2.0F, r.Width, r.Height);
        }

    }
}
