/*
 * Flow layout panel that takes keyboard focus when the mouse enters or clicks it, so wheel input
 * reaches it, and scrolls vertically in fixed steps of 50 clamped to the scroll range.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;

namespace WelneZo.OfficeInterface
{
    public class ScrollFlowLayoutPanel : FlowLayoutPanel
    {
        public ScrollFlowLayoutPanel()
            : base()
        { }
        protected override void OnMouseClick(MouseEventArgs e)
        {
            this.Focus();
            base.OnMouseClick(e);
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            // Wheel messages go to the focused control, so focusing on enter lets the wheel scroll
            // this panel without a click first.
            this.Focus();
            base.OnMouseEnter(e);
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // base.OnMouseWheel is never called, so this fixed 50-unit step replaces the built-in
            // wheel scrolling and the size of Delta is ignored.
            if (e.Delta < 0)
            {
                // With Value 120 and Maximum 150, a downward turn gives 170, which is past the
                // range, so Value is clamped to 150.
                if (this.VerticalScroll.Maximum > this.VerticalScroll.Value + 50)
                {
                    this.VerticalScroll.Value = this.VerticalScroll.Value + 50;
                }
                else
                {
                    this.VerticalScroll.Value = this.VerticalScroll.Maximum;
                }
            }
            else
            {
                // With Value 30, an upward turn stops at 0 instead of going negative.
                if (this.VerticalScroll.Value > 50)
                {
                    this.VerticalScroll.Value = this.VerticalScroll.Value - 50;
                }
                else
                {
                    this.VerticalScroll.Value = 0;
                }
            }
        }
    }
}
