using System;

namespace PowerPointControlLib
{
    /// <summary>
    /// Called when the selection changes.
    /// </summary>
    /// <param name="slideIndexNew" type="System.Int32">
    /// <para>
    /// The index of the new selection.
    /// </para>
    /// </param>
    /// <param name="slideIDNew" type="System.Int32">
    /// <para>
    /// The identifier of the new selection.
    /// </para>
    /// </param>
    /// <param name="slideIndexOld" type="System.Int32">
    /// <para>
    /// The index of the previous selection.
    /// </para>
    /// </param>
    /// <param name="slideIDOld" type="System.Int32">
    /// <para>
    /// The identifier of the previous selection.
    /// </para>
    /// </param>
    public delegate void SlideSelectionChangedEventHandler(int slideIndexNew, int slideIDNew, int slideIndexOld, int slideIDOld);
}
