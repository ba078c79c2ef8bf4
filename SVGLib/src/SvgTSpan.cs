/*
 * One run of a text element in one font and colour. Its value is the run's text; X is where the
 * run starts from the text's left side and Y the bottom of its line from the text's top, as
 * SvgText lays the runs out. After the attributes are read, tspanFont is built from the family,
 * size (in points) and style attributes; SvgText draws its runs while the page is moved to the
 * text's centre.
 */
using System.ComponentModel;
using System.Drawing;
using SvgAttributeType = SVGLib.SvgAttribute.SvgAttributeType;
using SvgFontStyle = SVGLib.SvgAttribute.SvgFontStyle;
using SvgFontWeight = SVGLib.SvgAttribute.SvgFontWeight;
using SvgFontUnderline = SVGLib.SvgAttribute.SvgFontUnderline;
using SvgFontStrikeout = SVGLib.SvgAttribute.SvgFontStrikeout;

namespace SVGLib
{
	public class SvgTSpan : SvgElement
	{
		public Font tspanFont;
		public float nFontSize;

		public SvgTSpan(SvgDoc doc) : base(doc)
		{
			m_strElementName = "tspan";
			m_ElementType = SvgElementType.typeTSpan;
			m_bHasValue = true;
			initLink();
			AddAttr(SvgAttributeType.attrSpecific_X, "");
			AddAttr(SvgAttributeType.attrSpecific_Y, "");
			AddAttr(SvgAttributeType.attrPaint_Fill, Color.Transparent);
			AddAttr(SvgAttributeType.attrFont_Family, "");
			AddAttr(SvgAttributeType.attrFont_Size, "");
			AddAttr(SvgAttributeType.attrFont_Style, 0);
			AddAttr(SvgAttributeType.attrFont_Weight, 0);
			AddAttr(SvgAttributeType.attrFont_Underline, 0);
			AddAttr(SvgAttributeType.attrFont_Strikeout, 0);
		}

		[Category("(Specific)"), Description("The text of the run."), Browsable(false)]
		public string Value
		{
			get { return m_strElementValue; }
			set { m_strElementValue = value; }
		}

		[Category("(Specific)"), Description("Where the run starts, from the left side of the text."), Browsable(false)]
		public string X
		{
			get { return GetAttributeStringValue(SvgAttributeType.attrSpecific_X); }
			set { SetAttributeValue(SvgAttributeType.attrSpecific_X, value); }
		}

		[Category("(Specific)"), Description("The bottom of the run's line, from the top of the text."), Browsable(false)]
		public string Y
		{
			get { return GetAttributeStringValue(SvgAttributeType.attrSpecific_Y); }
			set { SetAttributeValue(SvgAttributeType.attrSpecific_Y, value); }
		}

		[Category("绘制"), Description("颜色"), DisplayName("颜色")]
		public Color Fill
		{
			get { return GetAttributeColorValue(SvgAttributeType.attrPaint_Fill); }
			set { SetAttributeValue(SvgAttributeType.attrPaint_Fill, value); }
		}

		[Category("Font"), Browsable(false)]
		public string FontFamily
		{
			get { return GetAttributeStringValue(SvgAttributeType.attrFont_Family); }
			set { SetAttributeValue(SvgAttributeType.attrFont_Family, value); }
		}

		[Category("Font"), Browsable(false)]
		public string FontSize
		{
			get { return GetAttributeStringValue(SvgAttributeType.attrFont_Size); }
			set { SetAttributeValue(SvgAttributeType.attrFont_Size, value); }
		}

		[Category("Font"), Browsable(false)]
		public SvgFontStyle FontStyle
		{
			get { return (SvgFontStyle)GetAttributeIntValue(SvgAttributeType.attrFont_Style); }
			set { SetAttributeValue(SvgAttributeType.attrFont_Style, (int)value); }
		}

		[Category("Font"), Browsable(false)]
		public SvgFontWeight FontWeight
		{
			get { return (SvgFontWeight)GetAttributeIntValue(SvgAttributeType.attrFont_Weight); }
			set { SetAttributeValue(SvgAttributeType.attrFont_Weight, (int)value); }
		}

		[Category("Font"), Browsable(false)]
		public SvgFontUnderline Underline
		{
			get { return (SvgFontUnderline)GetAttributeIntValue(SvgAttributeType.attrFont_Underline); }
			set { SetAttributeValue(SvgAttributeType.attrFont_Underline, (int)value); }
		}

		[Category("Font"), Browsable(false)]
		public SvgFontStrikeout Strikeout
		{
			get { return (SvgFontStrikeout)GetAttributeIntValue(SvgAttributeType.attrFont_Strikeout); }
			set { SetAttributeValue(SvgAttributeType.attrFont_Strikeout, (int)value); }
		}

		public override void FinishEleAttr()
		{
			base.FinishEleAttr();
			nFontSize = FontSize.Length > 0 ? SvgDoc.ParseFloat(FontSize, localFormatProvider) : 12;
			System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
			if (FontStyle == SvgFontStyle.italic)
				style |= System.Drawing.FontStyle.Italic;
			if (FontWeight == SvgFontWeight.bold)
				style |= System.Drawing.FontStyle.Bold;
			if (Underline == SvgFontUnderline.underline)
				style |= System.Drawing.FontStyle.Underline;
			if (Strikeout == SvgFontStrikeout.strikeout)
				style |= System.Drawing.FontStyle.Strikeout;
			if (tspanFont != null)
				tspanFont.Dispose();
			tspanFont = new Font(FontFamily.Length > 0 ? FontFamily : "Arial", nFontSize, style);
		}

		public override void DrawShape(Graphics g)
		{
			SvgText text = getParent() as SvgText;
			if (tspanFont == null || text == null || string.IsNullOrEmpty(Value))
				return;
			float x = -text.nWidth / 2 + ParseLength(X);
			float y = -text.nHeight / 2 + ParseLength(Y) - tspanFont.Height;
			using (Brush brush = new SolidBrush(Fill != Color.Transparent ? Fill : Color.Black))
				g.DrawString(Value, tspanFont, brush, x, y);
		}
	}
}
