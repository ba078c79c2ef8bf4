namespace SVGLib
{
	/// <summary>
	/// An arc tag with the shape colours; it draws nothing.
	/// </summary>
	public class SvgArc : SvgBasicShape
	{
		public SvgArc(SvgDoc doc) : base(doc)
		{
			m_strElementName = "arc";
			m_strElementFriendName = "弧";
			m_ElementType = SvgElementType.typeArc;
			initLink();
		}
	}

	/// <summary>
	/// A pie (sector) tag with the shape colours; it draws nothing.
	/// </summary>
	public class SvgPie : SvgBasicShape
	{
		public SvgPie(SvgDoc doc) : base(doc)
		{
			m_strElementName = "pie";
			m_strElementFriendName = "扇形";
			m_ElementType = SvgElementType.typePie;
			initLink();
		}
	}
}
