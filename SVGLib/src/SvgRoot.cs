/*
 * Wraps the root svg element of a page, exposing its namespace, version, size and page flags as
 * properties stored in the element's attribute set. After the attributes are read, FinishEleAttr
 * parses the width and height and works out one uniform scale that fits the page to the primary
 * screen. It stores that scale in both ratio fields. Finish instead resizes the page to the screen
 * and resets both ratios to 1.
 */
using System;
using System.ComponentModel;

namespace SVGLib
{
	public class SvgRoot : SvgElement
	{		
		[Category("Svg")]
		[Description("Standard XML namespace.")]
		public string XmlNs
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSvg_XmlNs); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSvg_XmlNs, value); }
		}

		[Category("Svg")]
		[Description("Standard XML version.")]
		public string Version
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSvg_Version); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSvg_Version, value); }
		}

		[Browsable(false)]
		[Category("(Specific)")]
		[Description("The width of the svg area.")]
		public string Width
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Width); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Width, value); }
		}
		
		[Browsable(false)]
		[Description("The height of the svg area.")]
		[Category("(Specific)")]
		public string Height
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Height); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Height, value); }
		}

		/// <summary>
		/// Registers the size and page display flag attributes with empty values, so they are
		/// present even when the source markup omits them.
		/// </summary>
		internal SvgRoot(SvgDoc doc) : base(doc)
		{
			m_strElementName = "svg";
			m_ElementType = SvgElement.SvgElementType.typeSvg;
			initLink();
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Width, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Height, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrPageShowScreenShade, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrPageShowSpotLight, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrPageShowSelfResearch, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrPageShowCoResearch, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrPageIsSummaryToday, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrPageIsAssignmentToday, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrPageIsGuideToday, "");
		}

	    /// <summary>
	    /// Page size in pixels and the horizontal and vertical scale factors, filled in by
	    /// FinishEleAttr or Finish.
	    /// </summary>
	    public float m_nWidth;
	    public float m_nHeight;
	    public float m_nXRatio;
	    public float m_nYRatio;
	    public bool m_bConvert = false;

	    public void FinishEleAttr_old()
	    {
	        base.FinishEleAttr();

	        m_nWidth = SvgDoc.ParseFloat(Width, localFormatProvider);
	        m_nHeight = SvgDoc.ParseFloat(Height, localFormatProvider);
	        if (m_nWidth == 0) m_nWidth = 1024;
	        if (m_nHeight == 0) m_nHeight = 768;
            m_nYRatio = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height/m_nHeight;
	        if(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width < m_nWidth)
	        {
	            m_nXRatio = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 8)/m_nWidth;
	        }else
	        {
	            m_nXRatio = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width + 8) / m_nWidth;
	        }
	        if (m_nXRatio < 1 && m_nYRatio < 1)
	        {
	            if (m_nXRatio < m_nYRatio) m_nXRatio = m_nYRatio;
                else m_nYRatio = m_nXRatio;
	        }else
	        {
	            if (m_nXRatio > m_nYRatio) m_nXRatio = m_nYRatio;
	            else m_nYRatio = m_nXRatio;
	        }
        }

        public override void FinishEleAttr()
        {
            base.FinishEleAttr();

            m_nWidth = SvgDoc.ParseFloat(Width, localFormatProvider);
            m_nHeight = SvgDoc.ParseFloat(Height, localFormatProvider);
            // A parsed size of zero falls back to 1024 by 768, which also keeps the divisions
            // below from dividing by zero.
            if (m_nWidth == 0) m_nWidth = 1024;
            if (m_nHeight == 0) m_nHeight = 768;
            m_nYRatio = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / m_nHeight;
            // The integer screen width divided by a float gives a float result. For example, a
            // 1920x1080 screen and a 1024x768 page give Y = 1080/768 = 1.40625 and X = 1890/994 ≈
            // 1.901.
            if (m_nWidth > 30)
                m_nXRatio = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 30) / (m_nWidth - 30);
            else
                m_nXRatio = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / m_nWidth;
            // Both ratios take the smaller value so the page scales uniformly and fits both ways;
            // in the example both become 1.40625.
            if (m_nXRatio > m_nYRatio) m_nXRatio = m_nYRatio;
            else m_nYRatio = m_nXRatio;
        }

	    public void Finish()
	    {
	        m_bConvert = false;
	        // Makes the page exactly screen-sized, so drawing needs no scaling and both ratios are
	        // set to 1.
	        Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width.ToString();
	        Height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height.ToString();
	        m_nXRatio = 1;
	        m_nYRatio = 1;
	    }
	}
}
