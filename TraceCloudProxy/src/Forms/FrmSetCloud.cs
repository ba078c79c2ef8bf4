using System;
using System.Drawing;
using System.Windows.Forms;
using TraceBoard.Models.CloudProxy;
using WelneZo;

namespace TRACEboard_CloudProxy.Forms
{
    /// <summary>
    /// 学习中心地址设置：云端地址、HTTP 端口与文件上传端口
    /// </summary>
    public class FrmSetCloud : Form
    {
        private readonly TextBox txtServerIP = new TextBox { Location = new Point(110, 12), Width = 180 };
        private readonly NumericUpDown numHttpPort = new NumericUpDown { Location = new Point(110, 42), Width = 100, Minimum = 1, Maximum = 65535 };
        private readonly NumericUpDown numSocketPort = new NumericUpDown { Location = new Point(110, 72), Width = 100, Minimum = 1, Maximum = 65535 };

        public FrmSetCloud()
        {
            Text = "学习中心地址";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(310, 145);

            var btnOk = new Button { Text = "确定", Location = new Point(142, 108), DialogResult = DialogResult.OK };
            var btnCancel = new Button { Text = "取消", Location = new Point(223, 108), DialogResult = DialogResult.Cancel };
            btnOk.Click += btnOk_Click;
            Controls.AddRange(new Control[]
            {
                new Label { Text = "地址：", Location = new Point(12, 15), AutoSize = true }, txtServerIP,
                new Label { Text = "HTTP 端口：", Location = new Point(12, 45), AutoSize = true }, numHttpPort,
                new Label { Text = "上传端口：", Location = new Point(12, 75), AutoSize = true }, numSocketPort,
                btnOk, btnCancel
            });
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            txtServerIP.Text = AppConfigAgent.CloudServerIP;
            numHttpPort.Value = AppConfigAgent.CloudHttpPort;
            numSocketPort.Value = AppConfigAgent.CloudSocketPort;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            AppConfigAgent.CloudServerIP = txtServerIP.Text.Trim();
            AppConfigAgent.CloudHttpPort = (int)numHttpPort.Value;
            AppConfigAgent.CloudSocketPort = (int)numSocketPort.Value;
            Config.Instance.ReloadConfig();
        }
    }
}
