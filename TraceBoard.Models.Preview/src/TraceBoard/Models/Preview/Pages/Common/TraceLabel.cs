/*
 * The label of the version 2.3 forms: a Label that a designer container owns, drawn with
 * anti-aliased text so the large message and score fonts stay smooth over the background pictures.
 */
using System.ComponentModel;
using System.Drawing.Text;
using System.Windows.Forms;

namespace TraceBoard.Models.Preview.Pages.Common
{
    public class TraceLabel : Label
    {
        public TraceLabel()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        public TraceLabel(IContainer container)
            : this()
        {
            container.Add(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            base.OnPaint(e);
        }
    }
}
