/*
 * The pen strokes other than the plain polyline: each is a polyline written under its own tag.
 */
namespace SVGLib
{
	public class SvgSolidPolyline : SvgPolyline
	{
		public SvgSolidPolyline(SvgDoc doc) : base(doc)
		{
			m_strElementName = "solidpolyline";
			m_ElementType = SvgElementType.typeSolidPolyline;
		}
	}

	public class SvgLinearGradientPolyline : SvgPolyline
	{
		public SvgLinearGradientPolyline(SvgDoc doc) : base(doc)
		{
			m_strElementName = "lineargradientpolyline";
			m_ElementType = SvgElementType.typeLinearGradientPolyline;
		}
	}

	public class SvgTextureColorPolyline : SvgPolyline
	{
		public SvgTextureColorPolyline(SvgDoc doc) : base(doc)
		{
			m_strElementName = "texturecolorpolyline";
			m_ElementType = SvgElementType.typeTextureColorPolyline;
		}
	}

	public class SvgModePolyline : SvgPolyline
	{
		public SvgModePolyline(SvgDoc doc) : base(doc)
		{
			m_strElementName = "modepolyline";
			m_ElementType = SvgElementType.typeModePolyline;
		}
	}
}
