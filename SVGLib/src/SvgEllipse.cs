/*
 * An ellipse given by its centre and its two radii. After the attributes are read, the centre,
 * size and selection marks are set (scaled to the screen while a page is converted), with a
 * rotation from the transform.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SVGLib
{
	public class SvgEllipse : SvgBasicShape
	{
		public float nWidth;
		public float nHeight;

		public SvgEllipse(SvgDoc doc) : this(doc, "ellipse", "椭圆", SvgElementType.typeEllipse)
		{
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_RX, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_RY, "");
		}

		protected SvgEllipse(SvgDoc doc, string name, string friendName, SvgElementType type) : base(doc)
		{
			m_strElementName = name;
			m_strElementFriendName = friendName;
			m_ElementType = type;
			initLink();
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_CX, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_CY, "");
		}

		[Category("(Specific)"), Description("The x-axis coordinate of the centre."), Browsable(false)]
		public string CX
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_CX); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_CX, value); }
		}

		[Category("(Specific)"), Description("The y-axis coordinate of the centre."), Browsable(false)]
		public string CY
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_CY); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_CY, value); }
		}

		[Category("(Specific)"), Description("The x-axis radius."), Browsable(false)]
		public string RX
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_RX); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_RX, value); }
		}

		[Category("(Specific)"), Description("The y-axis radius."), Browsable(false)]
		public string RY
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_RY); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_RY, value); }
		}

		/// <summary>
		/// The two radii as the attributes give them.
		/// </summary>
		protected virtual SizeF ReadRadii()
		{
			return new SizeF(ParseLength(RX), ParseLength(RY));
		}

		/// <summary>
		/// Writes the radii back after a page was scaled to the screen.
		/// </summary>
		protected virtual void WriteRadii(SizeF radii)
		{
			RX = radii.Width.ToString("f2", localFormatProvider);
			RY = radii.Height.ToString("f2", localFormatProvider);
		}

		public override void FinishEleAttr()
		{
			base.FinishEleAttr();
			SvgRoot root = m_doc.GetSvgRoot();
			SizeF radii = ReadRadii();
			m_nXRotateCenter = m_nXCenter = ParseLength(CX);
			m_nYRotateCenter = m_nYCenter = ParseLength(CY);
			ParseTransformData(Transform);
			if (root.m_bConvert)
			{
				m_nXCenter *= root.m_nXRatio;
				m_nYCenter *= root.m_nYRatio;
				m_nXRotateCenter *= root.m_nXRatio;
				m_nYRotateCenter *= root.m_nYRatio;
				radii = new SizeF(radii.Width * root.m_nXRatio, radii.Height * root.m_nYRatio);
				CX = m_nXCenter.ToString("f2", localFormatProvider);
				CY = m_nYCenter.ToString("f2", localFormatProvider);
				WriteRadii(radii);
			}
			nWidth = radii.Width * 2;
			nHeight = radii.Height * 2;
			m_nXCenter0 = m_nXCenter;
			m_nYCenter0 = m_nYCenter;
			m_nXRotateCenter0 = m_nXRotateCenter;
			m_nYRotateCenter0 = m_nYRotateCenter;
			m_nRotateAngle0 = m_nRotateAngle;
			if (root.m_bConvert)
				SetTransformData();
			SetBoxMarks(nWidth, nHeight);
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
					g.FillEllipse(brush, -nWidth / 2, -nHeight / 2, nWidth, nHeight);
			}
			if (m_nStrokeWidth > 0 && Stroke != Color.Transparent)
			{
				using (Pen pen = new Pen(Color.FromArgb(m_nStrokeOpacity, Stroke), m_nStrokeWidth))
					g.DrawEllipse(pen, -nWidth / 2, -nHeight / 2, nWidth, nHeight);
			}
			if (m_bSelected)
				DrawSelectedMark(g, false);
			else
				g.ResetTransform();
		}
	}

	/// <summary>
	/// A circle: an ellipse whose two radii are the one radius r.
	/// </summary>
	public class SvgCircle : SvgEllipse
	{
		public SvgCircle(SvgDoc doc) : base(doc, "circle", "圆", SvgElementType.typeCircle)
		{
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_R, "");
		}

		[Category("(Specific)"), Description("The radius."), Browsable(false)]
		public string R
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_R); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_R, value); }
		}

		protected override SizeF ReadRadii()
		{
			float r = ParseLength(R);
			return new SizeF(r, r);
		}

		protected override void WriteRadii(SizeF radii)
		{
			R = radii.Width.ToString("f2", localFormatProvider);
		}
	}
}
