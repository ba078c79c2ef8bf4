namespace SVGLib
{
	/// <summary>
	/// Kind of page: a whiteboard page, or a page that carries a PowerPoint file. Stored as its int
	/// value in the root's SlideType attribute.
	/// </summary>
	public enum SlideType
	{
		Svg = 0,
		PowerPoint = 1,
	}
}
