using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TraceBoard.Models.CloudProxy;

namespace TRACEboard_CloudProxy.Forms
{
    /// <summary>
    /// 工作时间段设置：只在此时间段内上传（起止都为 00:00 时全天上传）
    /// </summary>
    public class FrmSetUploadTime : Form
    {
        private readonly DateTimePicker dtpStart = new DateTimePicker { Location = new Point(90, 12), Width = 80, Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm", ShowUpDown = true };
        private readonly DateTimePicker dtpEnd = new DateTimePicker { Location = new Point(90, 42), Width = 80, Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm", ShowUpDown = true };

        public FrmSetUploadTime()
        {
            Text = "工作时间段";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(260, 115);

            var btnOk = new Button { Text = "确定", Location = new Point(92, 78), DialogResult = DialogResult.OK };
            var btnCancel = new Button { Text = "取消", Location = new Point(173, 78), DialogResult = DialogResult.Cancel };
            btnOk.Click += btnOk_Click;
            Controls.AddRange(new Control[]
            {
                new Label { Text = "开始时间：", Location = new Point(12, 15), AutoSize = true }, dtpStart,
                new Label { Text = "结束时间：", Location = new Point(12, 45), AutoSize = true }, dtpEnd,
                btnOk, btnCancel
            });
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            dtpStart.Value = DateTime.Parse(Config.Instance.WorkStartTime, CultureInfo.InvariantCulture);
            dtpEnd.Value = DateTime.Parse(Config.Instance.WorkEndTime, CultureInfo.InvariantCulture);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Config.Instance.WorkStartTime = dtpStart.Value.ToString("HH:mm", CultureInfo.InvariantCulture);
            Config.Instance.WorkEndTime = dtpEnd.Value.ToString("HH:mm", CultureInfo.InvariantCulture);
            Config.Instance.Save();
        }
    }
}
