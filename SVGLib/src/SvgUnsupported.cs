/*
 * Represents an element the library cannot handle; e.g. name "rect" becomes "rect:unsupported".
 */
namespace SVGLib
{
	/// <summary>
	/// 未支持的元素
	/// </summary>
	public class SvgUnsupported : SvgElement
	{
		public SvgUnsupported(SvgDoc doc,string sName) : base(doc)
		{
			base.m_strElementName = sName+":unsupported";
			m_ElementType = SvgElementType.typeUnsupported;
		}
	}
}
