namespace SVGLib
{
	/// <summary>
	/// The ruler drawing tool.
	/// </summary>
	public class SvgRuler : SvgBasicShape
	{
		public SvgRuler(SvgDoc doc) : base(doc)
		{
			m_strElementName = "ruler";
			m_strElementFriendName = "直尺";
			m_ElementType = SvgElementType.typeRuler;
			initLink();
		}
	}

	/// <summary>
	/// The set square drawing tool.
	/// </summary>
	public class SvgTriangle : SvgBasicShape
	{
		public SvgTriangle(SvgDoc doc) : base(doc)
		{
			m_strElementName = "triangle";
			m_strElementFriendName = "三角板";
			m_ElementType = SvgElementType.typeTriangle;
			initLink();
		}
	}
}
