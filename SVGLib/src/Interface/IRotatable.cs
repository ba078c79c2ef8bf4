namespace SVGLib.Interface
{
	/// <summary>
	/// Marks an element that can be turned about its rotation centre.
	/// </summary>
	public interface IRotatable
	{
	}
}
