using TraceBoard.Models.Activities;

namespace TraceBoard.Models.Preview.Pages.Controls
{
    /// <summary>
    /// One student's result tile in the results grid (WebPreviewBox, ImagePreviewBox).
    /// </summary>
    public interface IPreviewBox
    {
        string Name { get; set; }

        void Show();

        void Hide();

        string StudentId { get; set; }

        /// <summary>
        /// Whether the grid shows the tile for the current results.
        /// </summary>
        bool IsDisplay { get; set; }

        /// <summary>
        /// Marks the tile whose student is shown on one of the screens.
        /// </summary>
        bool IsPreviewShow { set; }

        /// <summary>
        /// The page showing the tile's result on a screen.
        /// </summary>
        IPreviewPage FilePage { get; set; }

        /// <summary>
        /// The screen the tile's result is shown on, -1 for none.
        /// </summary>
        int PreviewScreenIndex { get; set; }

        DisplayTypes DisplayType { get; }
    }
}
