/*
 * Base of the drawn shapes: the fill and stroke colours and the stroke width kept as attributes,
 * the stroke width as a number once the attributes are read, and the opacities (0 to 255) the
 * shapes apply to their colours when drawing, fully opaque unless a caller lowers them.
 */
using System.ComponentModel;
using System.Drawing;

namespace SVGLib
{
	public class SvgBasicShape : SvgElement
	{
		public float m_nStrokeWidth = 1.0F;
		public int m_nFillOpacity = 255;
		public int m_nStrokeOpacity = 255;

		protected SvgBasicShape(SvgDoc doc) : base(doc)
		{
			AddAttr(SvgAttribute.SvgAttributeType.attrPaint_Fill, Color.Transparent);
			AddAttr(SvgAttribute.SvgAttributeType.attrPaint_Stroke, Color.Black);
			AddAttr(SvgAttribute.SvgAttributeType.attrPaint_StrokeWidth, "1");
		}

		[Category("绘制"), DisplayName("填充色"), Description("填充色")]
		public Color Fill
		{
			get { return GetAttributeColorValue(SvgAttribute.SvgAttributeType.attrPaint_Fill); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_Fill, value); }
		}

		[Category("绘制"), DisplayName("线条色"), Description("线条色")]
		public Color Stroke
		{
			get { return GetAttributeColorValue(SvgAttribute.SvgAttributeType.attrPaint_Stroke); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_Stroke, value); }
		}

		[Category("绘制"), DisplayName("线宽"), Description("线宽")]
		public float StrokeWidth
		{
			get { return GetAttributeFloatValue(SvgAttribute.SvgAttributeType.attrPaint_StrokeWidth); }
			set
			{
				SetAttributeValue(SvgAttribute.SvgAttributeType.attrPaint_StrokeWidth, value.ToString(localFormatProvider));
				m_nStrokeWidth = value;
			}
		}

		public override void FinishEleAttr()
		{
			base.FinishEleAttr();
			m_nStrokeWidth = StrokeWidth;
		}
	}
}
