/*
 * The 2.3 prompt: a topmost box in the middle of its screen that shows one message in large
 * letters (a student's request, a quick-answer winner, a missing-file notice). SetFontSize changes
 * the letter size; ShowRequestString sets the message and centres the box.
 */
using System.Drawing;
using System.Windows.Forms;
using TraceBoard.Models.Preview.Pages.Forms;
using TraceBoard.Models.Preview.Pages.Common;

namespace TraceBoard.Models.Preview.Pages
{
    public class PromptForm23 : Form23Base
    {
        private readonly TraceLabel lblMessage = new TraceLabel();

        public PromptForm23()
        {
            this.IsDisplayCloseButton = false;
            this.BackgroundImage = PreviewResource.pop_rect;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.BackColor = Color.White;
            this.ClientSize = new Size(600, 240);
            this.StartPosition = FormStartPosition.Manual;

            lblMessage.Dock = DockStyle.Fill;
            lblMessage.BackColor = Color.Transparent;
            lblMessage.ForeColor = Color.SteelBlue;
            lblMessage.Font = new Font("黑体", 24F);
            lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(lblMessage);
        }

        /// <summary>
        /// 设置字体大小
        /// </summary>
        public void SetFontSize(int size)
        {
            lblMessage.Font = new Font(lblMessage.Font.FontFamily, size);
        }

        /// <summary>
        /// 显示提示内容
        /// </summary>
        public void ShowRequestString(string message)
        {
            lblMessage.Text = message;
            Rectangle bounds = ClassroomFacade.Instance.Preview.GetScreen(ScreenIndex).Bounds;
            this.Location = new Point(bounds.Left + (bounds.Width - this.Width) / 2, bounds.Top + (bounds.Height - this.Height) / 2);
        }

        /// <summary>
        /// The prompt keeps its size and is centred by ShowRequestString rather than filling the
        /// screen.
        /// </summary>
        public override void ChangeScreen(int screenIndex)
        {
            this.ScreenIndex = screenIndex;
        }
    }
}
