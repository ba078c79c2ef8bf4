/*
 * Opens a maximised, double-buffered window that is hidden from the taskbar and shows the base
 * form's close button. It adds no controls of its own, so it shows only what PreviewFormBase
 * supplies.
 */
using System.Windows.Forms;
using TraceBoard.Models.Preview.Pages.Forms.V25;
using TraceBoard.Models.Preview.Native;

namespace TraceBoard.Models.Preview.Pages.Forms.V25
{
    public class AudioNewForm : PreviewFormBase
    {

        public AudioNewForm()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserPaint, true);

            // These settings come after InitializeComponent, so the form opens maximised whatever
            // the designer set.
            ShowInTaskbar = false;
            IsDisplayCloseButton = true;
            WindowState = FormWindowState.Maximized;
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Disposes the designer container only on an explicit Dispose, then lets the base form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "AudioNewForm";
        }
    }
}
