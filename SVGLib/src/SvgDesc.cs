namespace SVGLib
{
	/// <summary>
	/// The text description of a page or element, kept as the element's value.
	/// </summary>
	public class SvgDesc : SvgElement
	{
		public SvgDesc(SvgDoc doc) : base(doc)
		{
			m_strElementName = "desc";
			m_ElementType = SvgElementType.typeDesc;
			m_bHasValue = true;
			initLink();
		}
	}
}
