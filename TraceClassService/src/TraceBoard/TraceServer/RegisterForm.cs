/*
 * Runs a two-step product registration dialog. The first click on the register button imports a
 * .cer file, decrypts it and shows its company, user, phone and mail fields; the caption then
 * changes so the next click registers. Registering checks the network adapters, then posts the
 * certificate text with machine details to the licensing server on a background thread. On success
 * it saves the returned license and the certificate under the common application data folder,
 * stops the host service and restarts the application. The certificate text read at import is kept
 * in a field for the later post.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading.Tasks;
using System.Net;
using TraceBoard.Models;
using TraceBoard.Models.License;
using TRACEBoard.Logger;
using Newtonsoft.Json;
using System.Configuration;
using TraceBoard.Models.NewAuthorize;
using TraceBoard.Models.Objects;
using TraceBoard.Internationality;

namespace TraceBoard.TraceServer
{
    public partial class RegisterForm : Form
    {
        /// <summary>
        /// Service host that gets stopped through CloseService just before the application
        /// restarts.
        /// </summary>
        private IServiceHost host;
        /// <summary>
        /// Certificate text exactly as read from the file; it stays empty until an import reads a
        /// file, and is later sent and saved unchanged.
        /// </summary>
        private string cerCode = string.Empty;

        public RegisterForm(IServiceHost host)
        {
            InitializeComponent();
            this.host = host;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            // The button caption holds the dialog's state: the import caption means no certificate
            // yet, and a successful import switches it to the register caption. No shown code
            // switches it back.
            if (this.btnRegister.Text == "导入")
            {
                try
                {
                    OpenFileDialog openFile = new OpenFileDialog();
                    openFile.Filter = "|*.cer";
                    if (openFile.ShowDialog() == DialogResult.OK)
                    {
                        string flieName = openFile.FileName;
                        // The field is assigned before decryption, so a file that fails to decode
                        // still replaces the stored text while the caption stays on import.
                        cerCode = File.ReadAllText(flieName, System.Text.Encoding.UTF8);
                        byte[] bs = TraceBoard.Models.License.Encoder.DESDecryptByte(cerCode);
                        // The decrypted bytes start with a 4-byte Int32 length, followed by that
                        // many UTF-8 bytes; for example, a prefix of 20 copies bytes 4 to 23. A
                        // length larger than the bytes that follow makes BlockCopy throw, which
                        // the catch below reports.
                        int length = BitConverter.ToInt32(bs, 0);
                        byte[] rs = new byte[length];
                        Buffer.BlockCopy(bs, 4, rs, 0, length);
                        string dcode = Encoding.UTF8.GetString(rs);
                        // The payload is '#'-separated as company, user, phone and mail; fewer
                        // than four parts throws an index exception, which the same catch handles.
                        string[] ds = dcode.Split('#');
                        lblCompany.Text = ds[0];
                        lblUser.Text = ds[1];
                        lblPhoneNum.Text = ds[2];
                        lblMail.Text = ds[3];
                        gbCerInfo.Visible = true;
                        this.btnRegister.Text = "注册";
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error("导入证书失败：" + ex.Message);
                    MessageBox.Show("导入证书错误!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                if (!ValidateMac())
                {
                    return;
                }
                // The web call runs on a pool thread so the form stays responsive, and every
                // control change is marshalled back to the UI thread with BeginInvoke.
                Task.Factory.StartNew(() =>
                {
                    this.BeginInvoke(new MethodInvoker(delegate()
                    {
                        this.lblTishi.Visible = true;
                    }));
                    string machinecode = ClassConfig.Instance.MachineCode;

                    PostData(machinecode, cerCode);
                });
            }
        }

        /// <summary>
        /// Called from a background thread. All UI work goes through BeginInvoke, and any
        /// exception, network errors included, ends in the catch that hides the certificate panel.
        /// </summary>
        public void PostData(string machinecode, string cerCode)
        {
            try
            {
                // The server setting is joined with no separator, so the configured value must
                // already end with the path delimiter.
                string url = string.Format("{0}terminalmanager/openlicense", TraceBoard.Models.Objects.ClassConfig.Instance.JavaInterfaceServer);
                
                WebClient wc = new WebClient();
                wc.Headers.Add("Content-Type", "application/json");

                string pstr = string.Empty;
                openlicensedata oldata = new openlicensedata() 
                { 
                    userlicense = cerCode, 
                    machinecode = machinecode, 
                    name = HardWareInfo.Instance.PCName,
                    userIp = ClassConfig.Instance.ServerAddress,
                    configuration=HardWareInfo.Instance.OSVersion,
                    software = HardWareInfo.Instance.Software
                };
                pstr = JsonConvert.SerializeObject(oldata);
                byte[] reqpstr = Encoding.UTF8.GetBytes(pstr);
                // UploadData blocks until the server answers; connection failures throw and reach
                // the catch below.
                byte[] retData = wc.UploadData(url, "POST", reqpstr);
                string returnData = Encoding.UTF8.GetString(retData);
                openlicenseretdata retObj = JsonConvert.DeserializeObject<openlicenseretdata>(returnData);
                // Only errorCode "0" counts as success. "-10005" reports that the licensed user
                // count is full, and "-10000" and every other code show the same interface-failure
                // message.
                if (retObj.errorCode != "0")                {
                    Logger.Instance.Error("产品注册失败："+retObj.errorMessage);
                    this.BeginInvoke(new MethodInvoker(delegate()
                    {
                        this.lblTishi.Visible = false;
                        if (retObj.errorCode == "-10000")
                        {
                            MessageBox.Show("授权注册失败，调用授权接口失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (retObj.errorCode == "-10005")
                        {
                            MessageBox.Show("授权用户数已满！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            MessageBox.Show("授权注册失败，调用授权接口失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }));
                    return;
                }
                //获取授权
                string sLicense = retObj.data;
                // The server returns the license DES-encoded; the decrypted bytes are written to
                // disk as they are.
                byte[] btLicense = TraceBoard.Models.License.Encoder.DESDecryptByte(sLicense);
                //保存文件
                string fPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TraceClass");
                string fileName = System.IO.Path.Combine(fPath, @"license.lic");

                using (FileStream fs = File.Create(fileName))
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        bw.Write(btLicense, 0, btLicense.Length);
                    }
                }
                // The busy label is hidden once the license is written, before the certificate
                // copy is saved.
                this.BeginInvoke(new MethodInvoker(delegate()
                {
                    this.lblTishi.Visible = false;
                }));
                
                string fileNameUser = System.IO.Path.Combine(fPath, @"user.cer");
                // The certificate is stored as the same UTF-8 text that was imported, not
                // decrypted.
                byte[] cercontent = Encoding.UTF8.GetBytes(cerCode);
                using (FileStream fs = File.Create(fileNameUser))
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        bw.Write(cercontent, 0, cercontent.Length);
                    }
                }

                //保存成功后重启程序
                this.BeginInvoke(new MethodInvoker(delegate() 
                {
                    MessageBox.Show("注册成功，程序会自动重启，请稍后！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // The host service is closed before Application.Restart, and this happens only
                    // after both files have been written.
                    this.host.CloseService();
                    Application.Restart();
                }));
            }
            catch (Exception ex)
            {
                this.BeginInvoke(new MethodInvoker(delegate() 
                {
                    this.gbCerInfo.Visible = false;
                    this.lblTishi.Visible = false;
                    Logger.Instance.Error("产品注册失败：" + ex.Message);
                    MessageBox.Show("注册失败，请确认网络是否通畅！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
            }
        }

        /// <summary>
        /// 增加或者修改appSetting值
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private static void SetConfigValue(KeyValueConfigurationCollection settings, String key, String value)
        {
            if (settings[key] == null)
            {
                settings.Add(key, value);
            }
            else
            {
                settings[key].Value = value;
            }
        }

        private void btnBrowser_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.DefaultExt = "|*.cer";
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                string flieName = openFile.FileName;
            }
        }

        /// <summary>
        /// Returns false when registration should not proceed. A present is_allow_wifi value must
        /// parse as a bool, otherwise bool.Parse throws; a missing key counts as false.
        /// </summary>
        private bool ValidateMac()
        {
            bool flag = true;
            bool flag1 = false;
            if (ConfigurationManager.AppSettings.AllKeys.Contains("is_allow_wifi"))
            {
                flag1 = bool.Parse(ConfigurationManager.AppSettings["is_allow_wifi"]);
            }

            NetworkResult result = LicenseValidater.ValidateNetwork();
            switch (result)
            {
                case NetworkResult.NoNetwork:
                    // With no network the process exits with code 1 right after the message, so
                    // the following lines do not run.
                    MessageBox.Show(ResourceCulture.Instance.GetString("tracetool_message_014"), ResourceCulture.Instance.GetString("tracetool_text_001"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Environment.Exit(1);
                    flag = false;
                    break;
                default:
                    // Rejects a machine with the wireless flag but not the wired flag when wifi is
                    // not allowed. For example, a result of UseWireless alone with the key missing
                    // is blocked, while UseWireless combined with UseWireNetworkCard passes.
                    if (NetworkResult.UseWireNetworkCard != (result & NetworkResult.UseWireNetworkCard) && !flag1 && NetworkResult.UseWireless == (result & NetworkResult.UseWireless))
                    {
                        MessageBox.Show(ResourceCulture.Instance.GetString("tracetool_message_019"), ResourceCulture.Instance.GetString("tracetool_text_001"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        flag = false;
                    }
                    break;
            }
            return flag;
        }

        private void RegisterForm_Load(object sender, EventArgs e)
        {
            // Both the certificate details and the busy label start hidden until an import or a
            // registration shows them.
            this.gbCerInfo.Visible = false;
            this.lblTishi.Visible = false;
        }
    }
}
