using System;

namespace PowerPointControlLib
{
    /// <summary>
    /// Called when a new selection has been made.
    /// </summary>
    /// <param name="slideIndex" type="System.Int32">
    /// <para>
    /// The index of the slide that is selected.
    /// </para>
    /// </param>
    /// <param name="slideID" type="System.Int32">
    /// <para>
    /// The identifier of the slide that is selected.
    /// </para>
    /// </param>
    public delegate void SlideSelectionEventHandler(int slideIndex, int slideID);
}
