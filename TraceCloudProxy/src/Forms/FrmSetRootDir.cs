using System;
using System.Drawing;
using System.Windows.Forms;
using TraceBoard.Models.CloudProxy;

namespace TRACEboard_CloudProxy.Forms
{
    /// <summary>
    /// 数据根目录设置：课堂服务写入、本程序上传的课堂目录所在的文件夹
    /// </summary>
    public class FrmSetRootDir : Form
    {
        private readonly TextBox txtRootDir = new TextBox { Location = new Point(12, 32), Width = 300 };

        public FrmSetRootDir()
        {
            Text = "数据根目录";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 110);

            var btnBrowse = new Button { Text = "浏览...", Location = new Point(318, 30), Width = 70 };
            var btnOk = new Button { Text = "确定", Location = new Point(232, 72), DialogResult = DialogResult.OK };
            var btnCancel = new Button { Text = "取消", Location = new Point(313, 72), DialogResult = DialogResult.Cancel };
            btnBrowse.Click += btnBrowse_Click;
            btnOk.Click += btnOk_Click;
            Controls.AddRange(new Control[] { new Label { Text = "数据根目录：", Location = new Point(12, 12), AutoSize = true }, txtRootDir, btnBrowse, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            txtRootDir.Text = Config.Instance.CachRootDir;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = txtRootDir.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    txtRootDir.Text = dialog.SelectedPath;
                }
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Config.Instance.CachRootDir = txtRootDir.Text.Trim();
            Config.Instance.Save();
        }
    }
}
