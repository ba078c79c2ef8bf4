/*
 * The panel that carries the background picture of the full-screen preview forms. It paints
 * double-buffered, so large stretched backgrounds and the tiles laid over them do not flicker.
 */
using System.Windows.Forms;

namespace TraceBoard.Models.Preview.Pages.Controls
{
    public class PanelEnhanced : Panel
    {
        public PanelEnhanced()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.UpdateStyles();
        }
    }
}
