/*
 * Shows a message in a modal dialog with one OK button. Before ShowDialog runs, it widens the
 * window for long text and centers the text and the button; clicking the button closes the dialog
 * with an OK result.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using TraceBoard.Internationality;

namespace TraceBoard.Models.Preview.Pages.Forms.V23
{
    /// <summary>
    /// 预览状态下的MessageBox
    /// </summary>
    public partial class PreviewMessageBox : Form23Base
    {
        public PreviewMessageBox()
            : base()
        {
            InitializeComponent();

            this.UseSmallBgImage = true;
            this.IsDisplayCloseButton = false;
            this.btnOK.Text = ResourceCulture.Instance.GetString("common_message_009");
        }

        public DialogResult ShowMessage(string message, MessageBoxButtons buttons = MessageBoxButtons.OKCancel)
        {
            lblMessage.Text = message;

            // The width before any change, kept as a float so the ratio below is not cut off by
            // integer division.
            var wAfterSize = (float)this.Width;

            // If the label plus a 50-pixel margin is wider than the window, the width becomes
            // label + 100 and the height scales by the same ratio. For example, a 480-wide window
            // with a 500-wide label becomes 600 wide, and its height is multiplied by 1.25.
            if (this.Width - 50 < this.lblMessage.Width)
            {
                this.Width = this.lblMessage.Width + 100;
                this.Height = (int)(Height * (this.Width / wAfterSize));
            }
            

            // The button panel sits centered, 50 pixels below the middle, and the label 50 pixels
            // above it.
            this.pAction.Location = new Point((this.Width - this.pAction.Width) / 2, ((this.Height - this.pAction.Height) / 2) + 50);
            lblMessage.Left = (this.Width - this.lblMessage.Width) / 2;
            lblMessage.Top = ((this.Height - this.lblMessage.Height) / 2) - 50;

            return ShowDialog();
        }

        private void btnOK_Load(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
    }
}
