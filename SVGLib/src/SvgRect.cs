/*
 * A rectangle given by its left, top, width and height. Each may be a number or a percentage of
 * the page's width or height ("100%" is the whole page, as the page background uses). After the
 * attributes are read, the centre, size and selection marks are set, with a rotation from the
 * transform; SvgEnd writes a moved or resized rectangle back into the attributes.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SVGLib
{
	public class SvgRect : SvgBasicShape
	{
		public float nWidth;
		public float nHeight;

		public SvgRect(SvgDoc doc) : base(doc)
		{
			m_strElementName = "rect";
			m_strElementFriendName = "矩形";
			m_ElementType = SvgElementType.typeRect;
			initLink();
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_X, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Y, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Width, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Height, "");
		}

		[Category("(Specific)"), Description("The x-axis coordinate of the left side of the rectangle."), Browsable(false)]
		public string X
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_X); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_X, value); }
		}

		[Category("(Specific)"), Description("The y-axis coordinate of the top side of the rectangle."), Browsable(false)]
		public string Y
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Y); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Y, value); }
		}

		[Category("(Specific)"), Description("Width of the rectangle, or a percentage of the page width."), Browsable(false)]
		public string Width
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Width); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Width, value); }
		}

		[Category("(Specific)"), Description("Height of the rectangle, or a percentage of the page height."), Browsable(false)]
		public string Height
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Height); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Height, value); }
		}

		/// <summary>
		/// A length in page units: "50%" of a 1280 wide page is 640; empty text is 0.
		/// </summary>
		private static float ParseLength(string value, string pageLength)
		{
			value = value.Trim();
			if (value.Length == 0)
				return 0;
			if (value.EndsWith("%"))
				return SvgDoc.ParseFloat(value.TrimEnd('%'), localFormatProvider) * SvgDoc.ParseFloat(pageLength, localFormatProvider) / 100;
			return SvgDoc.ParseFloat(value, localFormatProvider);
		}

		public override void FinishEleAttr()
		{
			base.FinishEleAttr();
			SvgRoot root = m_doc.GetSvgRoot();
			float x = ParseLength(X, root.Width);
			float y = ParseLength(Y, root.Height);
			nWidth = ParseLength(Width, root.Width);
			nHeight = ParseLength(Height, root.Height);
			if (root.m_bConvert)
			{
				x *= root.m_nXRatio;
				y *= root.m_nYRatio;
				nWidth *= root.m_nXRatio;
				nHeight *= root.m_nYRatio;
			}
			m_nXRotateCenter = m_nXCenter = x + nWidth / 2;
			m_nYRotateCenter = m_nYCenter = y + nHeight / 2;
			ParseTransformData(Transform);
			if (root.m_bConvert)
			{
				if (m_bRotated)
				{
					m_nXRotateCenter *= root.m_nXRatio;
					m_nYRotateCenter *= root.m_nYRatio;
				}
				if (!X.EndsWith("%") && !Y.EndsWith("%") && !Width.EndsWith("%") && !Height.EndsWith("%"))
					SvgEnd();
			}
			m_nXCenter0 = m_nXCenter;
			m_nYCenter0 = m_nYCenter;
			m_nXRotateCenter0 = m_nXRotateCenter;
			m_nYRotateCenter0 = m_nYRotateCenter;
			SetBoxMarks(nWidth, nHeight);
		}

		public override bool SvgEnd()
		{
			WriteBox(nWidth, nHeight);
			return base.SvgEnd();
		}

		public override void DrawShape(Graphics g)
		{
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
			if (Fill != Color.Transparent)
			{
				using (Brush brush = new SolidBrush(Color.FromArgb(m_nFillOpacity, Fill)))
					g.FillRectangle(brush, -nWidth / 2, -nHeight / 2, nWidth, nHeight);
			}
			if (m_nStrokeWidth > 0 && Stroke != Color.Transparent)
			{
				using (Pen pen = new Pen(Color.FromArgb(m_nStrokeOpacity, Stroke), m_nStrokeWidth))
					g.DrawRectangle(pen, -nWidth / 2, -nHeight / 2, nWidth, nHeight);
			}
			if (m_bSelected)
				DrawSelectedMark(g, false);
			else
				g.ResetTransform();
		}
	}
}
