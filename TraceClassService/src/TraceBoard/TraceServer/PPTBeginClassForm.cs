using System.Windows.Forms;
using TraceBoard.Models;

namespace TraceBoard.TraceServer
{
    /// <summary>
    /// PPT上课（托盘菜单项，隐藏）
    /// </summary>
    public class PPTBeginClassForm : Form
    {
        private IServiceHost host;

        public PPTBeginClassForm(IServiceHost host)
        {
            this.host = host;
            this.Name = "PPTBeginClassForm";
            this.Text = "PPT上课";
            this.StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
