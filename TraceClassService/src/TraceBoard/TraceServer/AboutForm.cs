using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TraceBoard.Internationality;
using TraceBoard.Models;

namespace TraceBoard.TraceServer
{
    /// <summary>
    /// 关于：产品名称和版本
    /// </summary>
    public class AboutForm : Form
    {
        private IServiceHost host;
        private PictureBox picLogo;
        private Label lblProduct;
        private Label lblVersion;
        private Button btnOk;

        public AboutForm(IServiceHost host)
        {
            InitializeComponent();
            this.host = host;
            this.Text = ResourceCulture.Instance.GetString("tracetool_text_005");
            this.lblProduct.Text = ResourceCulture.Instance.GetString("tracetool_text_001");
            this.lblVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            this.btnOk.Text = ResourceCulture.Instance.GetString("tracetool_text_017");
        }

        private void InitializeComponent()
        {
            this.picLogo = new PictureBox();
            this.lblProduct = new Label();
            this.lblVersion = new Label();
            this.btnOk = new Button();
            this.SuspendLayout();
            this.picLogo.Image = Properties.Resources.about;
            this.picLogo.Location = new Point(12, 12);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new Size(48, 48);
            this.picLogo.SizeMode = PictureBoxSizeMode.Zoom;
            this.lblProduct.AutoSize = true;
            this.lblProduct.Location = new Point(72, 16);
            this.lblProduct.Name = "lblProduct";
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new Point(72, 40);
            this.lblVersion.Name = "lblVersion";
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(192, 72);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(280, 108);
            this.Controls.Add(this.picLogo);
            this.Controls.Add(this.lblProduct);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
